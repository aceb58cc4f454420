/*
 * Runs one boss fight screen. Each time the object is enabled, it rebuilds three card slots from
 * the player's strongest cards and loads the boss's hit points, time limit and art for the
 * selected level, then waits for StartBattle. StartBattle starts staggered, self-restarting
 * coroutines that replay each card's attack animation, while Dmg lowers BossHp, spawns a floating
 * number and shakes the boss image. Update counts the timer down and keeps the health slider in
 * step. Once the boss dies or time runs out, it stops the card loops and starts GameVictory or
 * Gamedefeat once, guarded by battleResult. Victory rolls a reward from the level's drop table,
 * saves it and sends analytics events; defeat only sends the result event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;

public class BossBattle : MonoBehaviour {

	/// <summary>
	/// Boss row whose hp array, limit_time, attr, file, boss_talk and boss_index drive the whole
	/// fight.
	/// </summary>
	public  RowBoss rb;
	/// <summary>
	/// Remaining boss hit points: set from rb.hp for the current level in Calc, lowered by Dmg, and
	/// allowed to go below zero.
	/// </summary>
	private int BossHp;
	public GameObject BackButton;
	public GameObject Energy;
	public GameObject TimeLabel;
	public GameObject BossImage;
	public GameObject Element;
	/// <summary>
	/// Candidate cards for the fight; entries whose count is zero or less are skipped in Calc.
	/// </summary>
	public List<RowCard> rc = new List<RowCard>();
	/// <summary>
	/// The card_1..card_3 children of the left, centre and right slot clones, replaced on every
	/// Calc.
	/// </summary>
	GameObject[] CardUint = new GameObject[3];
	/// <summary>
	/// Computed cards sorted by ascending boosted power; the last three are the fielded ones, in
	/// the same order as CardUint.
	/// </summary>
	List<card> cdlist = new List<card>();
	public GameObject UnitPower;
	public GameObject GameStartButton;
	public GameObject ScriptText;
	public GameObject ItemPopup;
	public GameObject Popup;
	public GameObject DmgText;
	public GameObject[] RootCard;
	/// <summary>
	/// Shake lasts this many seconds of unpaused time and offsets the boss by at most magnitude
	/// world units per axis.
	/// </summary>
	float duration = 0.5f;
	float magnitude = 0.03f;

	/// <summary>
	/// Each card loop stores its newest instance here, so Update's StopCoroutine targets the one
	/// currently running.
	/// </summary>
	IEnumerator coroutineCard1;
	IEnumerator coroutineCard2;
	IEnumerator coroutineCard3;
	/// <summary>
	/// Seconds since each card loop last restarted: zeroed in CardN and advanced in Update.
	/// </summary>
	float card1;
	float card2;
	float card3;
	/// <summary>
	/// Seconds left in the fight; it can go negative, and a negative value with the boss alive
	/// means defeat.
	/// </summary>
	private float Timer;
	bool deadlyboss = false;
	/// <summary>
	/// Sum of the fielded cards' origpower, so relic and element bonuses are not included in the
	/// displayed total.
	/// </summary>
	int Power = 0;
	Vector3 FixPos;

	/// <summary>
	/// Set once the outcome is decided; it stops the countdown and keeps victory or defeat from
	/// starting twice.
	/// </summary>
	bool battleResult = false;
	bool GameStartTime = false;

	int m;
	int se;

	float hpdata;

	void Start()
	{
		// Resting position of the boss image; Shake, Gamedefeat and GameVictory all snap back to
		// it.
		FixPos = BossImage.transform.position;
	}
	void OnEnable()
	{
			// Removes floating damage numbers left over from a previous fight before the board is
			// rebuilt.
			if(GameObject.FindGameObjectsWithTag("DmgText")!=null){
				for(int i=0;i<GameObject.FindGameObjectsWithTag("DmgText").Length;i++){
					Destroy(GameObject.FindGameObjectsWithTag("DmgText")[i].gameObject);
				}
			}
			Calc ();
	}
	/// <summary>
	/// Resets the per-fight flags, rebuilds the three card slots from the strongest cards, and
	/// loads boss hp, timer and visuals for the current level.
	/// </summary>
	void Calc()
	{
		Timer = 0;
		battleResult = false;
				GameStartTime = false;
				deadlyboss = false;

						// Old slot clones are found by name and destroyed, so re-enabling the
						// screen does not stack duplicates.
						if (GameObject.Find ("Card_L") != null) {
								Destroy (GameObject.Find ("Card_L"));
						}	
						if (GameObject.Find ("Card_C") != null) {
								Destroy (GameObject.Find ("Card_C"));
						}
						if (GameObject.Find ("Card_R") != null) {
								Destroy (GameObject.Find ("Card_R"));
						}

						// Clones the template in place under the same parent at 0.45 scale,
						// leaving the template untouched for the next rebuild.
						GameObject Card_LObj = Instantiate (RootCard [0]);
						Card_LObj.name = "Card_L";
						Card_LObj.SetActive (true);
						Card_LObj.transform.parent = RootCard [0].transform.parent;
						Card_LObj.transform.localPosition = RootCard [0].transform.localPosition;
						Card_LObj.transform.localScale = new Vector3 (0.45f, 0.45f, 1);
						CardUint [0] = Card_LObj.transform.FindChild ("Card_Root/card_1").gameObject;

						GameObject Card_CObj = Instantiate (RootCard [1]);
						Card_CObj.name = "Card_C";
						Card_CObj.SetActive (true);
						Card_CObj.transform.parent = RootCard [1].transform.parent;
						Card_CObj.transform.localPosition = RootCard [1].transform.localPosition;
						Card_CObj.transform.localScale = new Vector3 (0.45f, 0.45f, 1);
						CardUint [1] = Card_CObj.transform.FindChild ("Card_Root/card_2").gameObject;
		
						GameObject Card_RObj = Instantiate (RootCard [2]);
						Card_RObj.name = "Card_R";
						Card_RObj.SetActive (true);
						Card_RObj.transform.parent = RootCard [2].transform.parent;
						Card_RObj.transform.localPosition = RootCard [2].transform.localPosition;
						Card_RObj.transform.localScale = new Vector3 (0.45f, 0.45f, 1);
						CardUint [2] = Card_RObj.transform.FindChild ("Card_Root/card_3").gameObject;
		
						cdlist.Clear ();
						Power = 0;
						GameStartButton.SetActive (true);

						for (int i = 0; i < rc.Count; i++) {
								if (rc [i].count <= 0) {
										continue;
								}
								card c = new card ();
								// Example with gr 3, con 0, lv 5: 3^(3/3)=3, 3*(0+3)*6=54, plus
								// 3*3*5/2=22.5, giving 76.5.
								float power = (Mathf.Pow ((float)rc [i].gr, (int)rc [i].gr / (float)3) * (rc [i].con + 3) * 6) + (float)rc [i].gr * (float)rc [i].gr * rc [i].lv / (float)2;
								// Level 1 uses a fixed 30 in place of lv, then scales by 0.6: with
								// gr 3, con 0 this gives (54+135)*0.6=113.4.
								if ((int)rc [i].lv == 1) {
					power = (float)((Mathf.Pow((float)rc[i].gr,(int)rc[i].gr/(float)3)*(rc[i].con+3)*6)+(int)rc[i].gr*(int)rc[i].gr*30/2)*(float)0.6;
								}
				// Stored before relic and element bonuses; this is the value summed into Power and
				// shown to the player.
				c.origpower = (int)power;
								// The relic percentage for the card's element is added and
								// truncated: 76.5 with a fire bonus of 10 becomes (int)84.15=84.
								if (rc [i].att == "fire") {
										power = (int)(power + power * ((float)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().relic_point.atk_up.fire / (float)100));

								}
								if (rc [i].att == "earth") {
										power = (int)(power + power * ((float)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().relic_point.atk_up.earth / (float)100));

								}
								if (rc [i].att == "wind") {
										power = (int)(power + power * ((float)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().relic_point.atk_up.wind / (float)100));
					
								}
								if (rc [i].att == "water") {
										power = (int)(power + power * ((float)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().relic_point.atk_up.water / (float)100));
					
								}
								// Element advantage gives 1.5x: fire beats earth, earth beats
								// wind, wind beats water, water beats fire. So 84 against an earth
								// boss becomes 126.
								if (rc [i].att == "fire" && rb.attr == "earth") {
										power *= 1.5f;
					Debug.Log(rc [i].name + " : " + rc[i].att);
								}
								if (rc [i].att == "earth" && rb.attr == "wind") {
										power *= 1.5f;
					Debug.Log(rc [i].name + " : " + rc[i].att);
								}
								if (rc [i].att == "wind" && rb.attr == "water") {
										power *= 1.5f;
					Debug.Log(rc [i].name + " : " + rc[i].att);
								}
								if (rc [i].att == "water" && rb.attr == "fire") {
										power *= 1.5f;
					Debug.Log(rc [i].name + " : " + rc[i].att);
								}

								c.power = (int)power;
								c.id = (int)rc [i].id;
								cdlist.Add (c);
						}

						// Ascending sort by boosted power, so the strongest cards end up at the
						// tail of the list.
						cdlist.Sort (delegate(card x, card y) {
								return x.power.CompareTo (y.power);
						});

						int j = 0;
						// Takes the last three entries, the three strongest; at least three cards
						// with a positive count are needed, and j maps them to slots 0..2.
						for (int i = cdlist.Count - 3; i < cdlist.Count; i++) {
								Power += cdlist [i].origpower;
								Debug.Log (cdlist [i].power);
				// Fetches the full owned-card row by id to get the image file, grade and attack
				// type shown in the slot.
				RowCard rcdata_temp = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyCard ().Find (x => (int)x.id == cdlist [i].id);
								CardUint [j].transform.FindChild ("Unitimage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Unit/" + rcdata_temp.file) as Texture2D;
				
								// Resets the slot and its parent transforms, which the attack
								// animation moves, before the next fight.
								CardUint [j].transform.localPosition = new Vector3 (0, 0, 0);
								CardUint [j].transform.parent.localPosition = new Vector3 (0, 0, 0);
								CardUint [j].transform.localScale = new Vector3 (1, 1, 1); 
								CardUint [j].transform.parent.localScale = new Vector3 (1, 1, 1);
								CardUint [j].transform.localRotation = Quaternion.identity;
								CardUint [j].transform.parent.localRotation = Quaternion.identity;
								// Hides Star1..Star7, then shows the first gr of them, so grade 3
								// shows Star1 to Star3.
								for (int k = 1; k < 8; k++) {
										CardUint [j].transform.FindChild ("Star" + k).GetComponent<UISprite> ().enabled = false;
								}
								for (int k = 1; k < rcdata_temp.gr + 1; k++) {
										CardUint [j].transform.FindChild ("Star" + k).GetComponent<UISprite> ().enabled = true;
								}
								
								// Effect_Num selects the attack effect: melee fire, wind, earth
								// and water map to 1 to 4, arrow to 5, and magic fire, wind, earth
								// and water to 6 to 9.
								if (rcdata_temp.atk == "magic" && rcdata_temp.att == "fire") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 6);
								}
								
								if (rcdata_temp.atk == "magic" && rcdata_temp.att == "wind") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 7);
								}
								
								if (rcdata_temp.atk == "magic" && rcdata_temp.att == "earth") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 8);		
								}
								
								if (rcdata_temp.atk == "magic" && rcdata_temp.att == "water") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 9);
								}
								
								if (rcdata_temp.atk == "melee" && rcdata_temp.att == "fire") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 1);
								}
								
								if (rcdata_temp.atk == "melee" && rcdata_temp.att == "wind") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 2);
								}
								
								if (rcdata_temp.atk == "melee" && rcdata_temp.att == "earth") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 3);
								}
								
								if (rcdata_temp.atk == "melee" && rcdata_temp.att == "water") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 4);
								}
							
								if (rcdata_temp.atk == "arrow") {
					CardUint [j].GetComponent<Animator> ().SetInteger ("Effect_Num", 5);
								}
				// The animator stays off until the card's loop first enables it after the battle
				// starts.
				CardUint [j].GetComponent<Animator> ().enabled = false;
								CardUint [j].GetComponent<BossBattleUnitInfo> ().Power = cdlist [i].power;
								CardUint [j].GetComponent<BossBattleUnitInfo> ().time = 0;
								j++;
						}
		
						// Viewlevel is 1-based, so level 1 reads rb.hp[0].
						BossHp = (int)rb.hp [GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel - 1];
						Timer = (int)rb.limit_time;

						// Splits seconds into minutes and seconds: a Timer of 125 gives m 2, se 5
						// and the label "02:05".
						m = (int)(Timer / 60);
						se = (int)(Timer - m * 60);
						TimeLabel.GetComponent<UILabel>().text = string.Format("{0:00}",m)+":"+string.Format("{0:00}",se);
						BossImage.GetComponent<UITexture> ().mainTexture = Resources.Load ("Boss/" + rb.file) as Texture2D;
						Element.GetComponent<UISprite> ().spriteName = rb.attr;
						Energy.transform.FindChild ("Label").GetComponent<UILabel> ().text = rb.boss_name;

						// The n0 format prints the whole number with group separators.
						UnitPower.GetComponent<UILabel> ().text = string.Format("{0:n0}",Power);
	}
	/// <summary>
	/// Applies one hit: the damage is d times the time multiplier, truncated, so 100 and 1.25
	/// remove 125 hp.
	/// </summary>
	public void Dmg(int d,float time)
	{
		Debug.Log (d +" : "+ time + " = " + (d*time));
		int realdmg = (int)(d * time);
		BossHp -= realdmg;
		GameObject DmgTextObj = Instantiate(DmgText);
		DmgTextObj.name = "DmgText";
		DmgTextObj.SetActive(true);
		DmgTextObj.transform.parent = DmgText.transform.parent;
		DmgTextObj.transform.localScale = new Vector3(1,1,1);
		DmgTextObj.AddComponent<DeleteDelay>().time = 1.5f;
		DmgTextObj.GetComponent<UILabel>().text = realdmg.ToString();
		// Every hit starts its own Shake, so overlapping shakes each write the boss position until
		// they finish.
		StartCoroutine(Shake());
	}
	IEnumerator Shake()
	{
		float elapsed = 0.0f;
		Vector3 original = FixPos;
		while (elapsed < duration) {
						// Elapsed time advances only at normal speed, so the shake freezes while
						// GameisStop has set timeScale to 0.
						if (Time.timeScale == 1) {
								elapsed += Time.deltaTime;          
								
								float percentComplete = elapsed / duration;         
								// The damper stays at 1 for the first 75% of the shake, then falls
								// linearly to 0. At 87.5% it is 1-(3.5-3)=0.5.
								float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);         
								float x = Random.value * 2.0f - 1.0f;         
								float y = Random.value * 2.0f - 1.0f;         
								x *= magnitude * damper;         
								y *= magnitude * damper;         

								
								BossImage.transform.position = new Vector3(x + original.x, y + original.y, original.z);   
						}
			yield return null;
		}
		Debug.Log ("Recover");
		BossImage.transform.position = FixPos;
	}
	/// <summary>
	/// Waits 1.5 s, replays the attack blend tree, waits a random 1 to 2.5 s, then starts a fresh
	/// copy of itself, so attacks repeat every 2.5 to 4 s until stopped.
	/// </summary>
	IEnumerator Card1()
	{
		card1 = 0;
		yield return new WaitForSeconds(1.5f);
		CardUint[0].GetComponent<Animator> ().Play ("Blend Tree");
		CardUint[0].GetComponent<Animator> ().enabled = true;
		float time = Random.value * 1.5f + 1;
		yield return new WaitForSeconds(time);
		// The new instance is stored before it starts, so stopping the handle later ends the live
		// chain.
		coroutineCard1 = Card1();
		StartCoroutine(coroutineCard1);
	}
	IEnumerator Card2()
	{
		card2 = 0;
		yield return new WaitForSeconds(1.5f);
		CardUint[1].GetComponent<Animator> ().Play ("Blend Tree");
		CardUint[1].GetComponent<Animator> ().enabled = true;
		float time = Random.value * 1.5f + 1;
		yield return new WaitForSeconds(time);
		coroutineCard2 = Card2();
		StartCoroutine(coroutineCard2);
	}
	IEnumerator Card3()
	{
		card3 = 0;
		yield return new WaitForSeconds(1.5f);
		CardUint[2].GetComponent<Animator> ().Play ("Blend Tree");
		CardUint[2].GetComponent<Animator> ().enabled = true;
		float time = Random.value * 1.5f + 1;
		yield return new WaitForSeconds(time);
		coroutineCard3 = Card3();
		StartCoroutine(coroutineCard3);
	}
	/// <summary>
	/// Starts the boss talk and start effect, then launches the three card loops at 0.2, 0.9 and
	/// 2.1 s so the slots attack out of step.
	/// </summary>
	IEnumerator BattleStart()
	{
		StartCoroutine(TextView ());
		GameObject starteffect = Instantiate (GameObject.Find ("EffectPos").GetComponent<EffectMgr> ().effect [4]);
		starteffect.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		coroutineCard1 = Card1 ();
		// Takes the stagger delay off the unit's time counter, which Calc reset to 0.
		CardUint [0].GetComponent<BossBattleUnitInfo> ().time -= 0.2f;
		StartCoroutine (coroutineCard1);
		yield return new WaitForSeconds (0.7f);
		coroutineCard2 = Card2 ();
		CardUint [1].GetComponent<BossBattleUnitInfo> ().time -= 0.7f;
		StartCoroutine (coroutineCard2);
		yield return new WaitForSeconds (1.2f);
		coroutineCard3 = Card3 ();
		CardUint [2].GetComponent<BossBattleUnitInfo> ().time -= 1.2f;
		StartCoroutine (coroutineCard3);
	}
	/// <summary>
	/// Hides the start button and enables the countdown in Update; the card loops begin inside
	/// BattleStart.
	/// </summary>
	public void StartBattle()
	{
		GameStartButton.SetActive (false);
		StartCoroutine (BattleStart());
		GameStartTime = true;
	}

	void Update()
	{
		card1 += Time.deltaTime;
		card2 += Time.deltaTime;
		card3 += Time.deltaTime;
		// Fraction of full hp for the slider: 250 left of 1000 gives 0.25, and it goes below zero
		// after overkill.
		hpdata = (float)BossHp / (float)(int)rb.hp [GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel - 1];
		Energy.GetComponent<UISlider>().value = hpdata;
		// Defeat is checked first: the boss is still alive after the timer passed zero.
		if (BossHp > 0 && Timer < 0) {
			if(!battleResult){
				StopCoroutine(coroutineCard1);
				StopCoroutine(coroutineCard2);
				StopCoroutine(coroutineCard3);
				StartCoroutine(Gamedefeat());
			}
			battleResult = true;
		}
		else if (BossHp <= 0 && !battleResult) {
			BackButton.GetComponent<UIButton> ().isEnabled = false;
			battleResult = true;
			StopCoroutine (coroutineCard1);
			StopCoroutine (coroutineCard2);
			StopCoroutine (coroutineCard3);
			StartCoroutine (GameVictory ());
		} 
		else if(GameStartTime && !battleResult)
		{
			// The countdown runs only after StartBattle and before an outcome. With timeScale 0,
			// deltaTime is 0, so the timer holds.
			Timer -= Time.deltaTime;
			m = (int)(Timer / 60);
			se = (int)(Timer - m * 60);
			TimeLabel.GetComponent<UILabel>().text = string.Format("{0:00}",m)+":"+string.Format("{0:00}",se);
		}
		// BossHp starts equal to the level's full hp, so this shows a boss line on the first
		// Update after Calc and then never again for this fight.
		if (BossHp <= (int)rb.hp [GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel - 1] && !deadlyboss) {
			deadlyboss = true;
			StartCoroutine(TextView());
		}
	}
	/// <summary>
	/// After 2 s it plays the defeat effect, recentres the boss and sends a bossResult event with
	/// result 0.
	/// </summary>
	IEnumerator Gamedefeat()
	{
		yield return new WaitForSeconds (2.0f);
		GameObject starteffect = Instantiate (GameObject.Find ("EffectPos").GetComponent<EffectMgr> ().effect [6]);
		starteffect.SetActive (true);
		BossImage.transform.position = FixPos;
		List<RowCard> cddata = new List<RowCard>();
		for (int i = cdlist.Count - 3; i < cdlist.Count; i++) {
			RowCard rcdata_temp;
			rcdata_temp = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyCard ().Find (x => (int)x.id == cdlist [i].id);
			cddata.Add (rcdata_temp);
		}
		string tag = "bossResult";
		// Each card is encoded as id_gr_con_lv, for example "12_3_0_5".
		string cd1 = cddata[0].id+"_"+cddata[0].gr+"_"+cddata[0].con+"_"+cddata[0].lv;
		string cd2 = cddata[1].id+"_"+cddata[1].gr+"_"+cddata[1].con+"_"+cddata[1].lv;
		string cd3 = cddata[2].id+"_"+cddata[2].gr+"_"+cddata[2].con+"_"+cddata[2].lv;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add ("card_1", cd1);
		data.Add ("card_2", cd2);
		data.Add ("card_3", cd3);
		data.Add ("result", 0);
		data.Add ("bossStep", (int)rb.boss_index);
		data.Add ("bossLevel", GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel);
		AnalyticsResult analyticsResult = Analytics.CustomEvent(tag, data);
		Debug.Log("Unity Analytics : " +  analyticsResult);
	}
	/// <summary>
	/// Rolls the level's reward, saves relic data, sends analytics, plays the victory effect, shows
	/// the reward popup and reports the win to BossRaidMgr.
	/// </summary>
	IEnumerator GameVictory()
	{
		List<RowRelic> rr = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<relicmgr> ().GetRowList ();
		List<RowBossResult> rbr = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossResultData> ().GetRowList ();
		int level = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr>().Brd.Viewlevel;
		int grade = 0;
		// A roll in [0, 1000) is compared against cumulative weights from the level's
		// BossResultData row.
		float kind = Random.value * 1000;
		List<RowRelic> rrData = new List<RowRelic>();
		float value = 0;
		int Value = 0;
		// Cumulative bands, in order: awakengem, reborngem, then relic levels 1 to 5, with
		// anything left giving grade 6. With awakengem 10, reborngem 20 and a roll of 25, the
		// reborn gem wins.
		if (rbr[level-1].awakengem > kind){
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Awaken += 1;
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
			ItemPopup.SetActive(true);
			ItemPopup.transform.FindChild("Itemimage").GetComponent<UISprite>().spriteName = "awaken";
			// The label is localized from the saved language setting; if no setting exists, the
			// popup keeps its previous text.
			if(ES2.Exists("local.txt?tag=local")){
				string LocalText = ES2.Load<string>("local.txt?tag=local");
				if(LocalText == "Korean"){
					ItemPopup.transform.FindChild("Itemimage/Label").GetComponent<UILabel>().text = "각성의 보석";
				}
				if(LocalText == "English"){
					ItemPopup.transform.FindChild("Itemimage/Label").GetComponent<UILabel>().text = "Awakening gem";
				}
			}
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem > kind){
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Reborn += 1;
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
			ItemPopup.SetActive(true);
			ItemPopup.transform.FindChild("Itemimage").GetComponent<UISprite>().spriteName = "reborn";
			if(ES2.Exists("local.txt?tag=local")){
				string LocalText = ES2.Load<string>("local.txt?tag=local");
				if(LocalText == "Korean"){
					ItemPopup.transform.FindChild("Itemimage/Label").GetComponent<UILabel>().text = "환생의 보석";
				}
				if(LocalText == "English"){
					ItemPopup.transform.FindChild("Itemimage/Label").GetComponent<UILabel>().text = "Rebirth gem";
				}
			}
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem+rbr[level-1].level1 > kind){
			grade = 1;
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem+rbr[level-1].level1+rbr[level-1].level2 > kind){
			grade = 2;
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem+rbr[level-1].level1+rbr[level-1].level2+rbr[level-1].level3 > kind){
			grade = 3;
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem+rbr[level-1].level1+rbr[level-1].level2+rbr[level-1].level3+rbr[level-1].level4 > kind){
			grade = 4;
		}
		else if (rbr[level-1].reborngem+rbr[level-1].awakengem+rbr[level-1].level1+rbr[level-1].level2+rbr[level-1].level3+rbr[level-1].level4+rbr[level-1].level5 > kind){
			grade = 5;
		}
		else{
			grade = 6;
		}

		// Grade 0 means a gem was awarded and no relic is drawn.
		if (grade > 0) {
						rrData = rr.FindAll (x => (int)x.relic_grade == grade);
						// The int overload excludes the upper bound, so the index is always within
						// rrData.
						value = Random.Range(0, rrData.Count);
						Value = (int)value;
						RowRelic TempRelic = rr.Find (x => (int)x.relic_index == (int)rrData [Value].relic_index);
						List<RowRelic> myrelic = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyRelic ();
						RowRelic myTempRelic = myrelic.Find (x => (int)x.relic_index == (int)rrData [Value].relic_index);
						// An owned relic gets its count raised; otherwise the table row itself is
						// added to the owned list.
						if (myTempRelic != null) {
								myTempRelic.count += 1; 
						} else {
								myrelic.Add (rrData [Value]);
						}
				}
		// Relics are saved and relic values reset on every victory, even when only a gem was
		// awarded.
		GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveRelic ();
		GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().RelicValueReset ();
		yield return new WaitForSeconds (2.0f);
		if (grade > 0) {
			// The relic pickup event is sent only when a relic was drawn; 999 is passed as its
			// source.
			string tag = "getRelic";
						Dictionary<string, object> data = new Dictionary<string, object> ();
						data.Add ("whereGet", 999);
						data.Add ("bossStep", (int)rb.boss_index);
			data.Add ("bossLevel", GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel);
						data.Add ("relicGrade", (int)rrData [Value].relic_grade);
						data.Add ("relicIndex", (int)rrData [Value].relic_index);
						data.Add ("relicPoints", (int)rrData [Value].relic_score);
						AnalyticsResult analyticsResult = Analytics.CustomEvent (tag, data);
						Debug.Log ("Unity Analytics : " + analyticsResult);
				}
		List<RowCard> cddata = new List<RowCard> ();
		for (int i = cdlist.Count - 3; i < cdlist.Count; i++) {
			RowCard rcdata_temp = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyCard ().Find (x => (int)x.id == cdlist [i].id);
			cddata.Add (rcdata_temp);
		}
		string tag1 = "bossResult";
		string cd1 = cddata [0].id+"_"+cddata [0].gr+"_"+cddata [0].con+"_"+cddata [0].lv;
		string cd2 = cddata [1].id+"_"+cddata [1].gr+"_"+cddata [1].con+"_"+cddata [1].lv;
		string cd3 = cddata [2].id+"_"+cddata [2].gr+"_"+cddata [2].con+"_"+cddata [2].lv;
		Dictionary<string, object> data1 = new Dictionary<string, object> ();
		data1.Add ("card_1", cd1);
		data1.Add ("card_2", cd2);
		data1.Add ("card_3", cd3);
		data1.Add ("result", 1);
		data1.Add ("bossStep", (int)rb.boss_index);
		data1.Add ("bossLevel", GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<BossRaidMgr> ().Brd.Viewlevel);
		AnalyticsResult analyticsResult1 = Analytics.CustomEvent (tag1, data1);
		Debug.Log ("Unity Analytics : " + analyticsResult1);

		// The victory effect plays, then after 1 s the relic popup appears with the relic's image
		// and name.
		GameObject starteffect = Instantiate (GameObject.Find ("EffectPos").GetComponent<EffectMgr> ().effect [5]);
				starteffect.SetActive (true);
				yield return new WaitForSeconds (1.0f);
		if (grade > 0) {
						ItemPopup.SetActive (true);
						ItemPopup.transform.FindChild ("Itemimage").GetComponent<UISprite> ().spriteName = rrData [Value].file;
						ItemPopup.transform.FindChild ("Itemimage/Label").GetComponent<UILabel> ().text = GameObject.Find ("GameRoot").GetComponent<relicmgr> ().GetRelicData ((int)rrData [Value].relic_index).name;
				}
		// The win is reported before the boss is recentred and the back button is re-enabled.
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BossRaidMgr>().BossWin((int)rb.boss_index);
				BossImage.transform.position = FixPos;
		BackButton.GetComponent<UIButton>().isEnabled = true;
	}
	/// <summary>
	/// Shows the pause popup and stops scaled time, which halts the countdown, the card loops'
	/// waits and any shake.
	/// </summary>
	public void GameisStop()
	{
		Popup.SetActive (true);
		Time.timeScale = 0;
	}
	public void DeleteEffect()
	{
		// Destroys every object tagged BattleEffect that exists in the scene.
		GameObject[] effects = GameObject.FindGameObjectsWithTag("BattleEffect");
		for(int i = 0;i<effects.Length;i++)
			Destroy(effects[i]);
	}
	/// <summary>
	/// Shows one random line from the boss's talk text for 5 s of scaled time.
	/// </summary>
	IEnumerator TextView()
	{
		ScriptText.SetActive(true);
		// Lines are separated by '|', so text with no separator always shows the whole string.
		string[] Script = rb.boss_talk.ToString().Split('|');
		int showtalk = Random.Range(0, Script.Length);
		ScriptText.transform.FindChild("Label").GetComponent<UILabel>().text = Script[showtalk];
		yield return new WaitForSeconds(5);
		ScriptText.SetActive(false);
	}
}
