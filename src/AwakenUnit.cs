/*
 * Runs the awakening screen for the card stored in gamemgr.rc. OnEnable fills the before and after
 * card views, reads the player's awakening items and works out the gold price, enabling the button
 * only when the player can pay it. Enchant and Enchant500 are the button handlers, and both lead
 * into the EnchantEffect coroutine. That coroutine spends an item or 500 gems, moves one copy of
 * the card to the card whose id is 1000 higher, saves the player and card data, plays effects and
 * sends two analytics events. OnEnable must run before either handler, because it sets ui and
 * Cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class AwakenUnit : MonoBehaviour {
	public GameObject Left;
	public GameObject Right;
	public GameObject Value;
	public GameObject Count;
	public RowCard rcdata;
	public GameObject Btn;
	private Userinfo ui;
	
	/// <summary>
	/// Gold price worked out in OnEnable and read later by Enchant and EnchantEffect, so it stays
	/// current only while the screen is enabled.
	/// </summary>
	private int Cost;

	private RowCard r;
	private int buttonPush = 1;

	public GameObject unitmain;

	public GameObject QuestionPopup;
	public GameObject ResultPopup;

	void OnEnable () {
		// The button starts disabled and is switched back on only by the gold check at the end of
		// this method.
		Btn.GetComponent<UIButton>().isEnabled = false;

		rcdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().rc;
		Left.transform.FindChild("Unitimage/EGrade").GetComponent <UILabel>().text = "+" + rcdata.con;
		Right.transform.FindChild("Unitimage/EGrade").GetComponent <UILabel>().text = "+" + 0;
		// All seven stars are hidden first so that no stars from the last card shown stay visible.
		for(int i = 1; i < 8; i++)
		{
			transform.FindChild("card/Star" +i).GetComponent<UISprite> ().enabled = false;
			transform.FindChild("card_next/Unitimage/Star" +i).GetComponent<UISprite>().enabled = false;
		}

		for(int q = 1; q < ((int)rcdata.gr+1); q++)
		{
			transform.FindChild("card/Star" +q).GetComponent<UISprite> ().enabled = true;
		}
		// The next-grade view shows one star more than the current card; for gr 3, the loops light
		// Star1 to Star3 on card and Star1 to Star4 on card_next.
		for(int q = 1; q < ((int)rcdata.gr+2); q++)
		{
			transform.FindChild("card_next/Unitimage/Star" +q).GetComponent<UISprite>().enabled = true;
		}
		
		Left.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+(string)rcdata.file) as Texture2D;
		Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+(string)rcdata.file) as Texture2D;
		
		// User info is reloaded before uidata is read, so the item count and gold reflect the
		// saved values.
		GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().LoadUserInfo();
		ui = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
		Count.GetComponent<UILabel>().text = "x" + ui.Awaken.ToString();
		
		// The relic discount is a percentage off a base of 10,000,000 gold; with awake_gold_down
		// at 5 the price is 10,000,000 - 500,000 = 9,500,000.
		Cost = 10000000-(int)(10000000*((GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.awake_gold_down)/100f));
		
		Value.GetComponent<UILabel>().text = string.Format("{0:n0}",Cost) + "G";
		
		if(GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold < Cost)
		{
			Btn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			Btn.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	
	
	/// <summary>
	/// GemCost is 0 when an awakening item is spent and 500 for the gem purchase. The card is found
	/// again in the player's list by id, so the changes below apply to that list entry.
	/// </summary>
	IEnumerator EnchantEffect(int GemCost)
	{
		List<RowCard> carddata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();
		RowCard r2 = carddata.Find(x => x.id == rcdata.id);
		int count2 = carddata.IndexOf(r2);
		// Waits one frame before checking and changing anything.
		yield return null;
		// The gem shortage popup can appear only for a paid awakening; GemCost 0 always skips this
		// check.
		if((int)(ui.Gem) < GemCost && GemCost > 0)
		{
			
			
			if((int)(ui.Gem) < GemCost)
			{
				ResultPopup.SetActive(true);
			}
			
		}
		else
		{
			// Awakening needs enchant level 10 or more and Mt set; otherwise the item, gold, gems
			// and card data stay untouched.
			if((int)carddata[count2].con >= 10 && carddata[count2].Mt)
			{
				if(GemCost == 0)
				{
					// Pre-decrement makes the label show the new count, so 3 items become "x2".
					transform.FindChild("Unitimage/Count").GetComponent<UILabel>().text = "x" + --ui.Awaken;
				}
				GameObject fy = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
				fy.SetActive(true);
				// One copy leaves the stack and the stack's level, Mt flag and enchant are reset,
				// but only while at least one copy is owned.
				if((int)carddata[count2].count > 0)
				{
					carddata[count2].count --;
					carddata[count2].lv = 1;
					carddata[count2].Mt = false;
					carddata[count2].con = 0;
				}
				// The awakened card has the id plus 1000: an owned entry gains a copy, otherwise
				// the matching row from cardtable is added with count 1.
				r = carddata.Find(x => x.id == rcdata.id+1000);
				if(r != null)
				{
					carddata[carddata.IndexOf(r)].count ++;
				}
				else
				{ 
					RowCard inputdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().GetRowList().Find(x => x.id == rcdata.id + 1000);
					inputdata.count = 1;
					carddata.Add(inputdata);
				}
				
				// Gems and gold are taken from the shared uidata, then user info and cards are
				// both saved before the one-second delay that follows.
				Userinfo save = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
				save.Gem -= GemCost;
				Userinfo save2 = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
				save2.Gold -= Cost;
				
				unitmain.GetComponent<UnitSelect>().reflash = true;
				
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
				
				yield return new WaitForSeconds(1f);
				GameObject fy2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[2]);
				fy2.SetActive(true);
				for(int i=0;i<6;i++)
				{
					Left.transform.FindChild("Star"+(i+1)).gameObject.SetActive(false);
				}
				Left.transform.FindChild("Unitimage").gameObject.SetActive(false);
				string name1 = "consumeGem";

				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("gemCounts",GemCost) ;
				parameters.Add("whereConsume", "buywakeup");
				// These totals are read after the deduction, so the event reports the balances
				// left after paying.
				parameters.Add("gold",(int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold);
				parameters.Add("gem", (int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem);
				parameters.Add("ticket", (int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Ticket);
				UnityEngine.Analytics.AnalyticsResult ar;
					ar = UnityEngine.Analytics.Analytics.CustomEvent(name1, parameters);
					Debug.Log ("Unity Analytics : " + ar);

				string name2 = "cardEvent";
				
				parameters = new Dictionary<string, object>();
				parameters.Add("wakeup",(int)rcdata.gr) ;
				parameters.Add("cardIndex", (int)rcdata.id);


				
				ar = UnityEngine.Analytics.Analytics.CustomEvent(name2, parameters);
				Debug.Log ("Unity Analytics : " + ar);

				// The button is turned off once the awakening succeeds; another attempt needs the
				// screen to be enabled again.
				Btn.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}
	public void Enchant500(){
		StartCoroutine (EnchantEffect (500));
	}
	/// <summary>
	/// A held awakening item is used first. Without one, a gold shortage opens the game's gold
	/// popup, and otherwise QuestionPopup opens and leaves the choice to the player.
	/// </summary>
	public void Enchant()
	{
		if (ui.Awaken > 0) {
			StartCoroutine (EnchantEffect (0));
		} else if (ui.Gold < Cost) {
			GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GoldLesspopup.SetActive (true);
		} else {	
			QuestionPopup.SetActive (true);
		}
		
	}

}
