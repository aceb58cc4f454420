/*
 * Applies the saved language, music, sound-effect and frame-rate settings when the object wakes,
 * and provides the switches that change them. The language lives in an ES2 entry, which LoadLocal
 * creates as English when it is missing. The audio and eco flags live in PlayerPrefs, where 2
 * means never set and is turned into 1 (on). An object named Login stops after the language step,
 * so it changes no audio or frame rate.
 */
using UnityEngine;
using I2.Loc;

public class Setting : MonoBehaviour
{
	public string LocalText;

	public GameObject SFXSound;
	public GameObject SFXButton;
	public GameObject BGM;

	public LanguageSource Source;

	public GameObject[] localintro;

	void Awake()
	{
        LoadLocal();
		// This turns "init" into Korean in memory and in PlayerPrefs "Local", but the ES2 entry is
		// not rewritten here.
		if (LocalText == "init")
		{
			PlayerPrefs.SetString("Local", "Korean");
			LocalText = "Korean";
		}
		if (LocalText == "Korean")
		{
			LocalizationManager.CurrentLanguage = "Korean";
			LocalText = "Korean";

			if (localintro.Length > 0)
			{
				// If the array is not empty, both index 0 (Korean intro) and index 1 (English
				// intro) must exist.
				localintro[0].SetActive(true);
				localintro[1].SetActive(false);
			}
		}
		if (LocalText == "English")
		{
			LocalizationManager.CurrentLanguage = "English";
			LocalText = "English";

			if (localintro.Length > 0)
			{
				localintro[0].SetActive(false);
				localintro[1].SetActive(true);
			}
		}

		if (name == "Login")
			return;

		int nBgmMode = PlayerPrefs.GetInt("Bgm", 2);
		if (nBgmMode == 2)
		{
			PlayerPrefs.SetInt("Bgm", 1);
			nBgmMode = 1;
		}

		if (nBgmMode == 1)
			BGM_On();

		if (nBgmMode == 0)
			BGM_Off();

		int nSfxMode = PlayerPrefs.GetInt("Sfx", 2);
		if (nSfxMode == 2)
		{
			PlayerPrefs.SetInt("Sfx", 1);
			nSfxMode = 1;
		}

		if (nSfxMode == 1)
			SFX_On();

		if (nSfxMode == 0)
			SFX_Off();

		int nEcoMode = PlayerPrefs.GetInt("eco", 2);
		if (nEcoMode == 2)
		{
			PlayerPrefs.SetInt("eco", 1);
			nEcoMode = 1;
		}

		// Eco on caps the frame rate at 30 and eco off sets 60. Any other stored value leaves the
		// frame rate unchanged.
		if (nEcoMode == 1)
			Application.targetFrameRate = 30;

		if (nEcoMode == 0)
			Application.targetFrameRate = 60;
	}
	public void BGM_On()
	{
		BGM.GetComponent<AudioSource>().mute = false;
	}

	public void BGM_Off()
	{
		BGM.GetComponent<AudioSource>().mute = true;
	}

	public void SFX_On()
	{
		SFXButton.GetComponent<AudioSource>().mute = false;
		for (int i = 0; i < SFXSound.transform.childCount; ++i)
		{
			// The GameRoot source is unmuted only when at least one child of SFXSound has an
			// AudioSource.
			if (SFXSound.transform.GetChild(i).GetComponent<AudioSource>() != null)
			{
				SFXSound.transform.GetChild(i).GetComponent<AudioSource>().mute = false;
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<AudioSource>().mute = false;
			}
		}
	}

	public void SFX_Off()
	{
		SFXButton.GetComponent<AudioSource>().mute = true;
		for (int i = 0; i < SFXSound.transform.childCount; ++i)
		{
			if (SFXSound.transform.GetChild(i).GetComponent<AudioSource>() != null)
			{
				SFXSound.transform.GetChild(i).GetComponent<AudioSource>().mute = true;
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<AudioSource>().mute = true;
			}
		}
	}

	public void LoadLocal()
	{
		if (ES2.Exists("local.txt" + "?tag=local"))
		{
			LocalText = ES2.Load<string>("local.txt" + "?tag=local");
		}
		else
		{
			LocalText = "English";
			SaveLocal();
		}
	}

	public void SaveLocal()
	{
		ES2.Save(LocalText, "local.txt" + "?tag=local");
	}

	public void Korean()
	{
		// The language is chosen by its position in Source, so Korean must be the source's second
		// language and English its first.
		LocalizationManager.CurrentLanguage = Source.GetLanguages()[1];
		LocalText = "Korean";
		SaveLocal();
	}

	public void English()
	{
		LocalizationManager.CurrentLanguage = Source.GetLanguages()[0];
		LocalText = "English";
		SaveLocal();
	}
}
