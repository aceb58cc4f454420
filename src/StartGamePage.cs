/*
 * Runs the title screen. Start sets full screen and begins the loading sequence: a wait, then the
 * helper object and StartGoogle, another wait, then a server time check. A reply whose error is
 * empty stores the text before its first ':' as the login time, loads or creates the saved
 * tutorial state and enables OnClick. Otherwise an error popup shows in the saved language. A tap
 * with saved cards loads scene 1 additively and starts the game with that login time; without
 * saved cards it opens the first intro and saves state 1.
 */
using UnityEngine;
using System.Collections;
using System;

public class StartGamePage : MonoBehaviour {

	public GameObject Intro;
	/// <summary>
	/// Assigned in Start but not read anywhere else in this class.
	/// </summary>
	float starttime;
	public GameObject loadingtxt;
	public GameObject intogametxt;
	public  GameObject firstIntro;
	public GameObject GameLoding;
	public GameObject unityhelper;
	public GameObject ErrorPopup_kr;
	public GameObject ErrorPopup_en;
	string url = "https://game-server.example/time_check";
	string logintime = String.Empty;
	string urltime;
	
	/// <summary>
	/// The same saved integer that BattleTutorial reads for its tutorial steps.
	/// </summary>
	int loginstate = 0;

	bool GameStart = false;
	# region MONO
	void Start () 
	{
		// This keeps the current width and height and switches to full screen.
		UnityEngine.Screen.SetResolution(UnityEngine.Screen.width,UnityEngine.Screen.height,true);
		starttime = Time.time;
		StartCoroutine(Loading());
	}
	
	public void ExitGame()
	{
		Application.Quit();

	}
	
	IEnumerator Loading()
	{
		yield return new WaitForSeconds(2f);
		loadingtxt.SetActive(true);
		unityhelper.SetActive(true);
		unityhelper.GetComponent<GameAchievement>().StartGoogle();
		yield return new WaitForSeconds(2f);
		// The text swap below waits for the time check, but it runs even after a failed check,
		// when OnClick stays inert.
		yield return StartCoroutine(GetTime());
		loadingtxt.SetActive(false);
		intogametxt.SetActive(true);
	}

	IEnumerator GetTime()
	{
		yield return null;
		switch(Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			WWW www = new WWW(url);
			yield return www;
			// A server that doesn't answer is treated as no connection.
			if (!string.IsNullOrEmpty(www.error))
				goto case NetworkReachability.NotReachable;
			// A reply of "12345:67" gives logintime "12345"; Convert.ToInt32 later needs that
			// piece to be an integer within int range.
			string[] timedata = www.text.Split(new char[]{':'});
			logintime = timedata[0];
			LoadGameState();
			// Only set after a server reply, so OnClick does nothing while offline or on an error.
			GameStart = true;

			break;
		case NetworkReachability.NotReachable:
			Debug.Log("not connect");
			// Only the values "Korean" and "English" show a popup; any other saved value shows
			// none.
			string local = ES2.Load<string>("local.txt?tag=local");
			if(local == "Korean")
			{
				ErrorPopup_kr.SetActive(true);
			}
			if(local == "English")
			{
				ErrorPopup_en.SetActive(true);
			}
			break;
		}

	}
	
	public void OnClick()
	{
		if(GameStart)
		{
			// The flag is cleared at once, so repeated taps start only one transition.
			GameStart = false;
			if(ES2.Exists("myCard.txt?tag=myCard"))
			{
				string fs_file_str = ES2.Load<string>("myCard.txt?tag=myCard");
				
				System.Collections.Generic.List<RowCard_Copy> rowlist = new System.Collections.Generic.List<RowCard_Copy>();
				rowlist =  Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<RowCard_Copy>>(fs_file_str);
				// An existing but empty card list starts nothing, and GameStart has already been
				// cleared.
				if(rowlist.Count > 0)
				{
					StartCoroutine(LoadingMain());
				}
			}
			else
			{
				firstIntro.SetActive(true);
				// The first-run path skips LoadingMain and hands the login time straight to the
				// intro.
				firstIntro.GetComponent<IntroMgr>().logintime = System.Convert.ToInt32(logintime);
				loginstate = 1;
				SaveGameState();
				Intro.SetActive(false);
			}
		}
	}

	IEnumerator LoadingMain()
	{
		Intro.SetActive(false);
		GameLoding.SetActive(true);
		yield return null;
		// Scene 1 is added on top of this scene, and the GameRoot lookup waits until that load has
		// finished.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(1);
		yield return async;
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().SetLoginTime(System.Convert.ToInt32(logintime));
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().StartGame();
		// The title objects are destroyed only after the game has been started.
		Destroy(firstIntro);
		Destroy(gameObject);
	}

	/// <summary>
	/// Follows the same path as LoadingMain, but first switches RootScale from Unit to Gamble. It
	/// also marks the UI as tutorial and disables the five Continue buttons.
	/// </summary>
	IEnumerator LoadingMainFirst()
	{
		Intro.SetActive(false);
		GameLoding.SetActive(true);
		yield return null;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(1);
		yield return async;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Unit").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<UIManager>().IsTutorial = true;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_10").GetComponent<UIButton>().isEnabled = false;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_1K").GetComponent<UIButton>().isEnabled = false;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_10K").GetComponent<UIButton>().isEnabled = false;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_100K").GetComponent<UIButton>().isEnabled = false;
		GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_1M").GetComponent<UIButton>().isEnabled = false;
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().SetLoginTime(System.Convert.ToInt32(logintime));
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().StartGame();
		Destroy(firstIntro);
		Destroy(gameObject);
	}
	
	public void LoadGameState()
	{
		if(ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER"))
		{
			loginstate = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER");
		}
		else
		{
			// On a first launch this writes the default 0, so BattleTutorial finds a save file
			// from then on.
			ES2.Save(loginstate,"file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER");
		}
	}
	
	public void SaveGameState()
	{
		ES2.Save(loginstate,"file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER");
	}

	# endregion
	# region PUBLIC

	# endregion
	# region DELEGATE
	# endregion
	# region EVENT
	# endregion
}
