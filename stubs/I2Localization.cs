// Stand-in for I2 Localization (I2.Loc): the current language and a source's language list.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string CurrentLanguage = "English";
	}

	public class LanguageSource : MonoBehaviour
	{
		public List<string> languages = new List<string> { "English", "Korean" };
		public List<string> GetLanguages() { return languages; }
	}
}
