/*
 * Drives one row of the battle list: a progress button whose taps add to an accumulating timer,
 * plus gold and gem buttons that buy automatic running for the matching BattleData entry. While
 * its Sprite child is active and the state is below 2, Update enables those buttons each frame
 * from the player's balances in gamemgr, the entry's Count against RepeatCount, and a saved level.
 * A purchase puts the row into state 2, fills Count up to RepeatCount, increments BattleAutoStep,
 * saves battle and user data, refreshes through ReflashBattle and reports Unity Analytics events.
 * Shared data is found on every access by locating the GameRoot-tagged object and the BattleData
 * entry whose index equals this component's index.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;
public class BattleInfo : MonoBehaviour {
	/// <summary>
	/// Only stored and returned here, through SetLimitTime and GetLimitTime.
	/// </summary>
	float LimitTime;
	/// <summary>
	/// Grows through SetTime and goes back to zero only through ResetTime.
	/// </summary>
	public float ThisTime;
	/// <summary>
	/// Below 2 the row can still be bought. Purchases set it to 2, and SetState draws 0 through 3
	/// as different button looks.
	/// </summary>
	public int GameState;
	/// <summary>
	/// Prices of the two purchases. They are compared with the player's balances and subtracted
	/// from them.
	/// </summary>
	public long gold;
	public int gem;
	/// <summary>
	/// Key matched against BattleData.index. Every lookup needs an entry with this index, because
	/// List.Find returns null when none matches and the field access that follows throws.
	/// </summary>
	public int index;
	AudioClip click;
	AudioSource source;
    public void SetLimitTime(float Lt){
		LimitTime= Lt;
	}
	/// <summary>
	/// Adds Lt to ThisTime instead of replacing it. Each progress tap adds 0.5, so four taps take
	/// it from 0 to 2.
	/// </summary>
	public void SetTime(float Lt){
		ThisTime+=Lt;
	}
	public void ResetTime(){
		ThisTime =0f;
	}
	public float GetTime(){
		return ThisTime;
	}
	public float GetLimitTime(){
		return LimitTime;
	}
	void Start () {
		source = GetComponent<AudioSource>();
		
	}
	/// <summary>
	/// First tap in state 0 only calls SetState(1), with no time added and no sound. Later taps add
	/// time and give feedback.
	/// </summary>
	public void Startprogress(){
		if (GameState > 0) {
			SetTime(0.5f);
			// Turning the glow off and then on makes it go through activation again, so the effect
			// restarts on every tap.
			transform.FindChild ("Progress Bar/Background/e_glow_02").gameObject.SetActive (false);
			transform.FindChild ("Progress Bar/Background/e_glow_02").gameObject.SetActive (true);
			// The default is 2 when the pref was never stored, so the click sounds unless Sfx has
			// been saved as 0.
			int sfxon = PlayerPrefs.GetInt ("Sfx", 2);
			if (sfxon != 0) {
				source.PlayOneShot(GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().clicksound, 1f);
			}
		} else {
			SetState (1);
		}
	}
	/// <summary>
	/// Same feedback as Startprogress, but it does nothing in state 0 and never changes the state.
	/// </summary>
	public void updateprogress(){
		if (GameState > 0) {
			SetTime(0.5f);
			transform.FindChild ("Progress Bar/Background/e_glow_02").gameObject.SetActive (false);
			transform.FindChild ("Progress Bar/Background/e_glow_02").gameObject.SetActive (true);
			int sfxon = PlayerPrefs.GetInt ("Sfx", 2);
			if (sfxon != 0) {
				source.PlayOneShot(GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().clicksound, 1f);
			}
		} 
	}
	public void Update(){
		// A hidden Sprite means the row is already bought (GemUp and GoldUp hide it), so the
		// button checks are skipped.
		if (!transform.FindChild ("Sprite").gameObject.activeInHierarchy)
			return;
		if (GameState < 2) {
			int count=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count;
			int rcount=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).RepeatCount;
			// The gold button needs enough gold and also Count at or above RepeatCount. For
			// example, Count 3 with RepeatCount 5 keeps it disabled even when the player has gold
			// to spare. GoldUp does not check the count itself.
			if ((long)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold >= gold&&count>=rcount) {
				transform.FindChild ("Sprite/Gold").GetComponent<UIButton> ().isEnabled = true;
			} else {
				transform.FindChild ("Sprite/Gold").GetComponent<UIButton> ().isEnabled = false;
			}
			if ((int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem >= gem) {
				int level=0;
				// With no saved value the level stays 0, so the gem button is disabled even when
				// gems are enough.
				if(ES2.Exists ("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER")){
					level=ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=PASSWORD_PLACEHOLDER");
				}
				// The gem button needs a saved level of at least 8 as well as enough gems.
				if(level>7){
					transform.FindChild ("Sprite/Gem").GetComponent<UIButton> ().isEnabled = true;
				}else{
					transform.FindChild ("Sprite/Gem").GetComponent<UIButton> ().isEnabled = false;
				}
				
			} else {
				transform.FindChild ("Sprite/Gem").GetComponent<UIButton> ().isEnabled = false;
			}
		}
	}
	/// <summary>
	/// Spends gems to put the row into automatic running. With too few gems it does nothing and
	/// shows no message.
	/// </summary>
	public void GemUp(){
		if (GameState < 2) {
			if ((int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem >= gem) {
				// Changes the saved entry and the on-screen state together, so the list and this
				// row agree before the battle data is saved.
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).State=2;
				SetState (2);
				transform.FindChild ("Sprite").gameObject.SetActive (false);
				int count=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count;
				int rcount=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).RepeatCount;
				// Raises Count to RepeatCount only when it is lower. Count 3 with RepeatCount 5
				// becomes 5 and the label reads 5/5, while a Count already at 6 stays 6.
				if( GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count<rcount ){
					GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count=rcount;
				}
				transform.FindChild ("Sprite/Count").GetComponent<UILabel>().text=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count + "/" +GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).RepeatCount;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.BattleAutoStep += 1;
				// Battle data is saved before the gems are taken, and the user data is saved
				// afterwards on its own.
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().SaveBattle ();
				Userinfo ui = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata;
				ui.Gem = (int)ui.Gem - gem;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().ReflashBattle ();
				// Sent as passTime: Getlogindelta minus GetLoginTime from MasterUnit.
				double delta = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<MasterUnit> ().Getlogindelta () - GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<MasterUnit> ().GetLoginTime ();
				int fgStep = ObscuredPrefs.GetInt ("FreeCount");
				string CustomEventName = "setAuto";
				AnalyticsResult analyticsResult ;
				// Balances are read after the deduction. With 10 gems and a cost of 3, the event
				// reports 7.
				analyticsResult= Analytics.CustomEvent(CustomEventName, new Dictionary<string, object>
				{
					{ "missionStep", index },
					{ "passTime", delta },
					{ "gold", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold },
					{ "gem", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem },
					{ "ticket", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Ticket },
					{ "freeGemStep", fgStep }
				});
				Debug.Log("Unity Analytics : "+analyticsResult);
				// A second event records what the gems were spent on, tagged "missionauto".
				string CustomEventName2 = "consumeGem";
				analyticsResult= Analytics.CustomEvent(CustomEventName2, new Dictionary<string, object>
				{
					{ "gemCounts", gem },
					{ "whereConsume", "missionauto" },
					{ "gold", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold },
					{ "gem", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem },
					{ "ticket", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Ticket }
				});
				Debug.Log("Unity Analytics : "+analyticsResult);
			} else {
			}

		}
	}
	/// <summary>
	/// Gold version of GemUp. Its differences are that it shows GoldLesspopup when gold is short
	/// and sends no consumeGem event.
	/// </summary>
	public void GoldUp(){
		if (GameState < 2) {
			if ((long)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold >= gold) {
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).State=2;
				
				SetState (2);
				transform.FindChild ("Sprite").gameObject.SetActive (false);
				int count=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count;
				int rcount=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).RepeatCount;
				if( GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count<rcount ){
					GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count=rcount;
				}
				transform.FindChild ("Sprite/Count").GetComponent<UILabel>().text=GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).Count + "/" +GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.bd.Find (x => x.index == index).RepeatCount;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().dub.BattleAutoStep += 1;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().SaveBattle ();
				Userinfo ui = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata;
				// Gold is held as long here, and the analytics below report it cast to int.
				ui.Gold = (long)ui.Gold - gold;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BattleMgr> ().ReflashBattle ();
				double delta = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<MasterUnit> ().Getlogindelta () - GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<MasterUnit> ().GetLoginTime ();
				string CustomEventName = "setAuto";
				AnalyticsResult analyticsResult ;
				analyticsResult= Analytics.CustomEvent(CustomEventName, new Dictionary<string, object>
					{
						{ "missionStep", index },
						{ "passTime", delta },
						{ "gold", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold },
						{ "gem", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem },
						{ "ticket", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Ticket },
						{ "freeGemStep", ObscuredPrefs.GetInt ("FreeCount")}
					});
				Debug.Log("Unity Analytics : "+analyticsResult);
			} else {
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
			}
			
		}
	}
	/// <summary>
	/// Destroys every object in the scene tagged GoldEffect, not only this row's children, each
	/// time the row is enabled.
	/// </summary>
	void OnEnable() {
		source = GetComponent<AudioSource>();
		GameObject[] gouleffect=GameObject.FindGameObjectsWithTag("GoldEffect");
		int len=gouleffect.Length;
		for(int i=0;i<gouleffect.Length;i++){
			Destroy(gouleffect[i]);
		}
	}

	/// <summary>
	/// GameState is always stored, but the visuals change only when a "Progress Bar/Background"
	/// child exists. Values outside 0 to 3 change nothing on screen.
	/// </summary>
	public void SetState(int num){
		GameState = num;
		if(transform.FindChild ("Progress Bar/Background")!=null){
			// State 0 shows a red button with Start, 1 a blue one with Progress, 2 a green one
			// with Run1, and 3 an orange one with Run2. Each branch hides the other three
			// children.
			if(num==0){
				transform.FindChild ("Button").GetComponent<UIButton>().normalSprite="red_btn";
				transform.FindChild ("Button/Start").gameObject.SetActive(true);
				transform.FindChild ("Button/Run1").gameObject.SetActive(false);
				transform.FindChild ("Button/Run2").gameObject.SetActive(false);
				transform.FindChild ("Button/Progress").gameObject.SetActive(false);
			}
			if(num==1){
				transform.FindChild ("Button").GetComponent<UIButton>().normalSprite="blue_btn";
				transform.FindChild ("Button/Start").gameObject.SetActive(false);
				transform.FindChild ("Button/Run1").gameObject.SetActive(false);
				transform.FindChild ("Button/Run2").gameObject.SetActive(false);
				transform.FindChild ("Button/Progress").gameObject.SetActive(true);
			}
			if(num==2){
				transform.FindChild ("Button").GetComponent<UIButton>().normalSprite="green_btn";
				transform.FindChild ("Button/Start").gameObject.SetActive(false);
				transform.FindChild ("Button/Run1").gameObject.SetActive(true);
				transform.FindChild ("Button/Run2").gameObject.SetActive(false);
				transform.FindChild ("Button/Progress").gameObject.SetActive(false);
			}
			if(num==3){
				transform.FindChild ("Button").GetComponent<UIButton>().normalSprite="orange_btn";
				transform.FindChild ("Button/Start").gameObject.SetActive(false);
				transform.FindChild ("Button/Run1").gameObject.SetActive(false);
				transform.FindChild ("Button/Run2").gameObject.SetActive(true);
				transform.FindChild ("Button/Progress").gameObject.SetActive(false);
			}
		}
    }
}
