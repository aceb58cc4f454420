/*
 * Keeps the main screen in step with the player's data and switches between the main panels. Start
 * applies the stored language, keeps the app running in the background without screen sleep, and
 * then calls RefreshUI. RefreshUI reloads user info from gamemgr, writes the gold, gem and ticket
 * totals to labels, and enables each gamble and buy button only when the balance covers its
 * threshold. ChangeUI hides every panel and shows the one passed in, hiding the bottom bar for the
 * training-type screens. RefreshUI and ChangeUI both read or advance the tutorial step stored in
 * the same ES2 file.
 */
using UnityEngine;
using I2.Loc;

public class UIManager : MonoBehaviour {

	public GameObject UI_Top;
	public GameObject UI_Bottom;
	public GameObject UI_Unit;
	public GameObject UI_Gamble;
	public GameObject UI_Battle;
	public GameObject UI_Function;
	public GameObject UI_Menu;
	public GameObject UI_Training;
	public GameObject UI_OverTraining;
	public GameObject UI_OverCharge;
	public GameObject UI_Evolution;
	public GameObject UI_Awaken;
	public GameObject UI_Reborn;

	public GameObject HelpObj;

	public GameObject[] GambleButton;
	public GameObject[] BuyButton;

	/// <summary>
	/// This is a one-shot flag. RefreshUI resets it to false, so only the next refresh shows the
	/// tutorial overlay.
	/// </summary>
	public bool IsTutorial = false;
	public GameObject BlackButton;
	public GameObject ButtonPanel;

	public LanguageSource Source;

	public void HelpOn()
	{
		HelpObj.SetActive(true);
	}

	// Use this for initialization
	void Start () {

		// If no language entry has been saved, the localization manager keeps its current
		// language.
		if (ES2.Exists("local.txt" + "?tag=local"))
		{
			string _local = ES2.Load<string>("local.txt" + "?tag=local");

			if (_local == "Korean")
			{
				LocalizationManager.CurrentLanguage = "Korean";
			}
			if (_local == "English")
			{
				LocalizationManager.CurrentLanguage = "English";
			}
		}

		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		RefreshUI ();
	}

	public void RefreshUI()
	{
		GetComponent<gamemgr> ().LoadUserInfo ();

		//상단 UI
		GameObject _go = GameObject.FindGameObjectWithTag("Resources");
		// The {0:n0} format adds group separators and drops decimals. For example, 1234567 shows
		// as 1,234,567 in an English culture.
		_go.transform.FindChild("Back/Gold").GetComponent<UILabel>().text = string.Format("{0:n0}", GetComponent<gamemgr>().uidata.Gold);
		_go.transform.FindChild("Back/Gem").GetComponent<UILabel>().text = string.Format("{0:n0}", GetComponent<gamemgr>().uidata.Gem);
		_go.transform.FindChild("Back/Ticket").GetComponent<UILabel>().text = string.Format("{0:n0}", GetComponent<gamemgr>().uidata.Ticket);

		//일반모집 버튼 상태조정.
		int tmp = (int)GetComponent<gamemgr> ().uidata.Ticket;
		// All six buttons start disabled, so a button enabled in an earlier refresh is turned off
		// if tickets have since dropped.
		GambleButton [0].GetComponent<UIButton> ().isEnabled = false;
		GambleButton [1].GetComponent<UIButton> ().isEnabled = false;
		GambleButton [2].GetComponent<UIButton> ().isEnabled = false;
		GambleButton [3].GetComponent<UIButton> ().isEnabled = false;
		GambleButton [4].GetComponent<UIButton> ().isEnabled = false;
		GambleButton [5].GetComponent<UIButton> ().isEnabled = false;

		if ((long)GetComponent<gamemgr> ().uidata.Gold > 0 && ES2.Load<int> ("file.es?encrypt=true&encryptiontype=obfuscate&password=PLACEHOLDER_PASSWORD") == 0) {
			// A player with gold and no tutorial step (0) played before the tutorial, so it is
			// marked done (8); a new player's steps go on from the battles. ChangeUI reads this
			// same file.
			ES2.Save (8, "file.es?encrypt=true&encryptiontype=obfuscate&password=PLACEHOLDER_PASSWORD");
		}

		if (!IsTutorial) {
			BlackButton.SetActive (false);
			ButtonPanel.SetActive (false);

			// The thresholds are cumulative. For example, 250 tickets enable buttons 0 and 1 only.
			if (tmp >= 10)
				GambleButton [0].GetComponent<UIButton> ().isEnabled = true;
			if (tmp >= 100)
				GambleButton [1].GetComponent<UIButton> ().isEnabled = true;
			if (tmp >= 1000)
				GambleButton [2].GetComponent<UIButton> ().isEnabled = true;
			if (tmp >= 10000)
				GambleButton [3].GetComponent<UIButton> ().isEnabled = true;
			if (tmp >= 100000)
				GambleButton [4].GetComponent<UIButton> ().isEnabled = true;
			if (tmp >= 1000000)
				GambleButton [5].GetComponent<UIButton> ().isEnabled = true;
		} else {
			// In tutorial mode every gamble button stays disabled, and the overlay and its button
			// panel are shown instead.
			IsTutorial = false;
			BlackButton.SetActive (true);
			ButtonPanel.SetActive (true);
		}

		//구입 버튼 상태조정.
		int tmp2 = (int)GetComponent<gamemgr> ().uidata.Gem;
		BuyButton [0].GetComponent<UIButton> ().isEnabled = false;
		BuyButton [1].GetComponent<UIButton> ().isEnabled = false;
		BuyButton [2].GetComponent<UIButton> ().isEnabled = false;
		BuyButton [3].GetComponent<UIButton> ().isEnabled = false;
		BuyButton [4].GetComponent<UIButton> ().isEnabled = false;
		BuyButton [5].GetComponent<UIButton> ().isEnabled = false;

		// The gem thresholds are not in index order: 500, 5000, 100, 1000, 10000, 100000. For
		// example, 800 gems enable buttons 0 and 2.
		if (tmp2 >= 500)
			BuyButton [0].GetComponent<UIButton> ().isEnabled = true;
		if (tmp2 >= 5000)
			BuyButton [1].GetComponent<UIButton> ().isEnabled = true;
		if (tmp2 >= 100)
			BuyButton [2].GetComponent<UIButton> ().isEnabled = true;
		if (tmp2 >= 1000)
			BuyButton [3].GetComponent<UIButton> ().isEnabled = true;
		if (tmp2 >= 10000)
			BuyButton [4].GetComponent<UIButton> ().isEnabled = true;
		if (tmp2 >= 100000)
			BuyButton [5].GetComponent<UIButton> ().isEnabled = true;
	}

	//하단 UI 바를 클릭했을 때.
	public void ChangeUI(GameObject obj)
	{
		// Every panel is hidden and the bottom bar shown first, so an obj that matches none of the
		// fields leaves only the bottom bar visible.
		UI_Unit.SetActive (false);
		UI_Gamble.SetActive (false);
		UI_Battle.SetActive (false);
		UI_Function.SetActive (false);
		UI_Menu.SetActive (false);
		UI_Training.SetActive (false);
		UI_OverTraining.SetActive (false);
        UI_OverCharge.SetActive (false);
        UI_Evolution.SetActive (false);
		UI_Awaken.SetActive (false);
		UI_Reborn.SetActive (false);
		UI_Bottom.SetActive (true);

		// 유닛 클릭했을때.
		if (obj == UI_Unit) {
			UI_Unit.SetActive (true);
			// The unit panel always opens with its Training child hidden.
			UI_Unit.transform.FindChild ("Training").gameObject.SetActive (false);
		}	
		// 모집 클릭했을때.
		if (obj == UI_Gamble)
			UI_Gamble.SetActive (true);
		// 대전 클릭했을때.
		if (obj == UI_Battle) {
			UI_Battle.SetActive (true);
			GameObject gamemgr = GameObject.FindGameObjectWithTag ("GameRoot");
			// The bottom-bar toggles are set here, so Battle becomes the selected tab whichever
			// way ChangeUI was reached.
			gamemgr.transform.FindChild ("RootScale/Bottom/Gemble").GetComponent<UIToggle> ().value = false;
			gamemgr.transform.FindChild ("RootScale/Bottom/Unit").GetComponent<UIToggle> ().value = false;
			gamemgr.transform.FindChild ("RootScale/Bottom/Battle").GetComponent<UIToggle> ().value = true;
			gamemgr.transform.FindChild ("RootScale/Bottom/Menu").GetComponent<UIToggle> ().value = false;
			gamemgr.transform.FindChild ("RootScale/Bottom/Function").GetComponent<UIToggle> ().value = false;

			int MissioStatus = 0;
			if (ES2.Exists ("file.es?encrypt=true&encryptiontype=obfuscate&password=PLACEHOLDER_PASSWORD"))
			{
				MissioStatus = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=PLACEHOLDER_PASSWORD");
				// Opening battle advances step 3 to 4. Other steps, or a missing file, are left
				// unchanged.
				if (MissioStatus == 3)
				{
					ES2.Save(4, "file.es?encrypt=true&encryptiontype=obfuscate&password=PLACEHOLDER_PASSWORD");
				}
			}
		}
		// 기능 클릭했을때.
		if (obj == UI_Function)
			UI_Function.SetActive (true);
		// 메뉴 클릭했을때.
		if (obj == UI_Menu)
			UI_Menu.SetActive (true);
		if (obj == UI_Training) {
			UI_Training.SetActive (true);
			// The training, overtraining, overcharge, evolution, awaken and reborn screens each
			// hide the bottom bar while they are shown.
			UI_Bottom.SetActive (false);
		}
		if (obj == UI_OverTraining) {
			UI_OverTraining.SetActive (true);
			UI_Bottom.SetActive (false);
		}
		if (obj == UI_OverCharge)
		{
			UI_OverCharge.SetActive(true);
			UI_Bottom.SetActive(false);
		}
		if (obj == UI_Evolution)
		{
			UI_Evolution.SetActive(true);
			UI_Bottom.SetActive(false);
		}
		if (obj == UI_Awaken)
		{
			UI_Awaken.SetActive(true);
			UI_Bottom.SetActive(false);
		}
		if (obj == UI_Reborn)
		{
			UI_Reborn.SetActive(true);
			UI_Bottom.SetActive(false);
		}
	}
}
