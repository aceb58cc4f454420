/*
 * Runs a table of timed battle rows and pays gold as they finish. Start waits for battledata to
 * load its row list, restores the player's per-row progress (dub) from an ES2 file or an
 * ObscuredPrefs copy, appends rows the save lacks, then creates or updates one BattleItem_NN child
 * under Tabledata for each unlocked row. FixedUpdate advances each row's BattleInfo timer every
 * physics step, credits gold to gamemgr's Userinfo and Goldinfo when a cycle completes, and saves.
 * On the first Start, SleepGoldLogin computes offline gold for state-2 rows from their
 * LastUpdateTime, and GetGoldStack later credits it. Rows are matched between table items and
 * dub.bd through their index field, and SaveBattle writes dub as JSON to both stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class BattleMgr : MonoBehaviour {

	/// <summary>
	/// Source of the static row table, looked up on the GameRoot-tagged object at the start of
	/// Start.
	/// </summary>
	battledata bt;
	/// <summary>
	/// Replaced by bt.GetRowList() in Start, so the initial capacity of 128 only matters before
	/// that.
	/// </summary>
	List<RowBattle> rowbattledata = new System.Collections.Generic.List<RowBattle>(128);
	/// <summary>
	/// The player's saved progress: bd holds one BattleData per row, and BattleStep and
	/// BattleAutoStep gate which rows get an item and an auto panel. SaveBattle serializes the
	/// whole object.
	/// </summary>
	public Battleuserdata dub = new Battleuserdata();

	public GameObject Tabledata;
	public GameObject AutogoldView;
	public GameObject StackgoldView;
	public GameObject BattleView;

	private int ThisBattleCount = 3;

	/// <summary>
	/// Per-minute gold from all state-2 and state-3 rows, rebuilt from zero on every FixedUpdate.
	/// </summary>
	private int autogold = 0;
	private int autogoldMax;
	/// <summary>
	/// Offline gold summed by SleepGoldLogin and added to the player by GetGoldStack.
	/// </summary>
	private int totalStackGold;

	/// <summary>
	/// Keeps SleepGold to the first completed Start, even when ReflashBattle reruns it.
	/// </summary>
	private int startcount = 0;

	GameObject root;

	public AudioClip clicksound;

	/// <summary>
	/// Scratch references reset for each row inside FixedUpdate.
	/// </summary>
	BattleInfo bi;
	BattleData rbdata;

	/// <summary>
	/// Scratch hour, minute and second values written by TimeView.
	/// </summary>
	private int h;
	private int m;
	private int se;

	public void LoadBattle(){
	}

	/// <summary>
	/// The same JSON goes to the ES2 file and to ObscuredPrefs under one key. Start reads the file
	/// first and falls back to the prefs copy, so both must be written together.
	/// </summary>
	public void SaveBattle(){
		string tDoc = JsonConvert.SerializeObject(dub);
		ES2.Save(tDoc, "myBattle.txt?tag=myBattle");
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("myBattle.txt?tag=myBattle", tDoc);
	}

	/// <summary>
	/// Reruns the whole Start coroutine, reloading dub from storage. Items that already exist are
	/// found by name and updated rather than created again.
	/// </summary>
	public void ReflashBattle(){
		StartCoroutine(Start());
	}

	/// <summary>
	/// Polls once per frame until battledata reports it is loaded, since everything below reads its
	/// row list.
	/// </summary>
	IEnumerator Start () {
		bt = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<battledata>();
		while(!bt.IsLoaded()) {
			yield return null;
		}

		// In the fresh-save branch dub is not replaced, so this clear stops a rerun from appending
		// 30 more rows onto the old ones.
		dub.bd.Clear ();

		rowbattledata = bt.GetRowList();

		// There are three paths: the ES2 file exists; the file is missing but the prefs copy
		// exists; or neither exists and a new save is built.
		if(ES2.Exists("myBattle.txt?tag=myBattle")) {
			string tDoc = ES2.Load<string>("myBattle.txt?tag=myBattle");
			// An empty file falls back to the prefs copy before deserializing.
			if(tDoc.Length == 0){
				tDoc = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("myBattle.txt?tag=myBattle");
			}
			dub = JsonConvert.DeserializeObject<Battleuserdata>(tDoc);

			// Rows missing from the save are appended starting at its count, which assumes the
			// saved rows are a prefix of the table in the same order. For example, 25 saved rows
			// and a 30-row table add rows 25 to 29 with zero time, count and state. Saved rows
			// keep their stored gold and time.
			for(int a=dub.bd.Count ; a<rowbattledata.Count ; a++){
				BattleData temp = new BattleData();

				temp.AutoCount = rowbattledata[a].auto;
				temp.RepeatCount = rowbattledata[a].repeat;
				temp.basegold = rowbattledata[a].gold;
				temp.Gold = rowbattledata[a].gold;

				temp.Limittime = rowbattledata[a].time;

				temp.index = rowbattledata[a].index;

				temp.time = 0f;
				temp.Count = 0;
				temp.State = 0;

				temp.grade = rowbattledata[a].battle_grade;
				temp.name = rowbattledata[a].name;
				temp.StatkGold = System.Convert.ToInt32(rowbattledata[a].stacked_gold);
				temp.autogold = rowbattledata[a].autogold;
				temp.autogem = rowbattledata[a].autogem;


				dub.bd.Add(temp);
			}
		}else{
			// The prefs copy is written into a new ES2 file and read back, so the two stores agree
			// from here on.
			string tDoc = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("myBattle.txt?tag=myBattle");
			if(tDoc.Length>0) {
				ES2.Save(tDoc, "myBattle.txt?tag=myBattle");
				tDoc = ES2.Load<string>("myBattle.txt?tag=myBattle");
				dub = JsonConvert.DeserializeObject<Battleuserdata>(tDoc);

				for(int a=dub.bd.Count ; a<rowbattledata.Count ; a++){
					BattleData temp = new BattleData();

					temp.AutoCount = rowbattledata[a].auto;
					temp.RepeatCount = rowbattledata[a].repeat;
					temp.basegold = rowbattledata[a].gold;
					temp.Gold = rowbattledata[a].gold;

					temp.Limittime = rowbattledata[a].time;

					temp.index = rowbattledata[a].index;

					temp.time = 0f;
					temp.Count = 0;
					temp.State = 0;

					temp.grade = rowbattledata[a].battle_grade;
					temp.name = rowbattledata[a].name;
					temp.StatkGold = System.Convert.ToInt32(rowbattledata[a].stacked_gold);
					temp.autogold = rowbattledata[a].autogold;
					temp.autogem = rowbattledata[a].autogem;

					dub.bd.Add(temp);
				}
			}else{
				// A new save takes exactly the first 30 table rows, so the table needs at least 30
				// rows. It is written only to the ES2 file; the prefs copy follows at the next
				// SaveBattle.
				for(int a=0 ; a<30 ; a++){
					BattleData temp = new BattleData();

					temp.AutoCount = rowbattledata[a].auto;
					temp.RepeatCount = rowbattledata[a].repeat;
					temp.basegold = rowbattledata[a].gold;
					temp.Gold = rowbattledata[a].gold;

					temp.Limittime = rowbattledata[a].time;

					temp.index = rowbattledata[a].index;

					temp.time = 0f;
					temp.Count = 0;
					temp.State = 0;

					temp.grade = rowbattledata[a].battle_grade;
					temp.name = rowbattledata[a].name;
					temp.StatkGold = System.Convert.ToInt32(rowbattledata[a].stacked_gold);
					temp.autogold = rowbattledata[a].autogold;
					temp.autogem = rowbattledata[a].autogem;



					dub.bd.Add(temp);
				} 

				tDoc = JsonConvert.SerializeObject(dub);
				ES2.Save(tDoc, "myBattle.txt?tag=myBattle");
			}
		}

		// FixedUpdate, SleepGoldLogin and GetGoldStack use root, so they depend on Start having
		// reached this point.
		root = GameObject.Find("GameRoot");
		int battleUnitCount = root.GetComponent<gamemgr>().FindAll_Battle().Count;


		// Only rows at a position below BattleStep get an item; for example, BattleStep 3 shows
		// positions 0, 1 and 2.
		for(int a=0 ; a<rowbattledata.Count ; a++){
			if(a < dub.BattleStep){
				// The name is built from the row's index padded to two digits (index 7 gives
				// BattleItem_07). That is how a rerun finds an item it made earlier.
				Transform battleobj = Tabledata.transform.FindChild("BattleItem_"+string.Format("{0:00}",rowbattledata[a].index));
				if(battleobj != null){
					battleobj.transform.FindChild("Title").GetComponent<UILabel>().text = rowbattledata[a].name;

					// The auto panel is shown for positions up to BattleAutoStep inclusive while
					// State is below 2, and hidden at State 2. Other states leave it as it is.
					if(dub.BattleAutoStep >= a){
						if(dub.bd.Find(x => x.index == rowbattledata[a].index).State < 2 ){
							battleobj.transform.FindChild("Sprite").gameObject.SetActive(true);
							battleobj.transform.FindChild("Sprite/Count").GetComponent<UILabel>().text = dub.bd.Find(x => x.index == rowbattledata[a].index).Count + "/" + dub.bd.Find(x => x.index == rowbattledata[a].index).RepeatCount;
							battleobj.transform.FindChild("Sprite/Gold/Label").GetComponent<UILabel>().text = string.Format("{0:n0}",dub.bd.Find(x => x.index == rowbattledata[a].index).autogold) + "G";
							battleobj.transform.FindChild("Sprite/Gem/Label").GetComponent<UILabel>().text = "x " + string.Format("{0:n0}",dub.bd.Find(x => x.index == rowbattledata[a].index).autogem);
						}
						if(dub.bd.Find(x => x.index == rowbattledata[a].index).State == 2 ){
							battleobj.transform.FindChild("Sprite").gameObject.SetActive(false);
						}
					}
				}else{
					// A new item comes from the BattleItem_ prefab in Resources. Its y position is
					// the row's position until UITable.Reposition lays the table out.
					GameObject obj = Instantiate(Resources.Load("BattleItem_")) as GameObject;
					obj.transform.parent = Tabledata.transform;
					obj.name = "BattleItem_"+string.Format("{0:00}",rowbattledata[a].index);
					obj.transform.position = new Vector3(0,a,0);
					obj.transform.localScale = new Vector3(1,1,1);

					obj.transform.FindChild("Title").GetComponent<UILabel>().text = rowbattledata[a].name;

					// Title colour is set by grade 1 to 6; any other grade keeps the prefab's
					// colour.
					if(rowbattledata[a].battle_grade == 1){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(0.6f,0.6f,0.6f);
					}
					if(rowbattledata[a].battle_grade == 2){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(0.5f,0.9f,0.3f);
					}
					if(rowbattledata[a].battle_grade == 3){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(0.2f,0.5f,0.9f);
					}
					if(rowbattledata[a].battle_grade == 4){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(0.8f,0.3f,0.9f);
					}
					if(rowbattledata[a].battle_grade == 5){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(1.0f,0.5f,0.1f);
					}
					if(rowbattledata[a].battle_grade == 6){
						obj.transform.FindChild("Title").GetComponent<UILabel>().color = new Color(1.0f,0.1f,0.1f);
					}
//battle01
					obj.transform.FindChild("Progress Bar/Background").GetComponent<UISprite>().spriteName = "battle"+string.Format("{0:00}",a+1);
					// Both bar sprites are named by position in the table, not by row index.
					obj.transform.FindChild("Progress Bar/Foreground").GetComponent<UISprite>().spriteName = "battle"+string.Format("{0:00}",a+1);

					if(dub.BattleAutoStep >= a){
						if(dub.bd.Find(x => x.index == rowbattledata[a].index).State < 2 ){
							obj.transform.FindChild("Sprite").gameObject.SetActive(true);
							obj.transform.FindChild("Sprite/Count").GetComponent<UILabel>().text = dub.bd.Find(x => x.index == rowbattledata[a].index).Count + "/" + dub.bd.Find(x => x.index == rowbattledata[a].index).RepeatCount;
							obj.transform.FindChild("Sprite/Gold/Label").GetComponent<UILabel>().text = string.Format("{0:n0}",dub.bd.Find(x => x.index == rowbattledata[a].index).autogold) + "G";
							obj.transform.FindChild("Sprite/Gem/Label").GetComponent<UILabel>().text = "x " + string.Format("{0:n0}",dub.bd.Find(x => x.index == rowbattledata[a].index).autogem);
						}
						if(dub.bd.Find(x => x.index == rowbattledata[a].index).State == 2 ){
							obj.transform.FindChild("Sprite").gameObject.SetActive(false);
						}
					}

					// The gold label shows the table gold plus the relic percentage for the row's
					// grade. For example, gold 100 with a grade-2 bonus of 25 gives 100 +
					// (int)(100 * 0.25) = 125. A grade outside 1 to 6 shows 0.
					int tempgold = 0;
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 1){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade1 / 100.0f));
					}
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 2){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade2 / 100.0f));
					}
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 3){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade3 / 100.0f));
					}
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 4){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade4 / 100.0f));
					}
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 5){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade5 / 100.0f));
					}
					if(dub.bd.Find(x => x.index == rowbattledata[a].index).grade == 6){
						tempgold = rowbattledata[a].gold + (int)(rowbattledata[a].gold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade6 / 100.0f));
					}
					obj.transform.FindChild("Gold").GetComponent<UILabel>().text = string.Format("{0:n0}",tempgold);
					obj.GetComponent<BattleInfo>().SetLimitTime(rowbattledata[a].time);
					// State, time and index are read from dub.bd by position, while gold and gem
					// are read by index lookup. The saved list's order must therefore match the
					// row table.
					obj.GetComponent<BattleInfo>().SetState(dub.bd[a].State);
					obj.GetComponent<BattleInfo>().ThisTime = dub.bd[a].time;

					obj.GetComponent<BattleInfo>().index = dub.bd[a].index;
					obj.GetComponent<BattleInfo>().gold = dub.bd.Find(x => x.index == rowbattledata[a].index).autogold;
					obj.GetComponent<BattleInfo>().gem = dub.bd.Find(x => x.index == rowbattledata[a].index).autogem;
				}
			}
		}
		// After two frames, Reposition lays out every item, including ones created above.
		yield return null;

		yield return null;
		Tabledata.GetComponent<UITable>().Reposition();
		if(startcount==0){
			SleepGold();
			startcount = 1;
		}
	}

	public void SleepGold(){
		StartCoroutine(SleepGoldLogin());
	}

	/// <summary>
	/// Offline gold needs the login time from MasterUnit, so this polls each frame until it is
	/// nonzero.
	/// </summary>
	IEnumerator SleepGoldLogin(){
		while(GetComponent<MasterUnit>().GetLoginTime()==0) {
			yield return null;
		}

		totalStackGold = 0;

		for(int a=0 ; a<Tabledata.transform.childCount ; a++){
			BattleInfo bi = Tabledata.transform.GetChild(a).GetComponent<BattleInfo>();
			if(bi != null){
				// Only auto-repeating rows (state 2) earn offline gold.
				if(bi.GameState == 2){
					// A LastUpdateTime of 0 means the row has never been stamped. The else branch
					// only stamps it and pays nothing.
					if(dub.bd.Find(x => x.index == bi.index).LastUpdateTime != 0){
						Debug.Log("Index : " + bi.index + " : " + dub.bd.Find(x => x.index == bi.index).LastUpdateTime);
						double delta = GetComponent<MasterUnit>().Getlogindelta() - dub.bd.Find(x => x.index == bi.index).LastUpdateTime;
						// The elapsed seconds become minutes, are raised to the power 0.7 and
						// truncated. For example, 3600 s gives 60 minutes, and 60^0.7 ≈ 17.6 gives
						// 17. That grows more slowly than the real time away.
						double deltaMin = (int)Mathf.Pow((float)delta/60.0f, 0.7f);
						// Converts the reduced minutes into completed cycles; with 17 minutes and
						// a 60-second limit, unit is 17 * 60 / 60 = 17. The cast below drops any
						// fractional cycle.
						double unit = deltaMin * 60/dub.bd.Find(x => x.index == bi.index).Limittime;
						int tempgold = 0;
						// Offline pay starts from basegold plus the grade's relic bonus, not from
						// the stored Gold used by FixedUpdate.
						if(dub.bd.Find(x => x.index == bi.index).grade == 1){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade1 / 100.0f));
						}
						if(dub.bd.Find(x => x.index == bi.index).grade == 2){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade2 / 100.0f));
						}
						if(dub.bd.Find(x => x.index == bi.index).grade == 3){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade3 / 100.0f));
						}
						if(dub.bd.Find(x => x.index == bi.index).grade == 4){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade4 / 100.0f));
						}
						if(dub.bd.Find(x => x.index == bi.index).grade == 5){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade5 / 100.0f));
						}
						if(dub.bd.Find(x => x.index == bi.index).grade == 6){
							tempgold = dub.bd.Find(x => x.index == bi.index).basegold + (int)(dub.bd.Find(x => x.index == bi.index).basegold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade6 / 100.0f));
						}

						totalStackGold += (int)unit * (tempgold);
						Debug.Log("SleepGold : " + bi.index + " : " + delta + " : " + unit + " : " + GetComponent<MasterUnit>().Getlogindelta());

						// The stamp is moved to now, so the next login counts only the time after
						// this one.
						dub.bd.Find(x => x.index == bi.index).LastUpdateTime = GetComponent<MasterUnit>().Getlogindelta();

						// A gap under ten seconds takes this row's gold back out of the running
						// total, so a quick return shows no offline reward for it.
						if(delta < 10){
							totalStackGold -= (int)unit * (tempgold);
						}
					}else{
						dub.bd.Find(x => x.index == bi.index).LastUpdateTime = GetComponent<MasterUnit>().Getlogindelta();
					}
				}
			}

		}
		// The panel appears only for a positive total; the ten-second rule can bring the total
		// back to zero.
		if(totalStackGold > 0){
			StackgoldView.SetActive(true);
			StackgoldView.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0:n0}",totalStackGold) + " G";
		}
		yield return null;
	}

	/// <summary>
	/// Hides the offline-gold panel, restamps every state-2 row that has a stamp, adds
	/// totalStackGold to the Userinfo of the gamemgr on this same object, then saves user, gold and
	/// battle data and refreshes the UI.
	/// </summary>
	public void GetGoldStack(){

		StackgoldView.SetActive(false);

		for(int a=0 ; a<Tabledata.transform.childCount ; a++){
			BattleInfo bi = Tabledata.transform.GetChild(a).GetComponent<BattleInfo>();
			if(bi != null){
				if(bi.GameState == 2){
					if(dub.bd.Find(x => x.index == bi.index).LastUpdateTime != 0){
						dub.bd.Find(x => x.index == bi.index).LastUpdateTime = (float)GetComponent<MasterUnit>().Getlogindelta();
					}
				}
			}
		}

		Userinfo u = GetComponent<gamemgr>().uidata;

		u.Gold += totalStackGold;

		GetComponent<gamemgr>().SaveUserInfo();
		GetComponent<gamemgr>().SaveGoldInfo();
		root.GetComponent<UIManager>().RefreshUI();
		SaveBattle();
	}

	/// <summary>
	/// Nothing runs until MasterUnit has a login time, so timers do not advance before then.
	/// </summary>
	void FixedUpdate () {
		if(GetComponent<MasterUnit>().GetLoginTime() == 0){
			return;
		}
		autogold = 0;

		for(int a=0 ; a<Tabledata.transform.childCount ; a++){
			bi = Tabledata.transform.GetChild(a).GetComponent<BattleInfo>();
			if(bi != null){
				// A row with GameState 0 only refreshes its time label.
				if(bi.GameState > 0) {
					// The slider is set from the time before this step's advance, so it shows the
					// previous step's progress.
					Tabledata.transform.GetChild(a).FindChild("Progress Bar").GetComponent<UISlider>().value = (bi.GetTime() / bi.GetLimitTime()); 

					bi.SetTime(Time.fixedDeltaTime);

					rbdata = dub.bd.Find(x => x.index == bi.index);

					// State 1 is a single run. When it completes, the row returns to state 0, pays
					// the stored Gold plus the grade bonus once, and adds one to Count.
					if(bi.GameState == 1){
						TimeView(a,bi.GetLimitTime()-bi.GetTime());
						if(bi.GetTime() >= bi.GetLimitTime()){
							bi.GameState = 0;
							bi.SetState(0);

							bi.ResetTime();
							Tabledata.transform.GetChild(a).FindChild("Progress Bar").GetComponent<UISlider>().value = (0f);

							int tempgold = dub.bd.Find(x => x.index == bi.index).Gold;

							if(rbdata.grade == 1){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade1 / 100.0f));
							}
							if(rbdata.grade == 2){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade2 / 100.0f));
							}
							if(rbdata.grade == 3){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade3 / 100.0f));
							}
							if(rbdata.grade == 4){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade4 / 100.0f));
							}
							if(rbdata.grade == 5){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade5 / 100.0f));
							}
							if(rbdata.grade == 6){
								tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade6 / 100.0f));
							}

							Tabledata.transform.GetChild(a).FindChild("Gold").GetComponent<UILabel>().text = string.Format("{0:n0}",tempgold) + " G";

							Userinfo u = root.GetComponent<gamemgr>().uidata;
							u.Gold += tempgold;

							Goldinfo g = root.GetComponent<gamemgr>().gddata;
							g.Total_Cumulative_Gold += tempgold;

							// The effect is played only while the battle view is visible and the
							// ES2 step file exists. Step values 4, 5 and 6 are advanced by one and
							// use effect 14; any other value uses effect 8.
							if(BattleView.activeInHierarchy){
								if(ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME")){
									int stepvalue = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
									if(stepvalue == 4 || stepvalue == 5 || stepvalue == 6){
										stepvalue++;
										ES2.Save(stepvalue, "file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
										GameObject eff2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[14]);
										eff2.SetActive(true);
										eff2.name = "Eff";
										eff2.AddComponent<DeleteDelay>();
										eff2.transform.parent = Tabledata.transform.GetChild(a).FindChild("Progress Bar");
										eff2.transform.localPosition = new Vector3(256,0,0);
										eff2.transform.localScale = new Vector3(1,1,1);
									}else{
										GameObject eff = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[8]);
										eff.SetActive(true);
										eff.name = "Eff";
										eff.AddComponent<DeleteDelay>();
										eff.transform.parent = Tabledata.transform.GetChild(a).FindChild("Progress Bar");
										eff.transform.localPosition = new Vector3(256,0,0);
										eff.transform.localScale = new Vector3(1,1,1);
									}
								}
							}

							if(GetComponent<MasterUnit>().GetLoginTime() == 0){
								rbdata.LastUpdateTime = 0.0;
							}else{
								rbdata.LastUpdateTime = GetComponent<MasterUnit>().Getlogindelta();
							}

							root.GetComponent<gamemgr>().SaveUserInfo();
							root.GetComponent<gamemgr>().SaveGoldInfo();

							rbdata.Count++;

							// After a single run, the auto panel is shown for positions up to
							// BattleAutoStep. The count label is updated for positions up to
							// BattleAutoStep + 1.
							if(dub.BattleAutoStep >= a){
								Tabledata.transform.GetChild(a).FindChild("Sprite").gameObject.SetActive(true);
								Tabledata.transform.GetChild(a).FindChild("Sprite/Auto").gameObject.SetActive(true);
								Tabledata.transform.GetChild(a).FindChild("Sprite/Gold/Label").GetComponent<UILabel>().text = dub.bd.Find(x => x.index == rowbattledata[a].index).autogold.ToString() + "G";
								Tabledata.transform.GetChild(a).FindChild("Sprite/Gem/Label").GetComponent<UILabel>().text = "x " + dub.bd.Find(x => x.index == rowbattledata[a].index).autogem.ToString();
							}
							if(dub.BattleAutoStep >= a-1){
								Tabledata.transform.GetChild(a).FindChild("Sprite/Count").GetComponent<UILabel>().text = rbdata.Count+ "/" + rbdata.RepeatCount;
							}

							SaveBattle();
							root.GetComponent<UIManager>().RefreshUI();
						}
					}

					// State 2 repeats on its own: each completed cycle restarts it, pays, hides
					// the auto panel and stamps LastUpdateTime, which SleepGoldLogin later uses to
					// work out offline gold.
					if(bi.GameState == 2){
						TimeView(a,bi.GetLimitTime()-bi.GetTime());

						int tempgold = dub.bd.Find(x => x.index == bi.index).Gold;

						if(rbdata.grade == 1){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade1 / 100.0f));
						}
						if(rbdata.grade == 2){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade2 / 100.0f));
						}
						if(rbdata.grade == 3){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade3 / 100.0f));
						}
						if(rbdata.grade == 4){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade4 / 100.0f));
						}
						if(rbdata.grade == 5){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade5 / 100.0f));
						}
						if(rbdata.grade == 6){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade6 / 100.0f));
						}

						// Adds this row's gold per minute. For example, 100 gold every 30 s adds
						// (int)(100 * 60 / 30) = 200.
						autogold += (int)(tempgold * (60.0f/bi.GetLimitTime()));

						if(bi.GetTime() >= bi.GetLimitTime()){
							bi.SetState(2);

							bi.ResetTime();
							Tabledata.transform.GetChild(a).FindChild("Progress Bar").GetComponent<UISlider>().value = (0f);

							Userinfo u = root.GetComponent<gamemgr>().uidata;
							u.Gold += tempgold;

							Goldinfo g = root.GetComponent<gamemgr>().gddata;
							g.Total_Cumulative_Gold += tempgold;


							root.GetComponent<gamemgr>().SaveUserInfo();
							root.GetComponent<gamemgr>().SaveGoldInfo();

							rbdata.Count++;

							if(dub.BattleAutoStep >= a){
								Tabledata.transform.GetChild(a).FindChild("Sprite").gameObject.SetActive(false);
							}

							if(GetComponent<MasterUnit>().GetLoginTime() == 0){
								rbdata.LastUpdateTime = 0.0;
							}else{
								rbdata.LastUpdateTime = GetComponent<MasterUnit>().Getlogindelta();
							}

							dub.bd.Find(x => x.index == rbdata.index).LastUpdateTime = rbdata.LastUpdateTime;

							Debug.Log("Index : " + rbdata.index + " : " + rbdata.LastUpdateTime);

							SaveBattle();
							root.GetComponent<UIManager>().RefreshUI();
						}
					}

					// State 3 works like state 2, but grades 5 and 6 also add the
					// battle_auto_gold_up percentage. It never stamps LastUpdateTime and earns no
					// offline gold.
					if(bi.GameState == 3){
						TimeView(a,bi.GetLimitTime()-bi.GetTime());

						int tempgold = dub.bd.Find(x => x.index == bi.index).Gold;

						if(rbdata.grade == 1){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade1 / 100.0f));
						}
						if(rbdata.grade == 2){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade2 / 100.0f));
						}
						if(rbdata.grade == 3){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade3 / 100.0f));
						}
						if(rbdata.grade == 4){
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade4 / 100.0f));
						}
						if(rbdata.grade == 5){
							// Both bonuses are taken from the value before either is added. For
							// example, 100 with 20% and 10% gives 100 + 20 + 10 = 130. Grade 6
							// gives the same result, because its first bonus is also read before
							// tempgold changes.
							int tempValueA = tempgold;
							tempgold += (int)(tempValueA * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade5 / 100.0f));
							tempgold += (int)(tempValueA * ((float)root.GetComponent<gamemgr>().relic_point.battle_auto_gold_up.grade5 / 100.0f));
						}
						if(rbdata.grade == 6){
							int tempValueA = tempgold;
							tempgold += (int)(tempgold * ((float)root.GetComponent<gamemgr>().relic_point.battle_gold_up.grade6 / 100.0f));
							tempgold += (int)(tempValueA * ((float)root.GetComponent<gamemgr>().relic_point.battle_auto_gold_up.grade6 / 100.0f));
						}

						autogold += (int)(tempgold * (60.0f/bi.GetLimitTime()));

						if(bi.GetTime() >= bi.GetLimitTime()){
							bi.SetState(3);

							bi.ResetTime();
							Tabledata.transform.GetChild(a).FindChild("Progress Bar").GetComponent<UISlider>().value = (0f);

							Userinfo u = root.GetComponent<gamemgr>().uidata;
							u.Gold += tempgold;

							Goldinfo g = root.GetComponent<gamemgr>().gddata;
							g.Total_Cumulative_Gold += tempgold;

							root.GetComponent<gamemgr>().SaveUserInfo();
							root.GetComponent<gamemgr>().SaveGoldInfo();

							rbdata.Count++;

							if(dub.BattleAutoStep >= a){
								Tabledata.transform.GetChild(a).FindChild("Sprite").gameObject.SetActive(false);
							}

							SaveBattle();
							root.GetComponent<UIManager>().RefreshUI();
						}
					}
				}else{
					// Idle rows still get their time label refreshed, showing the time remaining
					// in the current cycle.
					TimeView(a,bi.GetLimitTime()-bi.GetTime());
				}
			}
		}
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds and writes them to row i's Time label, but
	/// only while the battle view is visible. For example, 3725 s gives h = 1, m = (int)(62.08 -
	/// 60) = 2 and se = (int)(3725 - 120 - 3600) = 5, shown as 01:02:05.
	/// </summary>
	public void TimeView(int i, float s){
		if(BattleView.activeInHierarchy){
			h = (int)(s / 3600f);
			m = (int)(s / 60f - h*60f);
			se = (int)(s - m*60f - h*3600f);

			Tabledata.transform.GetChild(i).FindChild("Time").GetComponent<UILabel>().text = string.Format("{0:00}",h) + ":" + string.Format("{0:00}",m) + ":" + string.Format("{0:00}",se);
		}
	}

	/// <summary>
	/// Reloads the row list from bt and logs each row's name; bt must already have been set by
	/// Start.
	/// </summary>
	public void data(){
		rowbattledata = bt.GetRowList();
		for(int a=0 ; a<rowbattledata.Count ; a++){
			Debug.Log(rowbattledata[a].name);
		}
	}
}
