/*
 * Drives the settings screen: it mirrors the stored language and the audio and eco flags onto its
 * buttons, and toggles them on click. Init runs on Start and on every enable. It disables the
 * button of the current language and, for each PlayerPrefs flag, applies the flag through the
 * Setting component and swaps the button sprite and On/Off children. The toggle methods flip a
 * flag, save it and apply it the same way. The language methods switch the language, rerun Init
 * and restart the GameRoot components that build their data from it.
 */
using UnityEngine;

public class SettingView : MonoBehaviour
{
	public GameObject[] Local;
	public GameObject SettingObj;

	public GameObject Bgm;
	public GameObject Sfx;
	public GameObject Eco;

	// Use this for initialization
	void Start()
	{
		Init();
	}

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		var FilePath = ES2.Load<string>("local.txt" + "?tag=local");

		// Both buttons are re-enabled first, so only the current language's button ends up
		// disabled. Local[0] is the Korean button and Local[1] the English one.
		Local[0].GetComponent<UIButton>().isEnabled = true;
		Local[1].GetComponent<UIButton>().isEnabled = true;
		if (FilePath == "Korean")
			Local[0].GetComponent<UIButton>().isEnabled = false;
		if (FilePath == "English")
			Local[1].GetComponent<UIButton>().isEnabled = false;

		// A flag still at the default 2 matches neither branch, so the button keeps whatever
		// sprite and children it already had.
		int nBgmMode = PlayerPrefs.GetInt("Bgm", 2);
		if (nBgmMode == 1)
		{
			SettingObj.GetComponent<Setting>().BGM_On();
			Bgm.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Bgm.transform.FindChild("On").gameObject.SetActive(true);
			Bgm.transform.FindChild("Off").gameObject.SetActive(false);
		}
		if (nBgmMode == 0)
		{
			SettingObj.GetComponent<Setting>().BGM_Off();
			Bgm.GetComponent<UIButton>().normalSprite = "blue_btn";
			Bgm.transform.FindChild("On").gameObject.SetActive(false);
			Bgm.transform.FindChild("Off").gameObject.SetActive(true);
		}

		int nSfxMode = PlayerPrefs.GetInt("Sfx", 2);
		if (nSfxMode == 1)
		{
			SettingObj.GetComponent<Setting>().SFX_On();
			Sfx.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Sfx.transform.FindChild("On").gameObject.SetActive(true);
			Sfx.transform.FindChild("Off").gameObject.SetActive(false);
		}
		if (nSfxMode == 0)
		{
			SettingObj.GetComponent<Setting>().SFX_Off();
			Sfx.GetComponent<UIButton>().normalSprite = "blue_btn";
			Sfx.transform.FindChild("On").gameObject.SetActive(false);
			Sfx.transform.FindChild("Off").gameObject.SetActive(true);
		}

		int nEcoMode = PlayerPrefs.GetInt("eco", 2);
		if (nEcoMode == 1)
		{
			Application.targetFrameRate = 30;
			Eco.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Eco.transform.FindChild("On").gameObject.SetActive(true);
			Eco.transform.FindChild("Off").gameObject.SetActive(false);
		}
		if (nEcoMode == 0)
		{
			Application.targetFrameRate = 60;
			Eco.GetComponent<UIButton>().normalSprite = "blue_btn";
			Eco.transform.FindChild("On").gameObject.SetActive(false);
			Eco.transform.FindChild("Off").gameObject.SetActive(true);
		}
	}

	public void Korean()
	{
		// The order matters here. The language is saved before Init, so Init reads the new value
		// when it greys out the button. The data components are restarted only after the new
		// language is current.
		SettingObj.GetComponent<Setting>().Korean();
		ES2.Save("Korean", "local.txt" + "?tag=local");
		Init();
		// Calling Start directly reruns each GameRoot component's setup under the new language.
		// The path RootScale/Unit/UnitMain must exist, or FindChild returns null and the next line
		// throws.
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<battledata>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<relicmgr>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<bossdata>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<Encyclopedia>().Start();
		GameObject root = GameObject.FindGameObjectWithTag("GameRoot");
		GameObject bottom = root.transform.FindChild("RootScale/Unit/UnitMain").gameObject;
		bottom.GetComponent<UnitSelect>().reflash = true;
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().ReflashBattle();
	}

	public void English()
	{
		// Mirrors Korean, using the English language.
		SettingObj.GetComponent<Setting>().English();
		ES2.Save("English", "local.txt" + "?tag=local");
		Init();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<battledata>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<relicmgr>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<bossdata>().Start();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<Encyclopedia>().Start();
		GameObject root = GameObject.FindGameObjectWithTag("GameRoot");
		GameObject bottom = root.transform.FindChild("RootScale/Unit/UnitMain").gameObject;
		bottom.GetComponent<UnitSelect>().reflash = true;
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().ReflashBattle();
	}

	public void EcoMode()
	{
		// Only 1 counts as on, so both 0 and the unset default 2 flip to 1. For example, a first
		// press while the flag is unset turns eco on and caps the rate at 30.
		int nEcoMode = PlayerPrefs.GetInt("eco", 2);
		if (nEcoMode == 1)
			nEcoMode = 0;
		else
			nEcoMode = 1;

		PlayerPrefs.SetInt("eco", nEcoMode);
		if (nEcoMode == 1)
		{
			Application.targetFrameRate = 30;
			Eco.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Eco.transform.FindChild("On").gameObject.SetActive(true);
			Eco.transform.FindChild("Off").gameObject.SetActive(false);
		}

		if (nEcoMode == 0)
		{
			Application.targetFrameRate = 60;
			Eco.GetComponent<UIButton>().normalSprite = "blue_btn";
			Eco.transform.FindChild("On").gameObject.SetActive(false);
			Eco.transform.FindChild("Off").gameObject.SetActive(true);
		}
	}

	public void BgmMode()
	{
		// Uses the same flip rule as EcoMode: 1 becomes 0 and any other value becomes 1. The
		// result is saved before it is applied.
		int nBgmMode = PlayerPrefs.GetInt("Bgm", 2);
		if (nBgmMode == 1)
			nBgmMode = 0;
		else
			nBgmMode = 1;

		PlayerPrefs.SetInt("Bgm", nBgmMode);
		if (nBgmMode == 1)
		{
			SettingObj.GetComponent<Setting>().BGM_On();
			Bgm.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Bgm.transform.FindChild("On").gameObject.SetActive(true);
			Bgm.transform.FindChild("Off").gameObject.SetActive(false);
		}

		if (nBgmMode == 0)
		{
			SettingObj.GetComponent<Setting>().BGM_Off();
			Bgm.GetComponent<UIButton>().normalSprite = "blue_btn";
			Bgm.transform.FindChild("On").gameObject.SetActive(false);
			Bgm.transform.FindChild("Off").gameObject.SetActive(true);
		}
	}

	public void SfxMode()
	{
		// Flips, saves and applies the value as in BgmMode, but for sound effects.
		int nSfxMode = PlayerPrefs.GetInt("Sfx", 2);
		if (nSfxMode == 1)
			nSfxMode = 0;
		else
			nSfxMode = 1;

		PlayerPrefs.SetInt("Sfx", nSfxMode);
		if (nSfxMode == 1)
		{
			SettingObj.GetComponent<Setting>().SFX_On();
			Sfx.GetComponent<UIButton>().normalSprite = "blue02_btn";
			Sfx.transform.FindChild("On").gameObject.SetActive(true);
			Sfx.transform.FindChild("Off").gameObject.SetActive(false);
		}

		if (nSfxMode == 0)
		{
			SettingObj.GetComponent<Setting>().SFX_Off();
			Sfx.GetComponent<UIButton>().normalSprite = "blue_btn";
			Sfx.transform.FindChild("On").gameObject.SetActive(false);
			Sfx.transform.FindChild("Off").gameObject.SetActive(true);
		}
	}
}
