/*
 * Runs the card-draw game on one scene object: it loads and saves the player's profile, cards,
 * relics, encyclopedia and rank records, keeps the ticket, free-gem and ad-reward timers running,
 * and performs the draws. Each save goes to an ES2 file and to an ObscuredPrefs key of the same
 * name, and most loaders restore one store from the other when a file is missing or empty. A draw
 * starts in Gamble, which starts gambleloop or gambleCompress; these build grade pools from the
 * card table and draw ten cards per frame into the shared static result lists. The result screen
 * pages through those lists with StepView and lowgraderesult, and CalcDataFinal finishes the
 * remaining draws in bulk, shows grade totals and a rank letter, posts a new best score and merges
 * the tallies into the saved card collection. The draw state lives in fields shared by these
 * coroutines, and each new draw resets it before drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat;
using UnityEngine.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;

public class gamemgr : MonoBehaviour {

	// row table
	public RowCard rc;
	// table
	public GameObject UnitUI;
	
	/// <summary>
	/// Object tagged GameRoot, found in Start; its MasterUnit supplies the login-relative time that
	/// every timer here is measured against.
	/// </summary>
	private GameObject root;
	/// <summary>
	/// Card table on the root object; draws wait for IsLoaded and build their pools with
	/// FindAll_pick_grade.
	/// </summary>
	private cardtable ct;

	/// <summary>
	/// Bonuses summed from the owned relics by InitRelicValue, which is called again after every
	/// relic load or save; the ticket charge time and the draw odds read it.
	/// </summary>
	public Relic_Point relic_point = new Relic_Point();
	
	//게이머 정보
	public Userinfo uidata = new Userinfo();	
	//골드정보
	public Goldinfo gddata = new Goldinfo();
	
	// Reward Timer
	public RewardTimer rewarddata = new RewardTimer();	
	
	// user rank
	public UserRank urdata = new UserRank();
	
	//백과사전
	public List<EncyclopediaData> el = new List<EncyclopediaData>();

	//가챠연출
	private int numCount;
	/// <summary>
	/// Number of ten-card pages in the current draw, set to num / 10 when the draw starts.
	/// </summary>
	private int StepMax;
	/// <summary>
	/// Index of the next ten-card page that StepView returns; lowgraderesult sets it back to 0
	/// after removing pages.
	/// </summary>
	private int Step;
	/// <summary>
	/// Count of all-low-grade pages removed by lowgraderesult; a nonzero value stops that method
	/// from running twice for the same draw.
	/// </summary>
	private int LowStep;
	public GameObject ResultItemView;

	// FreeButton
	public GameObject FreeButton;
	public GameObject RewardButton;
	public GameObject FreeButton_Label;
	public GameObject RewardButton_Label;
	public GameObject TicketLabel;
	public GameObject GemPopup;
	public GameObject CashResult;
	public GameObject RankObj;
	public GameObject Ratiolabel;
	public GameObject BestScore;
	public GameObject GoldLesspopup;
	public GameObject HelpObj;
	public GameObject Etchelp;
	/// <summary>
	/// Turned off at the start of every FixedUpdate and turned back on when either the free or the
	/// reward button is ready.
	/// </summary>
	public GameObject bottomMark;
	public GameObject freeMark;
	public GameObject adsMark;
	
	//마이카드정보
	public static List<RowCard> mycard = new List<RowCard>();
	
	//MyRelicInfo
	public static List<RowRelic> myrelic = new List<RowRelic>();

	/// <summary>
	/// Draw size of the finished draw, copied from repeatcount_Max; the values 10, 100, 1000,
	/// 10000, 100000 and 1000000 pick entries 0 to 5 of urdata.gdata.
	/// </summary>
	public int GambleCount;
	public int gachapoint;
	/// <summary>
	/// Reused each Update to take the current wall-clock time.
	/// </summary>
	private DateTime datetime;
	
	public void Find_Relic_gacha_chance_up() {
		List<RowRelic> rr = myrelic.FindAll(x => x.effect == "gacha_chance_up"); // 유물 중 p가챠 확률 증가 효과 유물 확인
		List<RowRelic> rrtarget = rr.FindAll (x => x.target == " ");// p가챠 확률 클래스 중에 해당 나 자신은 제외하고 모든 대상
	}
	
	/// <summary>
	/// Grants 50 gems and starts the ad-reward cooldown; FixedUpdate keeps the button disabled
	/// until the login delta passes REnd.
	/// </summary>
	public void ClickRewardButton() {
		double logindelta = root.GetComponent<MasterUnit>().Getlogindelta();
		rewarddata.RStart = logindelta;
		// The timer labels read these values as seconds, so 1800 is shown counting down from
		// 00:30:00.
		rewarddata.REnd = logindelta + 1800d;

		// save time data
		ObscuredPrefs.SetDouble("RewardStart", rewarddata.RStart);
		// Stored with the start value so Start can restore the cooldown after a restart.
		ObscuredPrefs.SetDouble("RewardEnd", rewarddata.REnd);
		
		//보상지급
		uidata.Gem += 50;
		
		//UI 리플래쉬및 정보 저장
		SaveUserInfo();
		// show popup
		GemPopup.SetActive(true);
	}	
	/// <summary>
	/// Grants 50 gems and starts the free-gem cooldown, whose length comes from rewarddata.time
	/// indexed by the number of claims so far.
	/// </summary>
	public void ClickFreeButton() {
		// update free time
		double logindelta = root.GetComponent<MasterUnit>().Getlogindelta();
		rewarddata.Start = logindelta;
		// Count is read before it is raised, so the first claim uses time[0], the second time[1],
		// and so on.
		rewarddata.End = logindelta + rewarddata.time[rewarddata.Count];	
		rewarddata.Count++;

		//보상지급
		uidata.Gem += 50;
		
		//UI 리플래쉬및 정보 저장
		SaveUserInfo();
		//save time data
		if (rewarddata.Count > 8) {
			// Capping Count at 8 keeps every later claim reading time[8] or a lower index.
			rewarddata.Count = 8;
		}

		// Saved after the cap so Start reloads the capped count.
		ObscuredPrefs.SetDouble ("FreeStart", rewarddata.Start);
		ObscuredPrefs.SetDouble ("FreeEnd", rewarddata.End);
		ObscuredPrefs.SetInt ("FreeCount", rewarddata.Count);
		// show popup
		GemPopup.SetActive(true);
	}
	
	/// <summary>
	/// Handles the back key and watches for gaps in frame time, which show that the app was paused
	/// or left.
	/// </summary>
	void Update() {
		// Only the first open layer closes on one press: help, then the other help panel, then the
		// unit screen.
		if(Input.GetKeyDown( KeyCode.Escape )) {
			if(HelpObj.activeInHierarchy) {
				HelpObj.GetComponent<HelpMgr>().CloseHelp();
			}
			else if(Etchelp.activeInHierarchy) {
				Etchelp.SetActive(false);
			}
			else if(this.transform.FindChild("RootScale/Bottom/Unit").gameObject.activeInHierarchy) {
				// On the unit main view the key opens the exit prompt; on any other unit sub-view
				// it returns to the unit main view and re-selects its bottom tab.
				if(this.transform.FindChild("RootScale/Unit/UnitMain").gameObject.activeInHierarchy) {
					this.transform.FindChild("RootScale/Unit/ExitPopup").gameObject.SetActive(true);
				}
				else {
					GetComponent<UIManager>().ChangeUI(GetComponent<UIManager>().UI_Unit);
					this.transform.FindChild("RootScale/Bottom/Unit").GetComponent<UIToggle>().value = true;
				}
			}
		}
		
		// DateTime ticks are 100 nanoseconds, so 10000000 ticks is one second; a gap above that
		// between two frames starts ResetLoginTime with the gap length.
		datetime = DateTime.Now;
		// Ticktime is 0 before the first frame, so the first frame only records the time.
		if(datetime.Ticks - Ticktime > 10000000 && Ticktime > 0) {
			StartCoroutine(ResetLoginTime(datetime.Ticks - Ticktime));
			Ticktime = datetime.Ticks;
		}
		else {
			Ticktime = datetime.Ticks;
		}
	}
	/// <summary>
	/// Resyncs the login time from a time server after a gap; longtime is the gap in ticks.
	/// </summary>
	IEnumerator ResetLoginTime(long longtime)  {
		switch(Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			Debug.Log ("ng");
			// Game time stops while the request is pending and resumes on both the error path and
			// the success path.
			Time.timeScale = 0;
			WWW www = new WWW("https://timeserver.example/time_check");
			yield return www;
			// Without an answer the login time stays as it was and the game runs on.
			if (!string.IsNullOrEmpty(www.error)) {
				Time.timeScale = 1;
				break;
			}
			// The first colon-separated field of the response is parsed as an int and passed on as
			// the new login time.
			string[] timedata = www.text.Split(':');
			root.GetComponent<MasterUnit>().SetLoginTime(Convert.ToInt32(timedata[0]));
			// 6000000000 ticks is 600 seconds, so a gap longer than ten minutes also calls
			// SleepGold.
			if(longtime > 6000000000) {
				GetComponent<BattleMgr>().SleepGold();
			}
			
			Time.timeScale = 1;
			break;
		// With no network the gap is only logged, and the login time and game speed stay as they
		// are.
		case NetworkReachability.NotReachable:
			Debug.Log ("not connect");
			break;
		}
	}
	
	/// <summary>
	/// Wall-clock ticks seen in the last Update; 0 until the first frame.
	/// </summary>
	private long Ticktime;
	private double rewardtimevalue;
	private double freetimevalue;
	private int ticket;
	/// <summary>
	/// Seconds since the stored endtickettime, the moment the last ticket was credited.
	/// </summary>
	private double ticketdeltatime;
	/// <summary>
	/// Seconds needed per ticket: 60 minus the relic reduction.
	/// </summary>
	private float TicketGetTime;
	private float temp1;
	private AnalyticsResult ar;
	private int GamblePoint;
	/// <summary>
	/// Relic bonuses for grades 2 to 6, in thousandths of a draw, set by gambleloop; each one
	/// widens its grade's band and shifts all lower bands up.
	/// </summary>
	private int gamble2;
	private int gamble3;
	private int gamble4;
	private int gamble5;
	private int gamble6;
	/// <summary>
	/// Draws left for the per-frame drawing in RepeatGamble or RepeatGambleCompress.
	/// </summary>
	private int repeatcount;
	/// <summary>
	/// Total size of the current draw; CalcData and the final totals use it.
	/// </summary>
	private int repeatcount_Max;
	public bool ResultView;
	private int tempcount;
	
	/// <summary>
	/// Credits tickets that were earned over time and refreshes the free and reward button states
	/// on every fixed step.
	/// </summary>
	void FixedUpdate() {
		TicketGetTime = 60f - relic_point.ticket_charge_time_down;
		// A zero stored time means the first run, which starts counting from now.
		if(ObscuredPrefs.GetDouble("endtickettime") > 0) {
			ticketdeltatime = root.GetComponent<MasterUnit>().Getlogindelta() - ObscuredPrefs.GetDouble("endtickettime");
			if(TicketGetTime - ticketdeltatime < 0) {
				// Whole tickets earned: with TicketGetTime 60 and a delta of 150, ticket is 2,
				// endtickettime moves forward by 120, and the 30 seconds left over count toward
				// the third ticket.
				ticket = (int)(ticketdeltatime / TicketGetTime);
				// The part of the interval already passed counts toward the next ticket.
				uidata.EndTicketTime = ObscuredPrefs.GetDouble("endtickettime") + ticket * TicketGetTime;
				ObscuredPrefs.SetDouble("endtickettime", uidata.EndTicketTime); 
				uidata.Ticket += ticket;
				SaveUserInfo();
			}
			else {
				// While no ticket is due, the label shows the ticket count and, in brackets, the
				// whole seconds left until the next one.
				TicketLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",uidata.Ticket) + "(" + (TicketGetTime-(int)ticketdeltatime) + ")";
			}
		}
		else {
			// Sets the starting point for ticket charging on the first run.
			uidata.EndTicketTime = root.GetComponent<MasterUnit>().Getlogindelta();
			ObscuredPrefs.SetDouble("endtickettime", uidata.EndTicketTime);
		}

		// free time / reward time view
		bottomMark.SetActive(false);
		// Reward
		rewardtimevalue = rewarddata.REnd - root.GetComponent<MasterUnit>().Getlogindelta();
		// A positive remaining time keeps the reward button disabled and shows the countdown;
		// otherwise it is enabled and shows 00:00:00.
		if (rewardtimevalue > 0) {
			RewardButton.GetComponent<UIButton>().isEnabled = false;
			RewardTimeView(rewardtimevalue);
			adsMark.SetActive(false);
		}
		else {
			RewardButton.GetComponent<UIButton>().isEnabled = true;
			RewardButton_Label.GetComponent<UILabel>().text = "00:00:00";
			adsMark.SetActive(true);
			bottomMark.SetActive(true);
		}
		// Free
		freetimevalue =  rewarddata.End - root.GetComponent<MasterUnit>().Getlogindelta();
		// Same logic for the free button, using End instead of REnd.
		if (freetimevalue > 0) {
			FreeButton.GetComponent<UIButton>().isEnabled = false;
			FreeTimeView (freetimevalue);
			freeMark.SetActive(false);
		}
		else {
			FreeButton.GetComponent<UIButton>().isEnabled = true;
			FreeButton_Label.GetComponent<UILabel>().text = "00:00:00";
			freeMark.SetActive(true);
			bottomMark.SetActive(true);
		}
	}

	/// <summary>
	/// Splits seconds into hh:mm:ss: for s = 3725, hour is 1, min is (int)(62.08 - 60) = 2, sec is
	/// (int)(3725 - 3720) = 5, giving 01:02:05; the label is skipped while hidden.
	/// </summary>
	public void FreeTimeView(double s) {
		if (FreeButton_Label.activeInHierarchy) {
			int hour = (int)(s / 3600);
			int min = (int)((s / 60) - (hour*60));
			int sec = (int)(s - (min*60+hour*3600));
			FreeButton_Label.GetComponent<UILabel>().text = string.Format("{0:00}",hour)+":"+string.Format("{0:00}",min)+":"+string.Format("{0:00}",sec);
		}
	}

	/// <summary>
	/// Same hh:mm:ss split as FreeTimeView, written to the reward label.
	/// </summary>
	public void RewardTimeView(double s) {
		if (RewardButton_Label.activeInHierarchy) {
			int hour = (int)(s / 3600);
			int min = (int)((s / 60) - (hour*60));
			int sec = (int)(s - (min*60+hour*3600));
			RewardButton_Label.GetComponent<UILabel>().text = string.Format("{0:00}",hour)+":"+string.Format("{0:00}",min)+":"+string.Format("{0:00}",sec);
		}
	}
	
	// 프리뷰 테스트 코드
	public List<RowCard> FindAll_Battle() {
		// Owned cards with ids 6001 to 6999; both bounds are exclusive, so 6000 and 7000 are left
		// out.
		int value = 7000;
		return mycard.FindAll(x => (int)x.id < value && (int) x.id > value -1000);
	}
	// 테이블 데이터 검색 by 등급
	public List<RowCard> FindAll_grade(int find) {
		// Grade g covers ids strictly between g*1000 and (g+1)*1000; for g = 3 that is 3001 to
		// 3999.
		int value = (find+1) * 1000;
		return rowList.FindAll(x => (int)x.id < value && (int) x.id > value -1000);
	}
	/// <summary>
	/// Same id band as FindAll_grade, applied to the drawn cards.
	/// </summary>
	public List<RowCard> FindAll_result(int find) {
		int value = (find+1) * 1000;
		return resultList.FindAll(x => (int)x.id < value && (int) x.id > value -1000);
	}
	// 나의 카드 획득
	public List<RowCard> GetMyCard() {
		// Returns the static list itself, so callers that change it change the collection that
		// SaveCard writes.
		return mycard;
	}
	// 나의 유물 획득
	public List<RowRelic> GetMyRelic() {
		return myrelic;
	}
	// 백과사전 획득
	public List<EncyclopediaData> GetEncyclopedia() {
		return el;
	}
	
	/// <summary>
	/// Ends the app; it is not registered anywhere in this class.
	/// </summary>
	public void onhkdetec()
    {
        Application.Quit();
    }
	/// <summary>
	/// Callback that Start registers with InjectionDetector; it only writes a log line.
	/// </summary>
	public void oninjection()
	{
		Debug.Log("dll injection");
	}

	/// <summary>
	/// Initialises Gamepurchase in Awake, which Unity calls before Start.
	/// </summary>
	private void Awake()
	{
		Gamepurchase.init();
	}

        /// <summary>
        /// Each store button passes a fixed product id to Gamepurchase.purchase; none of these
        /// methods changes gems or units itself.
        /// </summary>
        public void AddGem600()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.gem600");
		}
        public void AddGem2000()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.gem2000");
		}
        public void AddGem10000()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.gem10000");
		}
        public void AddGem30000()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.gem30000");
            }
        public void AddGem60000()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.gem60000");
            }
        public void AddOne()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.onelimit");
		}
        public void AddUnit()
            {
			Gamepurchase.purchase("com.dorvatro.infinitesummon.buyunit");
            }

	// Use this for initialization
	void Start () {
		// Registers oninjection as the callback for the injection detector before anything else
		// loads.
		InjectionDetector.StartDetection(oninjection);	
		// 게임 정보 및 시스템 로딩
		root = GameObject.FindGameObjectWithTag("GameRoot");
		// Everything after this line depends on the GameRoot object existing when Start runs.
		ct = root.GetComponent<cardtable>();
		// Size of the card table's row list, kept in the static TableCount.
		TableCount = ct.GetComponent<cardtable>().GetRowList().Count;

		// Loads the player's data in order; each loader uses ES2 first and falls back to
		// ObscuredPrefs.
		LoadEncyclopedia();

		LoadUserInfo();
		LoadGoldInfo();
		LoadCard();
		// The relic load waits for the relic table to fill, so myrelic can still be empty or stale
		// when the next line runs; LoadRelic calls InitRelicValue again once it finishes.
		StartCoroutine(LoadRelicInfo());
		LoadUserRank ();

		relic_point.InitRelicValue(myrelic);

		// row free time
		rewarddata.RStart = ObscuredPrefs.GetDouble("RewardStart");
		// Restores the cooldowns written by ClickRewardButton and ClickFreeButton; an End at or
		// before the current login delta makes FixedUpdate enable that button.
		rewarddata.REnd = ObscuredPrefs.GetDouble("RewardEnd");
		rewarddata.Start = ObscuredPrefs.GetDouble("FreeStart");
		rewarddata.End = ObscuredPrefs.GetDouble("FreeEnd");
		rewarddata.Count = ObscuredPrefs.GetInt("FreeCount");

	}

	/// <summary>
	/// Recomputes the relic bonuses from the current myrelic list.
	/// </summary>
	public void RelicValueReset() {
		relic_point.InitRelicValue(myrelic);
	}
	
	/// <summary>
	/// Dispatches on the pressed object's name: the Continue buttons start a normal draw of that
	/// size, and the Compress buttons start a grade-6-only draw whose size comes from
	/// GambleCompress.
	/// </summary>
	public void Gamble(GameObject data)
	{
		int temp = 0;
		switch(data.name)
		{
		case "Continue_10":
			GamblePoint = 10;
			StartCoroutine(gambleloop(10));
			break;
			
		case "Continue_100":
			GamblePoint = 100;
			StartCoroutine(gambleloop(100));
			break;
			
		case "Continue_1K":
			// Larger draws raise pickgrade to at least 2 to 5; the value is never lowered here and
			// stays saved, so later draws of any size use the larger pools.
			if (uidata.pickgrade < 2) {
				uidata.pickgrade = 2;
				SaveUserInfo();
			}
			
			GamblePoint = 1000;
			StartCoroutine(gambleloop(1000));
			break;
			
		case "Continue_10K":
			if (uidata.pickgrade < 3) {
				uidata.pickgrade = 3;
				SaveUserInfo();
			}
			
			GamblePoint = 10000;
			StartCoroutine(gambleloop(10000));
			break;
			
		case "Continue_100K":
			if (uidata.pickgrade < 4) {
				uidata.pickgrade = 4;
				SaveUserInfo();
			}
			
			GamblePoint = 100000;
			StartCoroutine(gambleloop(100000));
			break;
			
		case "Continue_1M":
			if (uidata.pickgrade < 5) {
				uidata.pickgrade = 5;
				SaveUserInfo();
			}
			
			GamblePoint = 1000000;
			StartCoroutine(gambleloop(1000000));
			break;
		// Logs the chosen step and draw count to Unity Analytics before starting the compress draw
		// for grade 1.
		case "Compress_entity1":
			temp = data.GetComponent<GambleCompress>().GetResultCount();
			ar = Analytics.CustomEvent("pressGacha", new Dictionary<string, object>
				{
					{ "pressStep", 1 },
					{ "pressCounts", temp },
				});
			Debug.Log("Unity Analytics : " + ar);
			StartCoroutine(gambleCompress(temp, 1));
			break;
		case "Compress_entity2":
			temp = data.GetComponent<GambleCompress>().GetResultCount();
			ar = Analytics.CustomEvent("pressGacha", new Dictionary<string, object>
				{
					{ "pressStep", 2 },
					{ "pressCounts", temp },
				});
			Debug.Log("Unity Analytics : " + ar);
			StartCoroutine(gambleCompress(temp, 2));
			break;
		case "Compress_entity3":
			temp = data.GetComponent<GambleCompress>().GetResultCount();
			ar = Analytics.CustomEvent("pressGacha", new Dictionary<string, object>
				{
					{ "pressStep", 3 },
					{ "pressCounts", temp },
				});
			Debug.Log("Unity Analytics : " + ar);
			StartCoroutine(gambleCompress(temp, 3));
			break;
		case "Compress_entity4":
			temp = data.GetComponent<GambleCompress>().GetResultCount();
			ar = Analytics.CustomEvent("pressGacha", new Dictionary<string, object>
				{
					{ "pressStep", 4 },
					{ "pressCounts", temp },
				});
			Debug.Log("Unity Analytics : " + ar);
			StartCoroutine(gambleCompress(temp, 4));
			break;
		case "Compress_entity5":
			temp = data.GetComponent<GambleCompress>().GetResultCount();
			ar = Analytics.CustomEvent("pressGacha", new Dictionary<string, object>
				{
					{ "pressStep", 5 },
					{ "pressCounts", temp },
				});
			Debug.Log("Unity Analytics : " + ar);
			StartCoroutine(gambleCompress(temp, 5));
			break;			
		}
		
	}
	
	/// <summary>
	/// Builds a pool from pick grades 1 up to pickgrade (only 1 to 5 are checked) plus group 11 and
	/// appends it to the shared rowList. It then picks uniformly among all rowList cards in the id
	/// band of the given grade. Random.Range with int bounds excludes the upper one, so the index
	/// stays valid; an empty band makes resultGrade[0] throw.
	/// </summary>
	public RowCard gambleGrade(int grade)
	{
		List<RowCard> databaseGrade = new List<RowCard>();

		if (uidata.pickgrade >= 5) {
			databaseGrade.AddRange(ct.FindAll_pick_grade("5"));
		} 
		if (uidata.pickgrade >= 4) {
			databaseGrade.AddRange(ct.FindAll_pick_grade("4"));
		} 
		if (uidata.pickgrade >= 3) {
			databaseGrade.AddRange(ct.FindAll_pick_grade("3"));
		} 
		if (uidata.pickgrade >= 2) {
			databaseGrade.AddRange(ct.FindAll_pick_grade("2"));
		} 
		if (uidata.pickgrade >= 1) {
			databaseGrade.AddRange(ct.FindAll_pick_grade("1"));
		} 
		databaseGrade.AddRange(ct.FindAll_pick_grade("11"));
		
		
		for (int i = 0;i < databaseGrade.Count;i++) {
			rowList.Add (databaseGrade[i]);
		}
		List<RowCard> resultGrade = FindAll_grade(grade);
		
		float getValue = UnityEngine.Random.Range(0, resultGrade.Count);
		
		int Index = (int)getValue;
		
		return resultGrade[Index];
	} 
	
	/// <summary>
	/// Same pick as gambleGrade, but the pool appended to rowList is only pick group 21.
	/// </summary>
	public RowCard gambleGradeRandom(int grade)
	{
		List<RowCard> databaseGrade = new List<RowCard>();
		databaseGrade.AddRange(ct.FindAll_pick_grade("21"));
		
		for (int i = 0;i < databaseGrade.Count;i++) {
			rowList.Add (databaseGrade[i]);
		}
		List<RowCard> resultGrade = FindAll_grade(grade);
		
		float getValue = UnityEngine.Random.Range(0, resultGrade.Count);
		
		int Index = (int)getValue;
		
		return resultGrade[Index];
	} 
	/// <summary>
	/// Draws ten grade-6 cards per frame for a compress draw, adding each to resultList and
	/// tallying it in resultListValue. It stops once CalcData sets CalcValue above zero, and then
	/// CalcData finishes the rest.
	/// </summary>
	IEnumerator RepeatGambleCompress() {
		// yield comes before the next StartCoroutine, so each batch of ten falls on its own frame.
		if (repeatcount >= 10 && CalcValue == 0) {
			repeatcount -= 10;
			
			for (int i = 0;i < 10;i++) {
				float value = UnityEngine.Random.Range(0, result_6.Count);
				int Value = (int)value;
				resultList.Add(result_6[Value]);
				var TempCard = resultListValue.Find(x => (int)x.id == (int)result_6[Value].id);
				if (TempCard != null) {
					TempCard.count += 1;
				}
				else {
					resultListValue.Add(result_6[Value]);
				}
			}
			yield return null;
			StartCoroutine(RepeatGambleCompress());
		} 
		else {
			// Draws a final batch smaller than ten, so a compress draw of 25 ends with a batch of
			// 5.
			if (repeatcount > 0 && CalcValue == 0) {
				for (int i = 0;i < repeatcount;i++) {
					float value = UnityEngine.Random.Range(0, result_6.Count);
					int Value = (int)value;
					resultList.Add(result_6[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_6[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_6[Value]);
					}
				}
				repeatcount-= repeatcount;
				yield return null;
			} 
			else {
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Draws ten cards per frame for a normal draw until fewer than ten remain or CalcData takes
	/// over. Draw sizes from Gamble are multiples of ten, so no remainder is left.
	/// </summary>
	IEnumerator RepeatGamble()  {
		// gamble process
		if (repeatcount >= 10 && CalcValue == 0) {
			repeatcount-= 10;
			
			for (int i = 0;i < 10;i++) {
				// Random.value lies in 0 to 1 with both ends included, so key runs from 0 to 1000.
				int key = (int)(UnityEngine.Random.value * 1000);
				int stage = 0;
				
				// When the saved stage value exists and is below 8, the first draw of every batch
				// gets key 999, which falls in the last band unless the bonuses add up to more
				// than 499.
				if (ES2.Exists (("file.es?encrypt=true&encryptiontype=obfuscate&password=YOUR_PASSWORD"))){
					stage = ES2.Load<int>(("file.es?encrypt=true&encryptiontype=obfuscate&password=YOUR_PASSWORD"));
					if (stage < 8 && i == 0) {
						key = 999;	
					}
				}
				// Cumulative bands out of 1000: with no bonuses, keys below 10 give grade 6 (1%),
				// below 50 grade 5 (4%), below 150 grade 4 (10%), below 300 grade 3 (15%), below
				// 500 grade 2 (20%), and the rest grade 1. With gamble6 = 10, grade 6 takes keys 0
				// to 19 and every lower band shifts up by 10, so grade 1 loses 1%.
				if (key < (10 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_6.Count);
					int Value = (int)value;
					resultList.Add(result_6[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_6[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_6[Value]);
					}
				}
				else if (key < (50 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_5.Count);
					int Value = (int)value;
					resultList.Add(result_5[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_5[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_5[Value]);
					}
				}
				else if (key < (150 + gamble4 +gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_4.Count);
					int Value = (int)value;
					resultList.Add(result_4[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_4[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_4[Value]);
					}
					
				}
				else if (key < (300 + gamble3 + gamble4 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_3.Count);
					int Value = (int)value;
					resultList.Add(result_3[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_3[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_3[Value]);
					}
				}
				else if (key < (500 + gamble2 + gamble3 + gamble4 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_2.Count);
					int Value = (int)value;
					resultList.Add(result_2[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_2[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_2[Value]);
					}
				}
				else {
					float value = UnityEngine.Random.Range(0, result_1.Count);
					int Value = (int)value;
					resultList.Add(result_1[Value]);
					var TempCard = resultListValue.Find(x => (int)x.id == (int)result_1[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_1[Value]);
					}
				}
			}
			// The next batch starts only after this frame's yield.
			yield return null;
			StartCoroutine(RepeatGamble());
		} 
		else {
			yield return null;
		}
	}
	
	/// <summary>
	/// CalcDataType keeps CalcData's loop running until the last chunk ends; CalcDataTypeStep lets
	/// only one RepeatViewFinal chunk run its work at a time.
	/// </summary>
	bool CalcDataType = true;
	bool CalcDataTypeStep = true;
	/// <summary>
	/// Entry point that the result screen calls to finish a draw at once; compress chooses
	/// grade-6-only drawing and the compress result screen.
	/// </summary>
	public void CalcDataFinal(bool compress) {
		StartCoroutine(CalcData(compress));
	}
	
	/// <summary>
	/// Finishes the remaining draws in chunks of 10000 per frame for large draws, or in one chunk
	/// otherwise.
	/// </summary>
	IEnumerator CalcData(bool compress) {
		CalcDataType = true;
		CalcDataTypeStep = true;

		// A nonzero CalcValue also stops RepeatGamble and RepeatGambleCompress from drawing
		// further batches.
		CalcValue = repeatcount;
		
		// Each frame tries to start a chunk; RepeatViewFinal does work only while CalcDataTypeStep
		// is true, and the last chunk clears CalcDataType to end the loop.
		if (repeatcount_Max >= 10000) {
			while (CalcDataType)
			{
				StartCoroutine(RepeatViewFinal(10000, compress));
				yield return null;
			}
		}
		else {
			StartCoroutine(RepeatViewFinal(repeatcount_Max, compress));
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Draws one chunk, tallying the cards only into resultListValue, not resultList, so bulk draws
	/// do not appear page by page. After the last chunk it shows the totals and rank and saves the
	/// cards.
	/// </summary>
	IEnumerator RepeatViewFinal(int numdata, bool compress) {
		// gamble process
		if (CalcDataTypeStep) {
			// Cleared at once so a second start in the same frame does nothing.
			CalcDataTypeStep = false;
			
			// Numbers for 25000 left: chunks of 10000 leave CalcValue at 15000, then 5000, then
			// -5000, and the third chunk shrinks to 5000 draws. With a draw size of 1000 and 600
			// left, CalcValue is -400 and numdata becomes 600.
			CalcValue-= numdata;
			
			if (CalcValue < 0) {
				numdata += CalcValue;
			}
			Debug.Log("==================================================================");
			for (int i = 0;i < numdata;i++) {
				// A compress gamble draws grade 6 only, as RepeatGambleCompress does.
				int key = compress ? 0 : (int)(UnityEngine.Random.value * 1000);
				// Same cumulative bands as RepeatGamble; key 0 always falls in the grade-6 band.
				if (key < (10 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_6.Count);
					int Value = (int)value;
                    // 카드 값 갯수 더하기
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_6[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_6[Value]);
					}
				}
				else if (key < (50 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_5.Count);
					int Value = (int)value;
                    
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_5[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_5[Value]);
					}
				}
				else if (key < (150 + gamble4 +gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_4.Count);
					int Value = (int)value;
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_4[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_4[Value]);
					}
				}
				else if (key < (300 + gamble3 + gamble4 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_3.Count);
					int Value = (int)value;
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_3[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_3[Value]);
					}

				}
				else if (key < (500 + gamble2 + gamble3 + gamble4 + gamble5 + gamble6)) {
					float value = UnityEngine.Random.Range(0, result_2.Count);
					int Value = (int)value;
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_2[Value].id);
					if (TempCard != null) {
						TempCard.count += 1;
					}
					else {
						resultListValue.Add(result_2[Value]);
					}
				}
				else {
					float value = UnityEngine.Random.Range(0, result_1.Count);
					int Value = (int)value;
					var TempCard = resultListValue.Find(x => (int)x.id ==  (int)result_1[Value].id);
					if (TempCard != null) {
						TempCard.count +=1;
					}
					else {
						resultListValue.Add(result_1[Value]);
					}
				}
			}
			
			// Zero or less means no draws remain, so this chunk finishes the draw.
			if (CalcValue <= 0) {
				if (compress) {
					// Sums the tallied counts per grade (gr 1 to 6) into the result view.
					for (int i = 0;i < 6;i++) {
						int sum = 0;
						
						List<RowCard> temp = resultListValue.FindAll(x => (int)x.gr == (i + 1));
						if (temp.Count > 0) {
							for (int j = 0;j < temp.Count;j++) {
								sum += (int)temp[j].count;
							}
						}
						ResultItemView.GetComponent<ResultFinal>().updateResult(i, sum);
						// Set inside the loop; all six passes write the same value.
						GambleCount = repeatcount_Max;
					}
					ResultItemView.GetComponent<ResultFinal>().FinalCount();
					ResultItemView.GetComponent<ResultFinal>().SetResultUI(false);
					UnitUI.GetComponent<UnitSelect>().reflash = true;
					StartCoroutine(CompressResult());
					CalcDataType = false;
				} 
				else {
					// Starts the 2.5 second delay that enables the ranking button.
					StartCoroutine(ResultItem());
					CalcDataType = false;
					for (int i = 0;i < 6;i++) {
						int sum = 0;
						List<RowCard> temp = resultListValue.FindAll(x => (int)x.gr == (i + 1));
						if (temp.Count > 0) {
							for (int j = 0;j < temp.Count;j++) {
								sum += (int)temp[j].count;
							}
						}
						ResultItemView.GetComponent<ResultFinal>().updateResult(i, sum);
						GambleCount = repeatcount_Max;
					}
					
					// Grade counts come from resultList, so cards drawn in bulk by this method are
					// not included in them.
					var ar = Analytics.CustomEvent("gacha", new Dictionary<string, object>
						{
							{ "gachaCounts", GambleCount },
							{ "1_cards", resultList.FindAll(x=>(int)x.gr==1).Count},
							{ "2_cards", resultList.FindAll(x=>(int)x.gr==2).Count},
							{ "3_cards", resultList.FindAll(x=>(int)x.gr==3).Count},
							{ "4_cards", resultList.FindAll(x=>(int)x.gr==4).Count},
							{ "5_cards", resultList.FindAll(x=>(int)x.gr==5).Count},
							{ "6_cards", resultList.FindAll(x=>(int)x.gr==6).Count},
							{ "totalPoints", gachapoint }
						});
					Debug.Log("Unity Analytics : " + ar);
					// submit score //
					GameObject.Find("UnityAdsHelper").GetComponent<GameAchievement>().submitScore();

					// Marks the unit list for a refresh because the card collection is about to
					// change.
					UnitUI.GetComponent<UnitSelect>().reflash = true;
					
					ResultItemView.GetComponent<ResultFinal>().FinalCount();
					ResultItemView.GetComponent<ResultFinal>().SetResultUI(true);

					// web play ranking
					var temprank = new TempRank();

					var headers = new WWWForm();
					bool checkbestrank = false;

					// Works out whether this is a new best score for this draw size before the
					// stored best is raised below.
					if (GambleCount == 10 && urdata.gdata[0].score < gachapoint) {
						checkbestrank = true;
					}
					if (GambleCount == 100 && urdata.gdata[1].score < gachapoint) {
						checkbestrank = true;
					}
					if (GambleCount == 1000 && urdata.gdata[2].score < gachapoint) {
						checkbestrank = true;
					}
					if (GambleCount == 10000 && urdata.gdata[3].score < gachapoint) {
						checkbestrank = true;
					}
					if (GambleCount == 100000 && urdata.gdata[4].score < gachapoint) {
						checkbestrank = true;
					}
					if (GambleCount == 1000000 && urdata.gdata[5].score < gachapoint) {
						checkbestrank = true;
					}

					// Raises the stored best score for this draw size whenever gachapoint beats
					// it.
					if (GambleCount == 10 && urdata.gdata[0].score < gachapoint) {
						urdata.gdata[0].score = gachapoint;
					}
					if (GambleCount == 100 && urdata.gdata[1].score < gachapoint) {
						urdata.gdata[1].score = gachapoint;
					}
					if (GambleCount == 1000 && urdata.gdata[2].score < gachapoint) {
						urdata.gdata[2].score = gachapoint;
					}
					if (GambleCount == 10000 && urdata.gdata[3].score < gachapoint) {
						urdata.gdata[3].score = gachapoint;
					}
					if (GambleCount == 100000 && urdata.gdata[4].score < gachapoint) {
						urdata.gdata[4].score = gachapoint;
					}
					if (GambleCount == 1000000 && urdata.gdata[5].score < gachapoint) {
						urdata.gdata[5].score = gachapoint;
					}
					// Shows the rank letter for this draw; the best score and ranking it shows are
					// whatever urdata holds when it runs.
					StartCoroutine(RankProcess(0));
					if (checkbestrank == true) {
						// JSON body with the rank id, the draw size as the event and gachapoint as
						// the score, all sent as strings.
						string body = "{\"id\":\""+urdata.id+ "\",\"event\":\"" + GambleCount + "\",\"score\":\"" + gachapoint + "\"}";
						byte[] json = System.Text.Encoding.ASCII.GetBytes(body);
						var HTTPheaders = headers.headers;
						HTTPheaders["Content-Type"] = "application/json";
						// The POST is sent only for a new best; a failed request is only logged
						// and the ranking is left unchanged.
						var www = new WWW("http://rankserver.example/rank", json, HTTPheaders);
						yield return www;
						if (!string.IsNullOrEmpty(www.error)) {
							Debug.Log(www.error);
						}
						else {
							// On success the returned ranking and the score are stored in this
							// draw size's entry and the rank file is saved.
							temprank = JsonConvert.DeserializeObject<TempRank>(www.text);
							Debug.Log(body + ":" + temprank.ranking);
							
							if (GambleCount == 10) {
								urdata.gdata[0].score = gachapoint;
								urdata.gdata[0].ranking = temprank.ranking;
							}
							if (GambleCount == 100) {
								urdata.gdata[1].score = gachapoint;
								urdata.gdata[1].ranking = temprank.ranking;
							}
							if (GambleCount == 1000) {
								urdata.gdata[2].score = gachapoint;
								urdata.gdata[2].ranking = temprank.ranking;
							}
							if (GambleCount == 10000) {
								urdata.gdata[3].score = gachapoint;
								urdata.gdata[3].ranking = temprank.ranking;
							}
							if (GambleCount == 100000) {
								urdata.gdata[4].score = gachapoint;
								urdata.gdata[4].ranking = temprank.ranking;
							}
							if (GambleCount == 1000000) {
								urdata.gdata[5].score = gachapoint;
								urdata.gdata[5].ranking = temprank.ranking;
							}
							SaveUserRank ();
						}
					}
				}
				// Saves the profile and then merges resultListValue into mycard through GenSave.
				SaveUserInfo();
				StartCoroutine(GenSave());				
			}
			else {
				// Shows running grade totals while more chunks remain.
				for (int i = 0;i < 6;i++) {
					int sum = 0;
					List<RowCard> temp = resultListValue.FindAll(x => (int)x.gr == (i + 1));
					if (temp.Count > 0) {
						for (int j = 0;j < temp.Count;j++) {
							sum += (int)temp[j].count;
						}
					}
					ResultItemView.GetComponent<ResultFinal>().updateResult(i, sum);
				}
				// Allows the next chunk to run on a later frame.
				CalcDataTypeStep = true;
			}
			yield return null;
		}
		else {
			yield return null;
		}
	}

	// Rank process
	IEnumerator RankProcess(int ranking) {
		// Waits one frame before working out the rank.
		yield return null;
		string result = "SSS";
		// Integer division happens before the float cast: gachapoint 5500 over 10 draws gives 550.
		int ResultPoint = (int)((float)(gachapoint / GambleCount));
		List<int> point = new List<int>();
		point.Add(0);
		point.Add(20);
		point.Add(40);
		point.Add(60);
		point.Add(80);
		point.Add(100);
		point.Add(300);
		point.Add(500);
		point.Add(700);
		point.Add(1024);
		// 1024 or more finds no higher step: the last one counts, so the rank is SSS++.
		int TargetNum = 9;
		// TargetNum is the first step above ResultPoint. For 550 that is index 8 (700), and the
		// letter checks leave SS.
		for (int i = 0;i < 10;i++) {
			if (point[i] > ResultPoint) {
				TargetNum = i;
				if (ResultPoint < 1024) result = "SSS";
				if (ResultPoint < 700) result = "SS";
				if (ResultPoint < 500) result = "S";
				if (ResultPoint < 300) result = "A";
				if (ResultPoint < 100) result = "B";
				if (ResultPoint < 80) result = "C";
				if (ResultPoint < 60) result = "D";
				if (ResultPoint < 40) result = "E";
				if (ResultPoint < 20) result = "F";
				break;
			}
		}
		string entrygrade = string.Empty;
		// Places the score within its step: for 550 the step is 500 to 700, the 20% mark is 540
		// and the 40% mark is 580, so the suffix is "-" and the rank is SS-.
		int raito = point[TargetNum] - point[TargetNum-1];
		if ((float)raito * 0.8f + point[TargetNum-1] < ResultPoint) {
			entrygrade = "++";
		}
		else if ((float)raito * 0.6f + point[TargetNum-1] < ResultPoint) {
			entrygrade = "+";
		}
		else if ((float)raito * 0.4f + point[TargetNum-1] < ResultPoint) {
			entrygrade = string.Empty;
		}
		else if ((float)raito * 0.2f + point[TargetNum-1] < ResultPoint) {
			entrygrade = "-";
		}
		else {
			entrygrade = "--";
		}
		result+= entrygrade;
		Debug.Log(ResultPoint + " : " + result);

		// Shows the rank, enables the back button and fills in the best score and ranking for the
		// matching draw size.
		RankObj.SetActive(true);
		RankObj.transform.FindChild("Label").GetComponent<UILabel>().text = result;
		ResultItemView.transform.FindChild("BackButton").GetComponent<UIButton>().isEnabled = true;
		if (GambleCount == 10) {
		Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[0].ranking.ToString();
		BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[0].score) + "(" + result + ")";
		}
		if (GambleCount == 100) {
			Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[1].ranking.ToString();
			BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[1].score) + "(" + result + ")";
		}
		if (GambleCount == 1000) {
			Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[2].ranking.ToString();
			BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[2].score) + "(" + result + ")";
		}
		if (GambleCount == 10000) {
			Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[3].ranking.ToString();
			BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[3].score) + "(" + result + ")";
		}
		if (GambleCount == 100000) {
			Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[4].ranking.ToString();
			BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[4].score) + "(" + result + ")";
		}
		if (GambleCount == 1000000) {
			Ratiolabel.GetComponent<UILabel>().text = urdata.gdata[5].ranking.ToString();
			BestScore.GetComponent<UILabel>().text = string.Format("{0:n0}",urdata.gdata[5].score) + "(" + result + ")";
		}
	}

	//유물 데이터 베이스 수집 필터
	public void Debug_RelicAdd()
	{
		// Reloads the saved relics, then adds 999 to every relic in the relic table (new ones
		// start at 999) and saves them.
		List<RowRelic> rr = GetComponent<relicmgr>().GetRowList();
		LoadRelic();
		for(int i=0; i<rr.Count; i++)
		{
			var temp = myrelic.Find(x => (int)x.relic_index == (int)rr[i].relic_index);
			
			if(temp != null)
			{
				temp.count+=999;
			}
			else
			{
				rr[i].count = 999;
				myrelic.Add(rr[i]);
			}
		}
		SaveRelic();
	}
	
	//유물 데이터 베이스 수집 필터
	void RelicAdd(int grade)
	{
		// Picks a random relic of the given grade from the relic table, raises its owned count or
		// adds it, saves, and shows it in the result view.
		List<RowRelic> databaseGrade = GetComponent<relicmgr>().GetRowList();
		List<RowRelic> rrData = databaseGrade.FindAll(x => (int)x.relic_grade == grade);
		float value = UnityEngine.Random.Range(0, rrData.Count);
		int Value = (int)value;
		RowRelic tttemp = databaseGrade.Find(x => (int)x.relic_index == (int)rrData[Value].relic_index);
		
		// Reloading before the change means the count is raised on the saved state.
		LoadRelic();
		var temp = myrelic.Find(x => (int)x.relic_index == (int)rrData[Value].relic_index);
		
		if(temp != null)
		{
			temp.count++;
		}
		else
		{
			myrelic.Add(rrData[Value]);					
		}
		
		SaveRelic();
        // Shows the gained relic's sprite and the name that relicmgr returns for its index.
        ResultItemView.transform.FindChild("ResultItem").gameObject.SetActive(true);
		ResultItemView.transform.FindChild("ResultItem/Sprite").GetComponent<UISprite>().spriteName = rrData[Value].file;
		ResultItemView.transform.FindChild("ResultItem/Name").GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData(rrData[Value].relic_index).name;
	}
	
	/// <summary>
	/// Enables the ranking button after 2.5 seconds.
	/// </summary>
	IEnumerator ResultItem () {
		yield return new WaitForSeconds(2.5f);
		ResultItemView.transform.FindChild("RankingButton").GetComponent<UIButton>().isEnabled = true;
	}
	/// <summary>
	/// Resets the result view for a compress draw after half a second: the back button is enabled,
	/// the ranking button disabled, the score fields set to 0, and the gauge's left label copied
	/// from its right one.
	/// </summary>
	IEnumerator CompressResult () {
		yield return new WaitForSeconds(0.5f);
		ResultItemView.transform.FindChild("BackButton").GetComponent<UIButton>().isEnabled = true;
		ResultItemView.transform.FindChild("Gage/Left").GetComponent<UILabel>().text = ResultItemView.transform.FindChild("Gage/Right").GetComponent<UILabel>().text;
		ResultItemView.transform.FindChild("RankingButton").GetComponent<UIButton>().isEnabled = false;
		ResultItemView.transform.FindChild("Score/Point").GetComponent<UILabel>().text = "0";
		ResultItemView.transform.FindChild("BestScore/Point").GetComponent<UILabel>().text = "0";
		ResultItemView.transform.FindChild("BestRanking/Text").GetComponent<UILabel>().text = "0";
	}
	
	/// <summary>
	/// Sets up a grade-6-only draw of num cards: it resets the shared draw state, waits for the
	/// card table, builds the pool and starts RepeatGambleCompress.
	/// </summary>
	IEnumerator gambleCompress (int num, int grade)  {
		ResultItemView.transform.FindChild("BackButton").GetComponent<UIButton>().isEnabled = false;
		CalcValue = 0;
		repeatcount = num;
		repeatcount_Max = num;
		
		
		// Draws cannot start until the card table has loaded.
		while (!ct.IsLoaded()) {
			yield return null;
		}
		LowStep = 0;
		// create filter
		rowList.Clear();
		resultList.Clear();
		resultListValue.Clear();
		rowList = new List<RowCard>();
		resultList = new List<RowCard>();
		resultListValue = new List<RowCard>();
		List<RowCard> data = new List<RowCard>();
		
		
		// Takes pick groups 1 up to pickgrade; the loop stops at 19.
		for (int i = 1;i < 20;i ++) {
			if (uidata.pickgrade >= i) {
				data.AddRange(ct.FindAll_pick_grade(i.ToString()));				
			}
		}
		
		// Compress grade N adds pick groups 6 to 5 + N; each group is added only when its first
		// card is not already in the pool, so groups already taken through pickgrade are not added
		// twice.
		if (grade >= 1 && data.Find(x => (int)x.id == (int)ct.FindAll_pick_grade("6")[0].id) == null) {
			data.AddRange(ct.FindAll_pick_grade("6"));
		} 
		if (grade >= 2 && data.Find(x => (int)x.id == (int)ct.FindAll_pick_grade("7")[0].id) == null) {
			data.AddRange(ct.FindAll_pick_grade("7"));
		} 
		if (grade >= 3 && data.Find(x => (int)x.id == (int)ct.FindAll_pick_grade("8")[0].id) == null) {
			data.AddRange(ct.FindAll_pick_grade("8"));
		} 
		if (grade >= 4 && data.Find(x => (int)x.id == (int)ct.FindAll_pick_grade("9")[0].id) == null) {
			data.AddRange(ct.FindAll_pick_grade("9"));
		} 
		if (grade >= 5 && data.Find(x => (int)x.id == (int)ct.FindAll_pick_grade("10")[0].id) == null) {
			data.AddRange(ct.FindAll_pick_grade("10"));
		}
		// Each pool card's count is set to 1, because the first draw of a card puts that object
		// itself into resultListValue as its tally and later draws raise it.
		for (int i = 0;i < data.Count;i++) {
			data[i].count = 1;
			rowList.Add (data[i]);				
		}
		
		// Only the grade-6 band is built, because compress draws use no other.
		result_6 = FindAll_grade(6);

		numCount = num;
		// Number of ten-card pages for StepView.
		StepMax = num / 10;
		Step = 0;
		level = 0;
		cardcount = -1;
		ResultItemView.GetComponent<ResultFinal>().StartGamble(num);
		StartCoroutine(RepeatGambleCompress());
	}
	
	/// <summary>
	/// Sets up a normal draw of num cards: it resets the shared draw state, builds the six grade
	/// bands and the relic bonuses, takes the tickets and starts RepeatGamble.
	/// </summary>
	IEnumerator gambleloop (int num)  {
		ResultItemView.transform.FindChild("BackButton").GetComponent<UIButton>().isEnabled = false;
		CalcValue = 0;
		repeatcount = num;
		repeatcount_Max = num;
		
		
		while (!ct.IsLoaded()) {
			yield return null;
		}
		LowStep = 0;
		rowList.Clear();
		resultList.Clear();
		resultListValue.Clear();
		// create filter
		rowList = new List<RowCard>();
		resultList = new List<RowCard>();
		resultListValue = new List<RowCard>();
		List<RowCard> data = new List<RowCard>();
		
		
		// Takes pick groups 1 up to pickgrade; the loop stops at 19.
		for (int i = 1;i < 20;i ++) {
			if (uidata.pickgrade >= i) {
				data.AddRange(ct.FindAll_pick_grade(i.ToString()));				
			}
		}		
		// Count is set to 1 so that a card's tally starts at one when it is first drawn.
		for (int i = 0;i < data.Count;i++) {
			data[i].count = 1;
			rowList.Add (data[i]);				
		}
		
		
		// Splits the pool into id bands: result_g holds ids g*1000+1 to g*1000+999.
		result_1 = FindAll_grade(1);
		result_2 = FindAll_grade(2);
		result_3 = FindAll_grade(3);
		result_4 = FindAll_grade(4);
		result_5 = FindAll_grade(5);
		result_6 = FindAll_grade(6);
		
		numCount = num;
		StepMax = num / 10;
		Step = 0;
		level = 0;
		cardcount = -1;
		
		// The cast applies before the multiply, so a relic bonus of 2.5 becomes 2 and then 20,
		// widening grade 6 from 10 to 30 keys out of 1000 (3%).
		gamble2 = (int)(float)relic_point.gacha_chance_up.grade2 * 10;
		gamble3 = (int)(float)relic_point.gacha_chance_up.grade3 * 10;
		gamble4 = (int)(float)relic_point.gacha_chance_up.grade4 * 10;
		gamble5 = (int)(float)relic_point.gacha_chance_up.grade5 * 10;
		gamble6 = (int)(float)relic_point.gacha_chance_up.grade6 * 10;
		
		// The tickets are taken here, when the draw is set up.
		uidata.Ticket -= num;
		
		ResultItemView.GetComponent<ResultFinal>().StartGamble(num);
		StartCoroutine(RepeatGamble());
	}
	
	/// <summary>
	/// Draws still left for the bulk finish; 0 while per-frame drawing goes on.
	/// </summary>
	private int CalcValue;
	
	/// <summary>
	/// Merges resultListValue into mycard one entry per call and then saves. StartCoroutine runs
	/// each nested call up to its own yield, so the whole merge happens in one frame.
	/// </summary>
	IEnumerator GenSave() {
		cardcount++;
		if (cardcount < resultListValue.Count) {
			EntityData();
			StartCoroutine(GenSave());
		}
		else {
			Debug.Log ("finish");
			SaveCard();
		}
		yield return null;
	}
	
	/// <summary>
	/// Index into resultListValue; starts at -1 so the first increment in GenSave gives 0.
	/// </summary>
	private int cardcount = -1;
	RowCard FindID = new RowCard();

	/// <summary>
	/// Merges one tally into the collection: a card id not yet owned is added as the same object,
	/// and an owned id has the drawn count added to it.
	/// </summary>
	void EntityData() {
		FindID = resultListValue[cardcount];
		
		if (FindID != null) {
			var result = mycard.Find(x => x.id == FindID.id);
			if(result == null)
			{
				mycard.Add(FindID);
			}
			else
			{
				result.count = result.count + FindID.count;
			}
		}
	}
	private static int findgrade = 0;
	/// <summary>
	/// Row count of the card table, recorded in Start.
	/// </summary>
	private static int TableCount = 0;
	static bool FindComputer(RowCard rc)  {
		if ((int)rc.id == findgrade)  {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shared by every instance: rowList is the draw pool, resultList holds each card drawn per
	/// frame in order, and resultListValue holds one entry per distinct card with its count.
	/// </summary>
	private static List<RowCard> rowList = new List<RowCard>();	
 	public static List<RowCard> resultList = new List<RowCard>();
	private static List<RowCard> resultListValue = new List<RowCard>();
	
	/// <summary>
	/// Grade bands of the current pool, rebuilt at the start of each draw.
	/// </summary>
	List<RowCard> result_1 = new List<RowCard>();
	List<RowCard> result_2 = new List<RowCard>();
	List<RowCard> result_3 = new List<RowCard>();
	List<RowCard> result_4 = new List<RowCard>();
	List<RowCard> result_5 = new List<RowCard>();
	List<RowCard> result_6 = new List<RowCard>();

	public int[] Grade_Count = new int[7];
	
	/// <summary>
	/// True once StepView has handed out every page of resultList.
	/// </summary>
	public bool Islast() {
		if (Step * 10 < resultList.Count) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns the next page of up to ten drawn cards and moves Step on, or null when none remain.
	/// With 25 cards and Step 2, count is 5 and cards 20 to 24 come back.
	/// </summary>
	public List<RowCard> StepView() {
		List<RowCard> StepList = new List<RowCard>();
		
		if (Step * 10 < resultList.Count) {
			int count = 10;
			if (resultList.Count - Step * 10 < 10) {
				count = resultList.Count - Step * 10;
			}
			for (int i = Step * 10;i < (Step * 10) + count;i++) {
				StepList.Add(resultList[i]); 
			}
			Step++;
			return StepList;
		}
		return null;
	}
	
	/// <summary>
	/// Drops every full ten-card page that has no card with an id above 4000 (grade 4 or higher);
	/// LowStep counts the pages dropped and Step goes back to 0.
	/// </summary>
	public void lowgraderesult() {
		if (LowStep != 0) {
			return ;
		}
		
		LowStep = 0;
		
		List<RowCard> mod = new List<RowCard>();
		RowCard RC = new RowCard();
		RC.theme = "1";
		
		bool hasHighGrade = false;
		// Only full pages are checked; a last page of fewer than ten cards stays.
		for (int i = 0;i < resultList.Count/10;i++) {			
			hasHighGrade = false;
			
			for (int j = i*10;j < (i*10) + 10;j++) {
				if ((int)resultList[j].id > 4000) {
					hasHighGrade = true;
					break;
				}
			}
			
			// The page is overwritten with a shared placeholder whose theme is "1", and then every
			// entry with that theme is removed in one pass.
			if (hasHighGrade == false) { 
				LowStep++;
				Step = 0;
				
				for (int j = i*10;j < (i*10) + 10;j++) {
					resultList[j] = RC;
				}
			}
		}
		resultList.RemoveAll(Removeall);	
	}
	static bool Removeall(RowCard s) { 
		return s.theme == "1" ;
	} 
	/// <summary>
	/// Total cards in the current draw.
	/// </summary>
	public int GetNumCount() {
		return numCount;
	}
	/// <summary>
	/// Page count computed as num / 10.
	/// </summary>
	public int GetMaxCount() {
		return StepMax;
	}
	
	/// <summary>
	/// Pages shown so far.
	/// </summary>
	public int GetCount() {
		return Step;
	}
	/// <summary>
	/// Pages removed by lowgraderesult.
	/// </summary>
	public int GetLowCount() {
		return LowStep;
	}
	
	// level data
	private int level;
	
	/// <summary>
	/// Waits until the relic table has rows, because LoadRelic looks up each saved relic in it.
	/// </summary>
	IEnumerator LoadRelicInfo () {
		while (GetComponent<relicmgr>().GetRowList().Count == 0) {
			yield return null;
		}
		LoadRelic ();		
	}

	/// <summary>
	/// Rebuilds myrelic from the saved JSON and takes grade, score, effect, target, value, type and
	/// file from the relic table, keeping only the index, count and enchant from the save.
	/// </summary>
	public void LoadRelic ()
	{
		myrelic.Clear();
		List<RowRelic_Copy> temp = new List<RowRelic_Copy>();
		if (ES2.Exists("myrelic.txt?tag=myrelic")) {
			var tempString = ES2.Load<string>("myrelic.txt?tag=myrelic");
			// An ES2 file that exists but is empty falls back to the ObscuredPrefs copy.
			if (tempString.Length == 0) {
				tempString = ObscuredPrefs.GetString("myrelic.txt?tag=myrelic");
			}
			temp = JsonConvert.DeserializeObject<List<RowRelic_Copy>>(tempString);
			for (int i =0;i< temp.Count;i++) {
				RowRelic data = new RowRelic();
				// Finds the table entry with the saved relic_index.
				RowRelic tttemp = GetComponent<relicmgr>().GetRowList().Find(x => x.relic_index == temp[i].relic_index);
				data.relic_index = temp[i].relic_index;
				data.relic_grade = tttemp.relic_grade;
				data.relic_score = tttemp.relic_score;
				data.effect = tttemp.effect;
				data.target = tttemp.target;
				data.value = tttemp.value;
				data.type = tttemp.type;
				data.file = tttemp.file;
				data.count = temp[i].count;
				data.enchant = temp[i].enchant;
				myrelic.Add(data);
			}
			relic_point.InitRelicValue(myrelic);
		}
		else {
			// With no ES2 file, the ObscuredPrefs copy is written back to ES2 and loaded again;
			// with neither, an empty list is saved and myrelic stays empty.
			var loadString = ObscuredPrefs.GetString("myrelic.txt?tag=myrelic");
			if (loadString.Length > 0) {
				ES2.Save(loadString, "myrelic.txt?tag=myrelic");
				LoadRelic();
			}
			else {
				loadString = JsonConvert.SerializeObject(temp);
				ES2.Save(loadString, "myrelic.txt?tag=myrelic");
			}
		}
	}	
	/// <summary>
	/// Writes every field of each owned relic to both stores and recomputes the relic bonuses.
	/// </summary>
	public void SaveRelic ()
	{
		List<RowRelic_Copy> temp = new List<RowRelic_Copy>();
		for (int i = 0; i < myrelic.Count; i++) {
			RowRelic_Copy data = new RowRelic_Copy();
			data.relic_index = myrelic [i].relic_index;
			data.relic_grade = myrelic [i].relic_grade;
			data.relic_score = myrelic [i].relic_score;
			data.effect = myrelic [i].effect;
			data.target = myrelic [i].target;
			data.value = myrelic [i].value;
			data.type = myrelic [i].type;
			data.file = myrelic [i].file;
			data.count = myrelic [i].count;
			data.enchant = myrelic [i].enchant;
			temp.Add (data);			
		}
		
		var saveString = JsonConvert.SerializeObject(temp);
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myrelic.txt?tag=myrelic");
		}
		// The ObscuredPrefs copy is what the loaders restore from when the ES2 file is missing or
		// empty.
		ObscuredPrefs.SetString("myrelic.txt?tag=myrelic", saveString);
		relic_point.InitRelicValue(myrelic);
	}


	/// <summary>
	/// Rebuilds mycard from the saved JSON, creating a new RowCard for each entry with every field
	/// copied.
	/// </summary>
	public void LoadCard ()
	{
		mycard.Clear();
		if (ES2.Exists("myCard.txt?tag=myCard")) {
			var tempString = ES2.Load<string>("myCard.txt?tag=myCard");
			if (tempString.Length == 0) {
				tempString = ObscuredPrefs.GetString("myCard.txt?tag=myCard");
			}
			
			List<RowCard_Copy> temp = new List<RowCard_Copy>();
			temp = JsonConvert.DeserializeObject<List<RowCard_Copy>>(tempString);
			for (int i =0;i< temp.Count;i++) {
				RowCard data = new RowCard();
				data.id = temp[i].id;
				data.name = temp[i].name;
				data.gr = temp[i].gr;
				data.ui = temp[i].ui;
				data.theme = temp[i].theme;
				data.gen = temp[i].gen;
				data.pg = temp[i].pg;
				data.att = temp[i].att;
				data.file = temp[i].file;
				data.EN = temp[i].EN;
				data.atk = temp[i].atk;
				data.con = temp[i].con;
				data.lv = temp[i].lv;
				data.Mlv = temp[i].Mlv;
				data.GG = temp[i].GG;
				data.Mt = temp[i].Mt;
				data.re = temp[i].re;
				data.Start = temp[i].Start;
				data.End = temp[i].End;
				data.count = temp[i].count;
				mycard.Add(data);
			}
		}
		else {
			// With no ES2 file, the ObscuredPrefs copy is written back and loaded; with neither,
			// the collection stays empty and nothing is written.
			var loadString = ObscuredPrefs.GetString("myCard.txt?tag=myCard");
			if (loadString.Length > 0) {
				ES2.Save(loadString, "myCard.txt?tag=myCard");
				LoadCard();
			}
		}
	}
	
	
	/// <summary>
	/// Writes every owned card to both stores, then reloads.
	/// </summary>
	public void SaveCard ()
	{
		List<RowCard_Copy> temp = new List<RowCard_Copy>();
		for (int i = 0; i < mycard.Count; i++) {
			RowCard_Copy data = new RowCard_Copy();
			data.id = mycard [i].id;
			data.name = mycard [i].name;
			data.gr = mycard [i].gr;
			data.ui = mycard [i].ui;
			data.theme = mycard [i].theme;
			data.gen = mycard [i].gen;
			data.pg = mycard [i].pg;
			data.att = mycard [i].att;
			data.file = mycard [i].file;
			data.EN = mycard [i].EN;
			data.atk = mycard [i].atk;
			data.con = mycard [i].con;
			data.lv = mycard [i].lv;
			data.Mlv = mycard [i].Mlv;
			data.GG = mycard [i].GG;
			data.Mt = mycard [i].Mt;
			data.re = mycard [i].re;
			data.Start = mycard [i].Start;
			data.End = mycard [i].End;
			data.count = mycard [i].count;
			temp.Add (data);			
		}
		
		var saveString = JsonConvert.SerializeObject(temp);
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myCard.txt?tag=myCard");
		}
		ObscuredPrefs.SetString("myCard.txt?tag=myCard", saveString);
		// The reload puts new RowCard objects in place of every entry, so cards added by
		// EntityData no longer share objects with the card table rows whose count the next draw
		// sets to 1.
		LoadCard();
	}	
	/// <summary>
	/// Replaces the static collection with the given list and saves it.
	/// </summary>
	public void SaveCard (List<RowCard> rcd)
	{
		mycard = rcd;
		SaveCard ();
	}	
	/// <summary>
	/// Loads the profile counters into uidata; on a first run it creates defaults, saves them and
	/// loads them back.
	/// </summary>
	public void LoadUserInfo() {
		//### user info ##//
		Userinfo_Copy temp = new Userinfo_Copy();
		if (ES2.Exists("myUserInfo.txt?tag=myUserInfo")) {
			var tempString = ES2.Load<string>("myUserInfo.txt?tag=myUserInfo");
			if (tempString.Length == 0) {
				tempString = ObscuredPrefs.GetString("myUserInfo.txt?tag=myUserInfo");
			}
			
			temp = JsonConvert.DeserializeObject<Userinfo_Copy>(tempString);
			uidata.Awaken = temp.Awaken;
			uidata.Gem = temp.Gem;
			uidata.Gold = temp.Gold;
			uidata.MaxTicket = temp.MaxTicket;
			uidata.pickgrade = temp.pickgrade;
			uidata.Reborn = temp.Reborn;
			uidata.Ticket = temp.Ticket;
		}
		else {
			// Defaults for a new profile: pick grade 1, 20 tickets, a ticket cap of 1000000, and
			// everything else 0.
			temp.pickgrade = 1;
			temp.MaxTicket = 1000000;
			temp.Ticket = 20;
			temp.Gem = 0;
			temp.Gold = 0;
			temp.Awaken = 0;
			temp.Reborn = 0;
			
			
			uidata.Awaken = 0;
			uidata.Gem = 0;
			uidata.Gold = 0;
			uidata.MaxTicket = 1000000;
			uidata.pickgrade = 1;
			uidata.Reborn = 0;
			uidata.Ticket = 20;
			
			// An ObscuredPrefs copy takes priority over the defaults when one exists.
			var loadString = ObscuredPrefs.GetString("myUserInfo.txt?tag=myUserInfo");
			if (loadString.Length == 0) {
				loadString = JsonConvert.SerializeObject(temp);
			}
			if (loadString.Length > 0) {
				ES2.Save(loadString, "myUserInfo.txt?tag=myUserInfo");
			}
			// Loads again from the ES2 file just written, so uidata ends up holding what was
			// saved.
			LoadUserInfo();
			GetComponent<UIManager>().RefreshUI();
		}
	}
	
	/// <summary>
	/// Writes the profile counters to both stores and refreshes the UI; the reward, ticket and draw
	/// paths call it after changing uidata.
	/// </summary>
	public void SaveUserInfo()
	{
        // error : gold, gem
        if((int)uidata.Gem < 0) {
			uidata.Gem = 0;
		}
		if((float)uidata.Gold < 0) {
			uidata.Gold = 0;
		}

		// Gold is stored as a long and the other counters as ints.
		Userinfo_Copy temp = new Userinfo_Copy();
			
		temp.Awaken = (int)uidata.Awaken;
		temp.Gem = (int)uidata.Gem;
		temp.Gold = (long)uidata.Gold;
		temp.MaxTicket = (int)uidata.MaxTicket;
		temp.pickgrade = (int)uidata.pickgrade;
		temp.Reborn = (int)uidata.Reborn;
		temp.Ticket = (int)uidata.Ticket;
		var saveString = JsonConvert.SerializeObject(temp);		
		
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myUserInfo.txt?tag=myUserInfo");
		}
		ObscuredPrefs.SetString("myUserInfo.txt?tag=myUserInfo", saveString);
		GetComponent<UIManager>().RefreshUI();
	}
	
	// 골드 정보 //
	public void LoadGoldInfo() {
		// Loads the two gold totals; with no ES2 file it restores from ObscuredPrefs or saves
		// zeros.
		Goldinfo_Copy temp = new Goldinfo_Copy();
		if (ES2.Exists("myGoldInfo.txt?tag=myGoldInfo")) {
			var tempString = ES2.Load<string>("myGoldInfo.txt?tag=myGoldInfo");
			temp = JsonConvert.DeserializeObject<Goldinfo_Copy>(tempString);
			gddata.Acquisition_Cumulative_Gold = temp.Acquisition_Cumulative_Gold;
			gddata.Total_Cumulative_Gold = temp.Total_Cumulative_Gold;
		}
		else {
			temp.Acquisition_Cumulative_Gold = 0;
			temp.Total_Cumulative_Gold = 0;
			var loadString = ObscuredPrefs.GetString("myGoldInfo.txt?tag=myGoldInfo");
			if (loadString.Length > 0) {
				ES2.Save(loadString, "myGoldInfo.txt?tag=myGoldInfo");
				LoadGoldInfo();
			}
			else {
				loadString = JsonConvert.SerializeObject(temp);
				ES2.Save(loadString, "myGoldInfo.txt?tag=myGoldInfo");
			}			
		}
	}
	/// <summary>
	/// Writes both gold totals as longs to both stores.
	/// </summary>
	public void SaveGoldInfo() {
		Goldinfo_Copy temp = new Goldinfo_Copy();

		temp.Acquisition_Cumulative_Gold = (long)gddata.Acquisition_Cumulative_Gold;
		temp.Total_Cumulative_Gold = (long)gddata.Total_Cumulative_Gold;
		var saveString = JsonConvert.SerializeObject(temp);
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myGoldInfo.txt?tag=myGoldInfo");
		}
		ObscuredPrefs.SetString("myGoldInfo.txt?tag=myGoldInfo", saveString);
	}
	
	/// <summary>
	/// Rebuilds the encyclopedia list, keeping only each entry's id.
	/// </summary>
	public void LoadEncyclopedia() {
		List<EncyclopediaData_Copy> temp = new List<EncyclopediaData_Copy>();
		el.Clear();
		if (ES2.Exists("myEncyclopedia.txt?tag=myEncyclopedia")) {
			var tempString = ES2.Load<string>("myEncyclopedia.txt?tag=myEncyclopedia");
			temp = JsonConvert.DeserializeObject<List<EncyclopediaData_Copy>>(tempString);
			
			for (int i = 0; i < temp.Count; i++) {
				EncyclopediaData data = new EncyclopediaData();
				data.id = temp[i].id;
				el.Add(data);
			}
		}
		else {
			var loadString = ObscuredPrefs.GetString("myEncyclopedia.txt?tag=myEncyclopedia");
			if (loadString.Length > 0) {
				ES2.Save(loadString, "myEncyclopedia.txt?tag=myEncyclopedia");
				LoadEncyclopedia();
			}
			else {
				loadString = JsonConvert.SerializeObject(temp);
				ES2.Save(loadString, "myEncyclopedia.txt?tag=myEncyclopedia");
			}
		}
	}
	
	/// <summary>
	/// Writes each encyclopedia id to both stores.
	/// </summary>
	public void SaveEncyclopedia() {
		List<EncyclopediaData_Copy> temp = new List<EncyclopediaData_Copy>();
		for (int i = 0;i < el.Count;i++) {
			EncyclopediaData_Copy data = new EncyclopediaData_Copy();
			data.id = el[i].id;
			temp.Add(data);
		}
		
		var saveString = JsonConvert.SerializeObject(temp);
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myEncyclopedia.txt?tag=myEncyclopedia");
		}
		ObscuredPrefs.SetString("myEncyclopedia.txt?tag=myEncyclopedia", saveString);
	}

	// rank data //
	public void LoadUserRank() {
		// Loads the rank records from ES2 only; no ObscuredPrefs copy is read or written for them.
		if (ES2.Exists("myUserRank.txt?tag=myUserRank")) {
			var tempString = ES2.Load<string>("myUserRank.txt?tag=myUserRank");
			urdata = JsonConvert.DeserializeObject<UserRank>(tempString);
		}
		else {
			// A new install gets a random GUID as its rank id and six entries with score and
			// ranking -1, one per draw size from 10 to 1000000 in that order.
			urdata.id = System.Guid.NewGuid().ToString();
			for (int i = 0;i < 6;i++) {
				UserRankData entrydata = new UserRankData ();
				entrydata.ranking = -1;
				entrydata.score = -1;
				urdata.gdata.Add(entrydata);
			}			
			var saveString = JsonConvert.SerializeObject(urdata);
			ES2.Save(saveString, "myUserRank.txt?tag=myUserRank");
		}
	}
	
	/// <summary>
	/// Writes urdata, including the id and all six entries, to ES2.
	/// </summary>
	public void SaveUserRank () {
		var saveString = JsonConvert.SerializeObject(urdata);
		if (saveString.Length > 0) {
			ES2.Save(saveString, "myUserRank.txt?tag=myUserRank");
		}
	}

	/// <summary>
	/// Both leaderboard calls look up the object named UnityAdsHelper at call time and pass the
	/// request to its GameAchievement.
	/// </summary>
	public void LeaderBoardUI() {
		GameObject.Find ("UnityAdsHelper").GetComponent<GameAchievement>().showLeaderBoardsUI ();
	}
	
	public void LeaderBoard() {
		GameObject.Find ("UnityAdsHelper").GetComponent<GameAchievement>().showLeaderBoard ();
	}
}
