// Stand-in for Easy Save 2 (ES2): one value per file and tag, kept as JSON under the save folder. The
// encrypt and password parts of a path are ignored, so every reader of "file.es" sees the same value.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class ES2
{
	static string FilePath(string path)
	{
		int q = path.IndexOf('?');
		string file = q < 0 ? path : path.Substring(0, q);
		string tag = "";
		if (q >= 0)
			foreach (var part in path.Substring(q + 1).Split('&'))
				if (part.StartsWith("tag=")) tag = "." + part.Substring(4);
		return Path.Combine(Application.persistentDataPath, file + tag + ".json");
	}

	public static void Save<T>(T value, string path) { File.WriteAllText(FilePath(path), JsonConvert.SerializeObject(value)); }
	public static bool Exists(string path) { return File.Exists(FilePath(path)); }
	/// <summary>A file that was never saved gives the type's default value.</summary>
	public static T Load<T>(string path)
	{
		return Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath(path))) : default(T);
	}
}
