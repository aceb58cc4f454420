/*
 * Drives the card evolution screen: OnEnable reads the selected card from gamemgr.rc, fills the
 * star rows, previews the next grade and prices both actions from the card's grade minus a relic
 * discount. CardGen then lists candidate material cards of the same grade, building them one per
 * frame through chained CreateCard coroutines. GenCard numbers each call so a newer call stops an
 * older one. Enchant and Random_ act only on the first press after OnEnable. Each spends gold,
 * consumes the selected card and the material set through SetMtl, adds the next-grade card to the
 * owned list, saves, and rebuilds the list.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class EvolutionUnit : MonoBehaviour {
	public GameObject ScrollBar;
	public GameObject Tablecard;
	public GameObject Left;
	public GameObject Right;
	public GameObject unitmain;
	public GameObject Btn;
	public GameObject Btn_Random;
	IEnumerator coroutineCard = null;
	// Counts GenCard calls, so that only the latest one goes on to build the list.
	int lastGenCard;
	/// <summary>
	/// Base gold cost for the current grade, set by OnEnable; Random_ pays it once, Enchant pays it
	/// three times.
	/// </summary>
	int enchantValue;
	/// <summary>
	/// Set to 1 by OnEnable; Enchant and Random_ decrement it and act only when it reaches 0, so
	/// later presses do nothing until the screen is enabled again.
	/// </summary>
	private int buttonPush = 1;
	RowCard rcmtl = null;
	public static List<RowCard> gradecard = new List<RowCard>(256);
	RowCard rcdata = null;
	RowCard befor_rcdata = null;
	int CreateCardcount = 0;
	bool SelectCard = false;
	
	/// <summary>
	/// Material card for the next evolution; EnchantEffect and RandomEffect look it up by id, so it
	/// must be set before either runs.
	/// </summary>
	public void SetMtl(RowCard r){ rcmtl = r; }
	
	/// <summary>
	/// Owned cards whose id lies strictly inside the 1000-wide band for the grade, e.g. find = 2
	/// gives value = 3000 and keeps ids 2001 to 2999.
	/// </summary>
	public List<RowCard> FindAll_grade(int find)
	{
		int value = (find + 1) * 1000;
		return GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().GetMyCard().FindAll ( delegate(RowCard x) {
			return x.id < value && x.id > value - 1000;
		});
	}
	
	void Start () {}
	public void OnEnable(){
		// Buttons start disabled and the press counter is re-armed each time the screen opens.
		Btn.GetComponent<UIButton>().isEnabled = false;
		Btn_Random.GetComponent<UIButton>().isEnabled = false;
		buttonPush = 1;
		rcdata = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().rc;
		
		Left.transform.FindChild("Unitimage").gameObject.SetActive(true);
		Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + rcdata.con;
		Right.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + "0";
		Right.transform.FindChild("Unitimage").gameObject.SetActive(true);
		Right.transform.FindChild("Unitimage/question").gameObject.SetActive(true);
		
		// Star sprites are numbered 1 to 7; all are hidden first so a lower-grade card shows no
		// leftover stars.
		for(int i = 1; i < 8; i++)
		{
			transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = false;
			transform.FindChild("card_next/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
		}
		
		for(int i = 1; i < (int)rcdata.gr + 1; i++)
		{
			transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = true;
		}
		
		// The preview shows one star more than the current card, e.g. gr = 3 lights Star1 to Star3
		// on "card" and Star1 to Star4 on "card_next".
		for(int i = 1; i < (int)rcdata.gr + 2; i++)
		{
			transform.FindChild("card_next/Unitimage/Star" + i).GetComponent<UISprite>().enabled = true;
		}
		
		for(int i = 1; i < 8; i++)
		{
			transform.FindChild("card_Stuff/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
		}
		
		CardGen((int)rcdata.gr);
		
		Left.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + rcdata.file) as Texture2D;
		Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = null;
		
		transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
		transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
		
		ScrollBar.GetComponent<UIScrollBar>().value = 0;
		
		// Cost is a base that doubles per grade, reduced by that grade's relic percentage, e.g. gr
		// = 3 with grade4 = 10 gives 200000 - 20000 = 180000. A grade outside 1 to 5 leaves the
		// cost at 0.
		int value = 0;
		
		if(rcdata.gr == 1)
		{
			value = 50000;
			value -= (int)(50000f * ((float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.evolution_gold_down.grade2 / 100f));
		}
		if(rcdata.gr == 2)
		{
			value = 100000;
			value -= (int)(100000f * ((float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.evolution_gold_down.grade3 / 100f));
		}
		if(rcdata.gr == 3)
		{
			value = 200000;
			value -= (int)(200000f * ((float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.evolution_gold_down.grade4 / 100f));
		}
		if(rcdata.gr == 4)
		{
			value = 400000;
			value -= (int)(400000f * ((float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.evolution_gold_down.grade5 / 100f));
		}
		if(rcdata.gr == 5)
		{
			value = 800000;
			value -= (int)(800000f * ((float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.evolution_gold_down.grade6 / 100f));
		}
		
		enchantValue = value;
		// The random button shows the base cost and the enchant button three times it, e.g. 180000
		// and 540000 shown with thousands separators.
		transform.FindChild("Button_Random/Value").GetComponent<UILabel>().text = string.Format ("{0:n0}", value) + " Gold";
		transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text = string.Format ("{0:n0}", value * 3) + " Gold";
		transform.FindChild("info/StarGrade").GetComponent<UILabel>().text = rcdata.gr.ToString();
	}
	
	public void CardGen(int gen){
		StartCoroutine(GenCard(gen));
	}
	
	/// <summary>
	/// Every call takes a new number from lastGenCard; after each yield, a call that is no longer
	/// the latest quits, so only the last request rebuilds the table.
	/// </summary>
	IEnumerator GenCard(int grade)
	{
		int call = ++lastGenCard;
		yield return 0;
		gradecard = FindAll_grade(grade);
		int count = Tablecard.transform.childCount;
		
		// Stops the material-card chain already running so it cannot add cards to the table while
		// it is cleared.
		if(coroutineCard != null)
			StopCoroutine(coroutineCard);
		
		yield return 0;
		if (call != lastGenCard)
			yield break;
		// Children are destroyed using the count read earlier; Unity defers Destroy to the end of
		// the frame, so GetChild(i) stays valid through the loop.
		for(int i = 0; i < count; ++i)
		{
			Destroy( Tablecard.transform.GetChild(i).gameObject );
		}
		
		yield return 0;
		if (call != lastGenCard)
			yield break;
		ScrollBar.GetComponent<UIScrollBar>().value = 0;
		CreateCardcount = 0;
		SelectCard = false;
		coroutineCard = CreateCard (gradecard);
		StartCoroutine(coroutineCard);
	}
	
	/// <summary>
	/// Handles one index, CreateCardcount, then starts a fresh coroutine for the next index and
	/// stores it in coroutineCard so GenCard can stop the chain. A frame passes only after a card
	/// is built, so skipped entries chain on at once.
	/// </summary>
	IEnumerator CreateCard(List<RowCard> gradecard)
	{
		if(CreateCardcount < gradecard.Count)
		{
			// A card qualifies as material only if it is not the card being evolved, is level 30
			// or higher, has con 5 or more and at least one copy.
			if(rcdata.id != gradecard[CreateCardcount].id && gradecard[CreateCardcount].lv >= 30 
			   && gradecard[CreateCardcount].con >= 5 && gradecard[CreateCardcount].count > 0)
			{
				GameObject obj = Instantiate(Resources.Load ("carde")) as GameObject;
				obj.transform.parent = Tablecard.transform;
				obj.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
				// X is spaced by the list index, so skipped entries leave gaps before the table
				// repositions.
				obj.transform.localPosition = new Vector3((51f + (CreateCardcount * 102)),  60.25f, 1f);
				obj.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);
				
				for(int i = 1; i < (int)gradecard[CreateCardcount].gr+1; i++)
				{
					obj.transform.FindChild("Star" + i).gameObject.SetActive(true);
				}
				
				// The first qualifying card is selected as material automatically.
				if(!SelectCard)
				{
					SelectCard = true;
					obj.GetComponent<Cardinfo>().SelectMatEvo();
				}
				
				Tablecard.GetComponent<UITable>().Reposition();
				yield return 0;
			}
			CreateCardcount++;
			coroutineCard = CreateCard (gradecard);
			StartCoroutine(coroutineCard);
		}
		else
		{
			yield return 0;
			Tablecard.GetComponent<UITable>().Reposition();
		}
	}
	
	/// <summary>
	/// Enchant path: checks the evolving card and gold, pays three times the base cost, consumes
	/// both cards and grants the card whose id is 1000 higher, i.e. the same slot one grade up.
	/// </summary>
	IEnumerator EnchantEffect() {
		List<RowCard> carddata = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().GetMyCard();
		RowCard r = carddata.Find(delegate(RowCard x) { return x.id == rcdata.id; });
		int count = carddata.IndexOf(r);
		
		yield return 0;
		// Needs con 5 or more, Mt set, and enough gold; otherwise the else branch shows the
		// low-gold popup.
		if( carddata[count].con >= 5 && carddata[count].Mt == true && 
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().uidata.Gold >= enchantValue * 3)
		{
			Userinfo uitmp = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().uidata;
			uitmp.Gold -= enchantValue * 3;
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().SaveUserInfo();
			
			GameObject obj = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
			obj.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			GameObject objdel2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[9]);
			objdel2.SetActive(true);
			
			// The evolving card loses a copy only when it has one, and is reset to level 1, con 0
			// and Mt false.
			if(carddata[count].count > 0)
			{
				carddata[count].count--; 
				carddata[count].lv = 1;
				carddata[count].Mt = false;
				carddata[count].con = 0;
			}
			
			r = carddata.Find(delegate(RowCard x) { return x.id == rcmtl.id; });
			count = carddata.IndexOf(r);
			// The material card is decremented without a count check.
			carddata[count].count--;
			carddata[count].lv = 1; 
			carddata[count].Mt = false; 
			carddata[count].con = 0;
			
			// Id + 1000 maps to the next grade band of FindAll_grade, e.g. 2005 becomes 3005; an
			// owned copy gets its count raised, else the row from cardtable is added with count 1.
			r = carddata.Find(delegate(RowCard x) { return x.id == rcdata.id + 1000; });
			if(r != null)
			{
				int tmpcount = carddata.IndexOf(r);
				carddata[tmpcount].count++;
			}
			else
			{
				RowCard inputdata = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<cardtable>().GetRowList().Find
					(delegate(RowCard x) { return x.id == rcdata.id + 1000; });
				inputdata.count = 1;
			    carddata.Add (inputdata);
				r = inputdata;
			}
			// Rebuilds the material list for the same grade, since the consumed cards may no
			// longer qualify.
			StartCoroutine(GenCard((int)rcdata.gr));
			
			transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
			transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
			transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
			transform.FindChild("card/Unitimage").gameObject.SetActive(false);
			for(int i=1; i<8; i++)
				transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = false;
			for(int i = 1; i < 8; i++)
				transform.FindChild("card_Stuff/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
			
			// Clears the material slot and the main card view, then flags the unit list to refresh
			// before the cards are saved.
			unitmain.GetComponent<UnitSelect>().reflash = true;
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().SaveCard();
			
			yield return new WaitForSeconds(1.0f);
			GameObject objdel = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[2]);
			objdel.SetActive(true);
			// r holds the next-grade card, owned before or just added.
			Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + r.file) as Texture2D;
			Right.transform.FindChild("Unitimage/question").gameObject.SetActive(false);
			
			//변신시 이벤트 메시지 검사
			if (rcdata.gr > 5) {
				string eventName = "cardEvent";
				Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
				eventAttributes.Add("evolve", (int)rcdata.gr);
				eventAttributes.Add("cardIndex", (int)rcdata.id);
				AnalyticsResult ar = UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventAttributes);
				Debug.Log ("Unity Analytics : " + ar);
			}
		}
		else
		{
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
			Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count].con;
		}
	}
	
	public void Enchant(){
		buttonPush--;
		if(buttonPush == 0)
		{
			Btn.GetComponent<UIButton>().isEnabled = false;
			Btn_Random.GetComponent<UIButton>().isEnabled = false;
			StartCoroutine(EnchantEffect());
		}
	}
	
	/// <summary>
	/// Random path: same checks and card resets as EnchantEffect but costs the base gold once.
	/// result picks gambleGrade or gambleGradeRandom from gamemgr for grade gr + 1.
	/// </summary>
	IEnumerator RandomEffect(bool result) {
		List<RowCard> carddata = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().GetMyCard();
		RowCard r = carddata.Find(delegate(RowCard x) { return x.id == rcdata.id; });
		int count = carddata.IndexOf(r);
		
		yield return 0;
		if( carddata[count].con >= 5 && carddata[count].Mt == true && 
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().uidata.Gold >= enchantValue)
		{
			Userinfo uitmp = GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().uidata;
			uitmp.Gold -= enchantValue;
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().SaveUserInfo();
			
			GameObject objdel1 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
			objdel1.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			GameObject objdel2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[9]);
			objdel2.SetActive(true);
			
			if(carddata[count].count > 0)
			{
				carddata[count].count--;
				carddata[count].lv = 1;
				carddata[count].con = 0;
				carddata[count].Mt = false;
			}
			
			r = carddata.Find(delegate(RowCard x) { return x.id == rcmtl.id; });
			count = carddata.IndexOf(r);
			
			carddata[count].count--;
			carddata[count].lv = 1;
			carddata[count].con = 0;
			carddata[count].Mt = false;
			
			RowCard inputdata;
			if(result == false) 
			{
				inputdata = GameObject.FindGameObjectWithTag
					( "GameRoot" ).GetComponent<gamemgr>().gambleGrade((int)rcdata.gr+1);
			}
			else 
			{
				inputdata = GameObject.FindGameObjectWithTag
					( "GameRoot" ).GetComponent<gamemgr>().gambleGradeRandom((int)rcdata.gr+1);
			}
			// The drawn card's count is raised if already owned; otherwise it is added with count
			// 1.
			r = carddata.Find(delegate(RowCard x) { return x.id == inputdata.id; });
			if(r != null)
			{
				int tmpcount = carddata.IndexOf(r);
				carddata[tmpcount].count++;
			}
			else
			{
				inputdata.count = 1;
			    carddata.Add (inputdata);
			}
			unitmain.GetComponent<UnitSelect>().reflash = true;
			// The list is rebuilt for the grade below the drawn card.
			StartCoroutine(GenCard((int)(inputdata.gr-1)));
			
			transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
			transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
			transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
			transform.FindChild("card/Unitimage").gameObject.SetActive(false);
			for(int i=1; i<8; i++)
				transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = false;
			for(int i = 1; i < 8; i++)
				GameObject.Find("card_Stuff/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
			
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().SaveCard();
			
			yield return new WaitForSeconds(1.0f);
			GameObject objdel = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[2]);
			objdel.SetActive(true);
			Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + inputdata.file) as Texture2D;
			Right.transform.FindChild("Unitimage/question").gameObject.SetActive(false);
		}
		else
		{
			GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
			Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count].con;
		}
	}
	
	/// <summary>
	/// Rolls 0 to 100 against 95 minus the grade's relic bonus, e.g. bonus 5 gives threshold 90: a
	/// roll of 90 or more runs RandomEffect(false), anything lower RandomEffect(true).
	/// </summary>
	public void Random_(){
		buttonPush--;
		if(buttonPush == 0)
		{
			Btn.GetComponent<UIButton>().isEnabled = false;
			Btn_Random.GetComponent<UIButton>().isEnabled = false;
			// Only grades 1 to 5 start a coroutine; for any other grade the buttons stay disabled
			// and nothing runs.
			if(rcdata.gr == 1)
			{
				if(Random.value * 100f >= 95f - (float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.mutant_chance_up.grade2)
				{
					StartCoroutine(RandomEffect(false));
				}
				else
				{
					StartCoroutine(RandomEffect(true));
				}
			}
			if(rcdata.gr == 2)
			{
				if(Random.value * 100f >= 95f - (float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.mutant_chance_up.grade3)
				{
					StartCoroutine(RandomEffect(false));
				}
				else
				{
					StartCoroutine(RandomEffect(true));
				}
			}
			if(rcdata.gr == 3)
			{
				if(Random.value * 100f >= 95f - (float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.mutant_chance_up.grade4)
				{
					StartCoroutine(RandomEffect(false));
				}
				else
				{
					StartCoroutine(RandomEffect(true));
				}
			}
			if(rcdata.gr == 4)
			{
				if(Random.value * 100f >= 95f - (float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.mutant_chance_up.grade5)
				{
					StartCoroutine(RandomEffect(false));
				}
				else
				{
					StartCoroutine(RandomEffect(true));
				}
			}
			if(rcdata.gr == 5)
			{
				if(Random.value * 100f >= 95f - (float)GameObject.FindGameObjectWithTag( "GameRoot" ).GetComponent<gamemgr>().relic_point.mutant_chance_up.grade6)
				{
					StartCoroutine(RandomEffect(false));
				}
				else
				{
					StartCoroutine(RandomEffect(true));
				}
			}
		}
	}
}
