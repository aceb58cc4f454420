/*
 * Runs the reborn step for the selected card, paid for with a reborn ticket, gems or gold.
 * OnEnable reads the chosen card and user info from gamemgr, draws both card previews and computes
 * the gold Cost. Enchant or Enchant100 then starts EnchantEffect, which edits the card list,
 * deducts currency, saves and flags UnitSelect to refresh. The ui, Cost and rcdata values set in
 * OnEnable are read later, so the panel must be enabled before either button method runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;

public class RebornUnit : MonoBehaviour {

	public GameObject Left;
	public GameObject Right;
	public GameObject Count;
	public RowCard rcdata;
	public GameObject Btn;
	public GameObject unitmain;

	public GameObject QuestionPopup;
	public GameObject ResultPopup;
	public GameObject Value;

	Userinfo ui;
	int Cost;
	RowCard r;

	int buttonPush = 1;

	public void OnEnable(){
		// The button starts disabled and is turned back on at the end only if gold covers Cost.
		Btn.GetComponent<UIButton> ().isEnabled = false;

		rcdata = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().rc;
		Left.transform.FindChild ("Unitimage/EGrade").GetComponent<UILabel> ().text = "+" + rcdata.con;
		Right.transform.FindChild ("Unitimage/EGrade").GetComponent<UILabel> ().text = "+" + 0;

		// All seven stars are hidden first; the current card then lights one per grade (gr 3
		// lights Star1 to Star3), and the next card lights only Star1.
		for (int i=1; i<8; i++) {
			transform.FindChild ("card/Star" + i).GetComponent<UISprite> ().enabled = false;
			transform.FindChild ("card_next/Unitimage/Star" + i).GetComponent<UISprite> ().enabled = false;
		}

		for (int i=1; i<rcdata.gr+1; i++) {
			transform.FindChild ("card/Star" + i).GetComponent<UISprite> ().enabled = true;
		}
		for (int i=1; i<2; i++) {
			transform.FindChild ("card_next/Unitimage/Star" + i).GetComponent<UISprite> ().enabled = true;
		}

		Left.transform.FindChild ("Unitimage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Unit/" + rcdata.file) as Texture2D;
		Right.transform.FindChild ("Unitimage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Unit/" + rcdata.file) as Texture2D;

		// User info is reloaded before uidata is read, so the ticket count and gold check use the
		// saved values.
		GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().LoadUserInfo ();
		ui = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata;

		Count.GetComponent<UILabel> ().text = ui.Reborn.ToString ();
		// reborn_gold_down is a percent discount off 1,000,000 gold; with 20 the cost is 1,000,000
		// - 200,000 = 800,000.
		Cost = 1000000 - (int)((float)1000000 * ((float)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().relic_point.reborn_gold_down/100));
		Value.GetComponent<UILabel> ().text = string.Format ("{0:n0}", Cost) + "G";
		if (GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold < Cost) {
			Btn.GetComponent<UIButton> ().isEnabled = false;
		} else {
			Btn.GetComponent<UIButton> ().isEnabled = true;
		}
	}


	IEnumerator EnchantEffect(int GemCost)
	{
		List<RowCard> carddata = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyCard ();

		RowCard r2 = carddata.Find (
			delegate(RowCard x) {
				return x.id == rcdata.id;
			}
		);
		int count2 = carddata.IndexOf (r2);

		yield return null;

		// A GemCost of 0 means a reborn ticket pays, which skips the gem check; any gem price
		// above the gem count opens ResultPopup.
		if (ui.Gem < GemCost && GemCost>0) {
			if (ui.Gem < GemCost) {
				ResultPopup.SetActive (true);
			}
		} else {
			// The reset only happens for a card at con 10 or more with Mt set; otherwise no
			// currency or ticket is deducted but the analytics events below still fire.
			if (carddata [count2].con >= 10 && carddata [count2].Mt == true) {
				if(GemCost==0){
					// Ticket path: spends one reborn ticket and shows the new count on the label.
					transform.FindChild ("Unitimage/Count").GetComponent<UILabel> ().text = "x" + (ui.Reborn-=1);
				}
				GameObject go = Instantiate (GameObject.Find ("EffectPos").GetComponent<EffectMgr> ().effect [0]);
				go.SetActive (true);

				// The chosen card loses one copy and has lv, Mt and con reset, but only while it
				// still has a copy.
				if (carddata [count2].count > 0) {
					carddata [count2].count--;
					carddata [count2].lv = 1;
					carddata [count2].Mt = false;
					carddata [count2].con = 0;
				}
				// The result card has an id 5000 lower (5012 gives 12); an owned copy gains one
				// count, otherwise the row from cardtable is added with count 1.
				r = carddata.Find (
					delegate(RowCard x) {
						return x.id == rcdata.id -5000;
					}
				);
				if (r != null) {
					int count = carddata.IndexOf (r);
					carddata [count].count++;
				} else {
					RowCard inputdata = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<cardtable> ().GetRowList ().Find (
						delegate(RowCard x) {
							return x.id == rcdata.id -5000;
						}
					);
					inputdata.count = 1;
					carddata.Add (inputdata);
				}
				// Every card sharing the same ui value and below grade 7 has its progress reset.
				List<RowCard> rclist = carddata.FindAll (
					delegate(RowCard x) {
						return x.ui == rcdata.ui;
					}
				);
				for (int i=0; i<rclist.Count; i++) {
					if (rclist [i].gr < 7) {
						carddata [carddata.IndexOf (rclist [i])].con = 0;
						carddata [carddata.IndexOf (rclist [i])].lv = 1;
						carddata [carddata.IndexOf (rclist [i])].GG = 0;
						carddata [carddata.IndexOf (rclist [i])].Mlv = 30;
						carddata [carddata.IndexOf (rclist [i])].Mt = false;
						carddata [carddata.IndexOf (rclist [i])].re = false;
					}
				}
				// Gold is charged Cost on every payment path; gems are charged only when GemCost
				// is above 0.
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem -= GemCost;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold -= Cost;
				// UnitSelect is flagged to redraw, and user info and cards are saved.
				unitmain.GetComponent<UnitSelect> ().reflash = true;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveCard ();

				yield return new WaitForSeconds (1);
				GameObject go2 = Instantiate (GameObject.Find ("EffectPos").GetComponent<EffectMgr> ().effect [2]);
				go2.SetActive (true);
			}

			Dictionary<string, object> parameters;
			AnalyticsResult ar;

			string eventName = "consumeGem";
			parameters = new Dictionary<string, object> ();
			parameters.Add ("gemCounts", GemCost);
			parameters.Add ("whereConsume", "buyrebirth");
			parameters.Add ("gold", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gold);
			parameters.Add ("gem", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem);
			parameters.Add ("ticket", (int)GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Ticket);
			ar = Analytics.CustomEvent (eventName, parameters);
			Debug.Log ("Unity Analytics : " + ar);

			string eventName2 = "cardEvent";
			parameters = new Dictionary<string, object> ();
			parameters.Add ("rebirth", (int)rcdata.gr);
			parameters.Add ("cardIndex", (int)rcdata.id);
			ar = Analytics.CustomEvent (eventName2, parameters);
			Debug.Log ("Unity Analytics : " + ar);

			// The button stays disabled after each attempt that passed the gem check, until
			// OnEnable runs again.
			Btn.GetComponent<UIButton> ().isEnabled = false;
		}
	}


	public void Enchant100 ()
	{
		StartCoroutine (EnchantEffect (100));
	}

	public void Enchant()
	{
		// A reborn ticket is used first; with none, too little gold opens the GoldLess popup,
		// otherwise only QuestionPopup is shown.
		if (ui.Reborn > 0) {
			StartCoroutine (EnchantEffect (0));
		} else if (ui.Gold < Cost) {
			GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GoldLesspopup.SetActive (true);
		} else {
			QuestionPopup.SetActive (true);
		}
	}
}
