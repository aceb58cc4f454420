/*
 * Runs a training screen for owned cards. A card picked from a grade-filtered tray gets a Start
 * and End time and sits in one of nine slots, whose progress bars FixedUpdate advances against the
 * login clock; when it reaches End the card is finished and may offer a collectable GG amount.
 * timeSet rebuilds the slot list TrTime from every card that is still training or holds GG, then
 * redraws all nine slots, so most actions that change TrTime end by calling it, either directly or
 * through ReflashUI. GemTraining finishes a slot early for gems, CancelTraining clears it, and
 * GetGemUnit moves a slot's GG into the user's gems. GenCard and CreateCard fill the card tray one
 * card per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class TrainingTask : MonoBehaviour 
{
	public GameObject ScrollBar;
	public GameObject ScrollBarTr;
	public int SelectCardGrade = 0;
	public GameObject Tablecard;
	public GameObject TableTraining;
	/// <summary>
	/// Slot entries in display order: entry u is drawn into TrItem_0(u+1), so removing an entry
	/// moves every later card up one slot on the next redraw.
	/// </summary>
	private List<TrData> TrTime = new List<TrData>();
	
	private DefaultData dd = new DefaultData();

	public bool reflash;
	RowCard rc;
	public static List<RowCard> gradecard = new List<RowCard>(256);
	/// <summary>
	/// Shared by every instance. card is replaced with GetMyCard's result on each timeSet pass, so
	/// ResetCard, GemTraining and the FixedUpdate finish steps act on the list from the latest
	/// refresh.
	/// </summary>
	public static List<RowCard> card = new List<RowCard>(1024);
	
	/// <summary>
	/// Selects cards by id range. find 3 gives grade 4000 and keeps ids 3001 to 3999; both bounds
	/// are strict, so an id of exactly 3000 or 4000 matches no grade.
	/// </summary>
	public List<RowCard> FindAll_grade(int find)
	{
		int grade = (find + 1) * 1000;
		
		return GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().FindAll(x => (int)x.id < grade && (int)x.id > (grade - 1000));
	}
	
	RowCard selectcard;
	public GameObject Progress;
	
	private int logintime;
	private float deltatime;
	
	/// <summary>
	/// Current time from MasterUnit.Getlogindelta, refreshed every fixed step and compared with
	/// each card's Start and End; the h:m:s display treats the difference as seconds.
	/// </summary>
	double logintimestack;
	float startdeltatime;
	
	
	public GameObject RewardGem;
	
	public long timedata;
	
	void Start () 
	{
		StartCoroutine (timeSet ());
	}
	
	void FixedUpdate () 
	{
		logintimestack = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().Getlogindelta();
		
		for (int u = 0; u < TrTime.Count; u ++) 
		{
			// Entries whose value has reached 1 are skipped. The finish branch below never sets
			// value, so a finished entry keeps being visited until it is removed.
			if (TrTime[u].value < 1f ) 
			{
				TrTime[u].deltatime += Time.fixedDeltaTime;
				
				double time = TrTime[u].rc.End - TrTime[u].rc.Start;
				// Still training: progress is elapsed time over total time. For example, Start
				// 1000, End 1060 and now 1030 give value 0.5 and 30 seconds left.
				if (logintimestack < TrTime[u].rc.End)
				{
					double t = logintimestack - TrTime[u].rc.Start;
					TrTime[u].value = (float)(t / time);
					TrTime[u].limittime = (int)(time - t);
					RowCard limitcard = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => (int)x.id == TrTime[u].index);
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Progress Bar").GetComponent<UISlider>().value = TrTime[u].value;
					
					// Splits the seconds left: 3725 gives 1 h, 62 - 60 = 2 m and 3725 - 120 - 3600
					// = 5 s, shown as 01:02:05.
					int h = TrTime[u].limittime / 3600;
					int m = TrTime[u].limittime / 60 - (h * 60);
					int s = TrTime[u].limittime - (m * 60) - (h * 3600);
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Progress Bar/Time").gameObject.SetActive(true);
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Progress Bar/Default").gameObject.SetActive(false);
					
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Progress Bar/Time").GetComponent<UILabel>().text = string.Format("{0:00}",h) + ":"+ string.Format ("{0:00}",m) + ":" + string.Format ("{0:00}",s);
					
					if (TrTime[u].value >= 1f)
					{
						for (int y = 0; y < card.Count; y ++) 
						{
							if ((int)card[y].id == (int)TrTime[u].rc.id)
							{
								card[y].Start = 0;
								card[y].End = 0;
								card[y].lv = card[y].Mlv;
								card[y].Mt = true;
								// On the first finishing pass GG is set from gr: 1 gives 10, 2
								// gives 20, 3 gives 40, 4 gives 60, 5 gives 80, 6 gives 100 and 7
								// gives 120, while any other gr leaves GG as it was. Setting re to
								// true keeps this from repeating.
								if ((bool)card[y].re == false)
								{
									if ((int)card[y].gr == 1)
									{
										card[y].GG = 10;
									}
									if ((int)card[y].gr == 2)
									{
										card[y].GG = 20;
									}
									if ((int)card[y].gr == 3)
									{
										card[y].GG = 40;
									}
									if ((int)card[y].gr == 4)
									{
										card[y].GG = 60;
									}
									if ((int)card[y].gr == 5)
									{
										card[y].GG = 80;
									}
									if ((int)card[y].gr == 6)
									{
										card[y].GG = 100;
									}
									if ((int)card[y].gr == 7)
									{
										card[y].GG = 120;
									}
									card[y].re = true;
									TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button").gameObject.SetActive(true);
									TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + card[y].GG;
									GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
								}
								else
								{
									// Once GG has been collected down to zero the entry is dropped
									// and the slots are redrawn; the method returns at once
									// because TrTime has just changed under the loop.
									if ((int)card[y].GG <= 0)
									{
										TrTime.Remove(TrTime[u]);
										StartCoroutine(timeSet ());
										GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
										return;
									}
								}
							}
						}
					}
				}
				else
				{
					// Time has reached End. The card is finished by clearing Start and End,
					// raising lv to Mlv and setting Mt. Because End becomes 0, every later step
					// lands here again: the collect button stays shown while GG is above zero, and
					// the entry is removed once GetGem zeroes GG.
					for (int y = 0; y < card.Count; y ++) 
					{
						if ((int)card[y].id == (int)TrTime[u].rc.id)
						{
							card[y].Start = 0;
							card[y].End = 0;
							card[y].lv = card[y].Mlv;
							card[y].Mt = true;
							if ((bool)card[y].re == false)
							{
								if ((int)card[y].gr == 1)
								{
									card[y].GG = 10;
								}
								if ((int)card[y].gr == 2)
								{
									card[y].GG = 20;
								}
								if ((int)card[y].gr == 3)
								{
									card[y].GG = 40;
								}
								if ((int)card[y].gr == 4)
								{
									card[y].GG = 60;
								}
								if ((int)card[y].gr == 5)
								{
									card[y].GG = 80;
								}
								if ((int)card[y].gr == 6)
								{
									card[y].GG = 100;
								}
								if ((int)card[y].gr == 7)
								{
									card[y].GG = 120;
								}
								card[y].re = true;
								TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button").gameObject.SetActive(true);
								TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + card[y].GG;
								GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
							}
							else
							{
								if ((int)card[y].GG <= 0)
								{
									TrTime.Remove(TrTime[u]);
									StartCoroutine(timeSet ());
									GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
									return;
								}
								TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button").gameObject.SetActive(true);
								TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + card[y].GG;
							}
						}
					}
					
				}
			}
		}
	}
	
	public GameObject Gemlesspopup;
	/// <summary>
	/// Finishes the slot chosen by OpenPopup early. The cost is 10 gems times m, where m is whole
	/// minutes left plus one: 150 seconds left gives m = 3 and 30 gems, and 30 seconds left gives
	/// 10. Without enough gems only Gemlesspopup opens. The finishing steps mirror FixedUpdate's,
	/// so later fixed steps see End 0 and keep the slot in its finished state.
	/// </summary>
	public void GemTraining()
	{
		for (int u = 0; u < card.Count; u ++) 
		{
			if ((int)card[u].id == (int)TrTime[selectindex].rc.id)
			{
				double limittime = (int)card[u].End - logintimestack;
				
				int m = (int)(limittime/60) + 1;
				Debug.Log(m);
				if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem >= (m * 10))
				{			
					Userinfo gem = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
					gem.Gem -= (m * 10);
					GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
					
					card[u].Start = 0;
					card[u].End = 0;
					card[u].lv = card[u].Mlv;
					card[u].Mt = true;
					if ((bool)card[u].re == false)
					{
						if ((int)card[u].gr == 1)
						{
							card[u].GG = 10;
						}
						if ((int)card[u].gr == 2)
						{
							card[u].GG = 20;
						}
						if ((int)card[u].gr == 3)
						{
							card[u].GG = 40;
						}
						if ((int)card[u].gr == 4)
						{
							card[u].GG = 60;
						}
						if ((int)card[u].gr == 5)
						{
							card[u].GG = 80;
						}
						if ((int)card[u].gr == 6)
						{
							card[u].GG = 100;
						}
						if ((int)card[u].gr == 7)
						{
							card[u].GG = 120;
						}
						card[u].re = true;
						TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Button").gameObject.SetActive(true);
						TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + card[u].GG;
						GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
					}
					else
					{
						if ((int)card[u].GG <= 0)
						{
							// A slot whose GG is already collected is removed instead, and all
							// slots are redrawn.
							TrTime.Remove(TrTime[selectindex]);
							StartCoroutine(timeSet ());
							GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
							return;
						}
						TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Button").gameObject.SetActive(true);
						TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + card[u].GG;
					}
					GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
				}
				else
				{
					Gemlesspopup.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Stops the selected slot's training without reward. The entry is removed and the card's Start
	/// and End are cleared, so timeSet will drop it unless GG is above zero. The slot's widgets are
	/// reset at once, and a full redraw follows 0.1 seconds later through ReflashUI, which moves
	/// later entries up into the freed slot.
	/// </summary>
	public void CancelTraining()
	{
		for (int u = 0; u < card.Count; u ++) 
		{
			if ((int)card[u].id == (int)TrTime[selectindex].rc.id)
			{
				TrTime.Remove(TrTime[selectindex]);
				card[u].Start = 0;
				card[u].End = 0;
				
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Texture").GetComponent<UITexture>().mainTexture = null;
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Name/Label").GetComponent<UILabel>().text = string.Empty;
				
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Progress Bar").GetComponent<UISlider>().value = 1f;
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Progress Bar/Default").gameObject.SetActive(true);
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Progress Bar/Time").gameObject.SetActive(false);
				TableTraining.transform.FindChild("TrItem_0" + (selectindex+1) + "/Button").gameObject.SetActive(false);
				
				ct = ReflashUI(0.1f);
				StartCoroutine(ct);
			
				return;
			}
		}

	}
	
	public GameObject MaxTraining;

	public IEnumerator SelectObj;
	// Counts GenCard calls, so that only the latest one goes on to build the list.
	int lastGenCard;
	public GameObject Gemtrainingpopup;
	/// <summary>
	/// Zero-based slot chosen by OpenPopup and used by GemTraining and CancelTraining.
	/// </summary>
	int selectindex;
	/// <summary>
	/// Reads the slot number after the underscore in obj's name, so a name ending in _03 selects
	/// index 2. It acts only on a slot that exists and has an End above zero. The gem popup is
	/// shown and time is paused only when the card's GG is 0, but the Now button and its price are
	/// updated either way, using the same cost rule as GemTraining.
	/// </summary>
	public void OpenPopup(GameObject obj)
	{
		selectindex = System.Convert.ToInt32(obj.name.Split('_')[1]) - 1;
		if (TrTime.Count > selectindex && TrTime[selectindex].rc.End > 0)
		{			
			if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find (x => (int)x.id == (int)TrTime[selectindex].rc.id).GG == 0)
			{
				Gemtrainingpopup.SetActive(true);
				Time.timeScale = 0;
			}
			double limittime = (int)TrTime[selectindex].rc.End - logintimestack;
				
			int m = (int)(limittime/60) + 1;
			Debug.Log(m);
			if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem >= (m * 10))
			{
				Gemtrainingpopup.transform.FindChild("Window/Now").GetComponent<UIButton>().isEnabled = true;
				Gemtrainingpopup.transform.FindChild("Window/Now/Gem").GetComponent<UILabel>().text = "-" + (m * 10);
			}
			else
			{
				Gemtrainingpopup.transform.FindChild("Window/Now").GetComponent<UIButton>().isEnabled = false;
				Gemtrainingpopup.transform.FindChild("Window/Now/Gem").GetComponent<UILabel>().text = "-" + (m * 10);
			}
		}
	}
	
	public void GetGemUnit(GameObject g)
	{
		// ct stays non-null until the delayed redraw finishes, so taps on any collect button are
		// ignored for the next 0.7 seconds.
		if (ct == null)
		{
			// The button's name carries the one-based slot number after the underscore; GetGem
			// takes it zero-based.
			int index = System.Convert.ToInt32(g.name.Split('_')[1]);
			GameObject rewardeffect = GameObject.Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[7]);
			rewardeffect.SetActive(true);
			rewardeffect.AddComponent<DeleteDelay>().time = 2f;
			rewardeffect.transform.position = g.transform.position;
			StartCoroutine(GetGem(index - 1));
			Debug.Log(index);
			ct = ReflashUI(0.7f);
			StartCoroutine(ct);
		}
	}
	
	/// <summary>
	/// Pending delayed redraw; null when none is waiting.
	/// </summary>
	IEnumerator ct;
	/// <summary>
	/// Waits t seconds, redraws all slots with timeSet, then clears ct so GetGemUnit accepts taps
	/// again.
	/// </summary>
	IEnumerator ReflashUI(float t)
	{
		yield return new WaitForSeconds(t);
		StartCoroutine(timeSet ());
		ct = null;
	}
	
	/// <summary>
	/// A Count above 8 shows MaxTraining instead, so at most nine cards train at once, one per
	/// slot.
	/// </summary>
	public void StartTraining(int id)
	{
		if (TrTime.Count > 8)
		{
			MaxTraining.SetActive(true);
			return;
		}
		StartCoroutine(ResetCard(id));
	}
	/// <summary>
	/// Starts training. Start is the current time, and End adds a base duration for the grade (20,
	/// 60, 180, 540, 1620, 4860 or 14580 seconds) cut by train_time_down's percentage for that
	/// grade; grade 2 at 25 gives 60 - 15 = 45 seconds. A gr outside 1 to 7 leaves End unchanged.
	/// The card must be in card, since Find's result is used directly.
	/// </summary>
	IEnumerator ResetCard(int id)
	{
		RowCard c = card.Find(x => (int)x.id == id);
		c.Start = (int)logintimestack;
		if ((int)c.gr == 1)
		{
			c.End = (int)c.Start + (20 - (int)(20 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade1 / 100)));
		}
		if ((int)c.gr == 2)
		{ 
			c.End = (int)c.Start + (60 - (int)(60 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade2 / 100)));
		}
		if ((int)c.gr == 3)
		{
			c.End = (int)c.Start + (180 - (int)(180 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade3 / 100)));
		}
		if ((int)c.gr == 4)
		{
			c.End = (int)c.Start + (540 - (int)(540 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade4 / 100)));
		}
		if ((int)c.gr == 5)
		{
			c.End = (int)c.Start + (1620 - (int)(1620 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade5 / 100)));
		}
		if ((int)c.gr == 6)
		{
			c.End = (int)c.Start + (4860 - (int)(4860 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade6 / 100)));
		}
		if ((int)c.gr == 7)
		{
			c.End = (int)c.Start + (14580 - (int)(14580 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.train_time_down.grade7 / 100)));
		}
		// The new entry is appended, so it lands in the first empty slot, and the nine slots'
		// pictures, names and stars are redrawn; progress bars are left for FixedUpdate.
		TrData t = new TrData();
		t.index = (int)c.id;
		t.rc = c;
		t.deltatime = 0;
		TrTime.Add(t);	
		
		for (int u = 0; u < 9; u++) 
		{
			if (u < TrTime.Count)
			{
				TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Texture").GetComponent<UITexture>().mainTexture = Resources.Load ("Unit/" + TrTime[u].rc.file) as Texture2D;
				if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().Dialouge.TryGetValue(TrTime[u].rc.id ,out dd))
				{
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Name/Label").GetComponent<UILabel>().text = dd.name;
					for (int i = 0; i < 7; i ++) 
					{					
						if ((i+1) > TrTime[u].rc.gr)
						{
							TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Star" + (i+1)).gameObject.SetActive(false);
						}
						else
						{
							TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Star" + (i+1)).gameObject.SetActive(true);
						}
					}
				}
			}
			else
			{
				TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Texture").GetComponent<UITexture>().mainTexture = null;
				TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Name/Label").GetComponent<UILabel>().text = string.Empty;
				for (int i = 0; i < 7; i ++) 
				{
					TableTraining.transform.FindChild("TrItem_0" + (u+1) + "/Star" + (i+1)).gameObject.SetActive(false);					
				}
			}
		}	
		// The card's tile is removed from the tray. Destroy takes effect at the end of the frame,
		// so the yield lets Reposition lay out the tray without it.
		for (int i = 0; i < Tablecard.transform.childCount; i ++) 
		{
			if ((int)Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().rc.id == id)
			{
				Destroy (Tablecard.transform.GetChild(i).gameObject);
				break;
			}
		}
		yield return null;
		Tablecard.GetComponent<UITable>().Reposition();
		Tablecard.GetComponent<UITable>().Reposition();
		
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
	}
	
	public void SetLoginTime(int t)
	{
		logintime = t;
	}
	
	/// <summary>
	/// Adds the slot card's GG to the user's gems, zeroes GG, then saves both; FixedUpdate removes
	/// the entry on a later step once it sees GG at zero.
	/// </summary>
	IEnumerator GetGem(int index)
	{		
		RowCard rcd = card.Find(x => (int)x.id == TrTime[index].index);
		
		Userinfo gem = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
		gem.Gem += (int)rcd.GG;
		rcd.GG = 0;

		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
		
		yield return null;
	}
	
	/// <summary>
	/// Does nothing but log when the device reports no network. Otherwise it reloads card and keeps
	/// one entry for each card that is training (Start above 0) or holds GG, updating existing
	/// entries in place and appending new ones; entries for all other cards are dropped. It then
	/// redraws the nine slots in entry order.
	/// </summary>
	IEnumerator timeSet()
	{		
		switch(Application.internetReachability)
		{
		case NetworkReachability.NotReachable:
			Debug.Log("not connect");
			break;
		default:
			card = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();
			for (int j = 0; j < card.Count; j++) 
			{
				if ((int)card[j].Start > 0 || (int)card[j].GG > 0)
				{					
					TrData tf = TrTime.Find(x => x.index == (int)card[j].id);
					if (tf != null)
					{
						tf.index = (int)card[j].id;
						tf.rc = card[j];
					}
					else
					{
						TrData t = new TrData();
						t.index = (int)card[j].id;
						t.rc = card[j];
						t.deltatime = 0;
						TrTime.Add(t);						
					}
				}
				else
				{
					TrData tf = TrTime.Find(x => x.index == (int)card[j].id);
					if (tf != null)
					{
						TrTime.Remove(tf);						
					}
				}
			}
			// Stars are cleared first, so a slot whose name lookup fails shows none.
			for (int j = 0; j < 9; j++) 
			{
				for (int i = 0; i < 7; i ++) 
				{
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Star" + (i+1)).gameObject.SetActive(false);					
				}
				if (j < TrTime.Count)
				{
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Texture").GetComponent<UITexture>().mainTexture = Resources.Load ("Unit/" + TrTime[j].rc.file) as Texture2D;
		 
					if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().Dialouge.TryGetValue(TrTime[j].rc.id ,out dd))
					{
						TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Name/Label").GetComponent<UILabel>().text = dd.name;
						for (int i = 0; i < 7; i ++) 
						{					
							if ((i+1) > TrTime[j].rc.gr)
							{
								TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Star" + (i+1)).gameObject.SetActive(false);
							}
							else
							{
								TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Star" + (i+1)).gameObject.SetActive(true);
							}
						}
						// A card with Start 0 and GG above zero has finished and not been
						// collected, so its collect button shows the GG amount.
						if (TrTime[j].rc.Start == 0 && TrTime[j].rc.GG > 0)
						{
							TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Button").gameObject.SetActive(true);
							TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Button/Label").GetComponent<UILabel>().text = "x " + TrTime[j].rc.GG;
						}
						else
						{
							TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Button").gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// Empty slots get a full bar with the default label and no button.
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Texture").GetComponent<UITexture>().mainTexture = null;
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Name/Label").GetComponent<UILabel>().text = string.Empty;
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Progress Bar").GetComponent<UISlider>().value = 1;
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Progress Bar/Default").gameObject.SetActive(true);
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Progress Bar/Time").gameObject.SetActive(false);
					TableTraining.transform.FindChild("TrItem_0" + (j+1) + "/Button").gameObject.SetActive(false);
				}
			}
			break;
		}
		yield break;
	}
	
	public void MasterTraining()
	{
		Debug.Log(selectcard.id);
	}

	bool SelectCard;

	int CreateCardcount;
	/// <summary>
	/// reflash is set true just before the test, so with a grade already chosen the tray is always
	/// rebuilt; with none chosen, grade 1 is selected through CardGen.
	/// </summary>
	public void OnEnable()
	{	
		reflash = true;
		StartCoroutine(timeSet ());
		if (SelectCardGrade == 0)
		{
			CardGen (1);
		}
		else if (reflash == true)
		{
			StartCoroutine(GenCard (SelectCardGrade));
			reflash = false;
		}
		ScrollBar.GetComponent<UIScrollBar>().value = 0;
	}
	
	/// <summary>
	/// Maps a tab label, in either of its two forms, to grades 1 to 7; any other text is ignored.
	/// </summary>
	public void CardGenLabel(GameObject le)
	{
		Debug.Log(le.GetComponent<UILabel>().text);
		switch (le.GetComponent<UILabel>().text)
		{
		case "1성":
		case "1Star":
			CardGen (1);
			break;
		case "2성":
		case "2Star":
			CardGen (2);
			break;
		case "3성":
		case "3Star":
			CardGen (3);
			break;
		case "4성":
		case "4Star":
			CardGen (4);
			break;
		case "5성":
		case "5Star":
			CardGen (5);
			break;
		case "6성":
		case "6Star":
			CardGen (6);
			break;
		case "7성":
		case "7Star":
			CardGen (7);
			break;
		}
	}
	
	/// <summary>
	/// Rebuilds the tray only when the grade changes, so tapping the current tab again does
	/// nothing.
	/// </summary>
	public void CardGen(int gen)
	{
		if (SelectCardGrade != gen)
		{
			SelectCardGrade = gen;
			StartCoroutine(GenCard (gen));
		}
	}
	
	/// <summary>
	/// Each stage waits a frame and then checks that no newer GenCard has started, so rapid tab
	/// switches build only the last grade. The old tiles are destroyed and a frame passes so they
	/// are gone before new ones are added. Any running CreateCard chain is stopped before a new one
	/// starts from index 0.
	/// </summary>
	IEnumerator GenCard(int grade)
	{		
		int call = ++lastGenCard;
		yield return null;
		if (call != lastGenCard)
			yield break;
		gradecard = FindAll_grade(grade);
		
		int a = Tablecard.transform.childCount;
		for (int i = 0; i < a; i++) {
			Destroy (Tablecard.transform.GetChild(i).gameObject);
		}
		yield return null;		
		if (call != lastGenCard)
			yield break;
		ScrollBar.GetComponent<UIScrollBar>().value = 0;
		CreateCardcount = 0;
		SelectCard = false;
		if (SelectObj != null)
			StopCoroutine(SelectObj);
		SelectObj = CreateCard(gradecard);
		StartCoroutine(SelectObj);
	}
	
	/// <summary>
	/// Handles the card at CreateCardcount, then starts a fresh coroutine for the next index and
	/// stores it in SelectObj, so the live link of the chain is always the one GenCard can stop. A
	/// tile is made only for a card with count above 0, Start of 0 or less, and lv below Mlv; each
	/// made tile waits one frame before Reposition. After the last card a final Reposition runs.
	/// </summary>
	IEnumerator CreateCard(List<RowCard> gradecard)
	{
		if (CreateCardcount < gradecard.Count)
		{		
			if (gradecard[CreateCardcount].count > 0 && gradecard[CreateCardcount].Start <= 0)
			{
				if (gradecard[CreateCardcount].gr < 7)
				{
					if (gradecard[CreateCardcount].lv < gradecard[CreateCardcount].Mlv)
					{
						GameObject obj = (GameObject)Instantiate(Resources.Load("card_unit"));
						obj.transform.parent = Tablecard.transform;
						obj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
						// The x position steps by 102 per index, skipped cards included, so index
						// 2 gives 255; Reposition then lays the tiles out.
						obj.transform.localPosition = new Vector3(51 + ((CreateCardcount) * 102) , 60.25f, 1);
						obj.transform.FindChild("Enchant").gameObject.SetActive(false);
						obj.transform.FindChild("Level").gameObject.SetActive(false);
						// The master marker stays only for cards with re set, and stars 1 to gr
						// are switched on.
						if ((bool)gradecard[CreateCardcount].re == false)
						{
							obj.transform.FindChild("master").gameObject.SetActive(false);
						}
						for (int i = 1; i < gradecard[CreateCardcount].gr + 1; i ++) {
							obj.transform.FindChild("Star" + i).gameObject.SetActive(true);
							
						}
						obj.GetComponent<Cardinfo> ().SetCardInfo (gradecard[CreateCardcount]);		
						
						if (SelectCard == false)
							SelectCard = true;
						yield return null;
						Tablecard.GetComponent<UITable>().Reposition();
					}
				}
				else
				{
					if (gradecard[CreateCardcount].lv < gradecard[CreateCardcount].Mlv)
					{
						GameObject obj = (GameObject)Instantiate(Resources.Load("card_unit"));
						obj.transform.parent = Tablecard.transform;
						obj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
						obj.transform.localPosition = new Vector3(51 + ((CreateCardcount) * 102) , 60.25f, 1);
						obj.transform.FindChild("Enchant").gameObject.SetActive(false);
						obj.transform.FindChild("Level").gameObject.SetActive(false);
						if ((bool)gradecard[CreateCardcount].re == false)
						{
							obj.transform.FindChild("master").gameObject.SetActive(false);
						}
						for (int i = 1; i < gradecard[CreateCardcount].gr + 1; i ++) {
							obj.transform.FindChild("Star" + i).gameObject.SetActive(true);							
						}
						obj.GetComponent<Cardinfo> ().SetCardInfo (gradecard[CreateCardcount]);		
						
						if (SelectCard == false)
							SelectCard = true;
						yield return null;
						Tablecard.GetComponent<UITable>().Reposition();
					}
				}
			}
			CreateCardcount++;
			SelectObj = CreateCard(gradecard);
			StartCoroutine(SelectObj);
		}
		else
		{
			yield return null;
			Tablecard.GetComponent<UITable>().Reposition();
		}
	}
}
