/*
 * Builds the scrolling list of the player's owned cards for one star grade, and fills the grade
 * dropdown with the grades the player owns. Choosing a grade goes from CardGenLabel to CardGen to
 * GenCard. GenCard clears the table and starts CreateCard, a self-restarting coroutine that adds
 * one card per frame. The static gradecard list, CreateCardcount and coroutineCard are shared by
 * these steps, so a rebuild must reset them before the next chain starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitSelect : MonoBehaviour {

	public static List<RowCard> gradecard = new List<RowCard>(256);

	public GameObject ScrollBar;
	public int SelectCardGrade;

	public GameObject Tablecard;
	public bool reflash;

	public GameObject PopupButton;

	/// <summary>
	/// A card is of grade find when its id lies strictly between find*1000 and (find+1)*1000. For
	/// find 3, Idx is 4000 and ids 3001 to 3999 match.
	/// </summary>
	public List<RowCard> FindAll_grade(int find)
	{
		int Idx = (find + 1) * 1000;
		return GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr> ().GetMyCard().FindAll(x => x.id < Idx && x.id > Idx - 1000);
	}


	IEnumerator coroutineCard;
	// Counts GenCard calls, so that only the latest one goes on to build the list.
	int lastGenCard;
	int CreateCardcount;
	
	bool SelectCard;

	// Use this for initialization
	void Start () {
		
	}
	/// <summary>
	/// Waits one frame, then lists grades 7 down to 1 in which the player owns at least one card,
	/// labelled in the saved language. Any other language adds no items.
	/// </summary>
	IEnumerator GenGrade()
	{
		yield return null;
		PopupButton.GetComponent<UIPopupList> ().items.Clear ();
		for (int i = 7; i > 0; --i) {
			RowCard r = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().GetMyCard ().Find (x => x.gr == i);
			if (r != null) {
				string lo = ES2.Load<string> ("local.txt?tag=local");
				if (lo == "Korean") {
					PopupButton.GetComponent<UIPopupList> ().items.Add (i + "성");
				}
				if (lo == "English") {
					PopupButton.GetComponent<UIPopupList> ().items.Add (i + "Star");
				}
			}
		}
	}

	/// <summary>
	/// A pending reflash rebuilds the current grade. Otherwise grade 0 means nothing was chosen
	/// yet, so grade 1 is selected. A chosen grade only resumes adding cards if an earlier chain
	/// stopped before the end of the list.
	/// </summary>
	public void OnEnable()
	{
		StartCoroutine (GenGrade ());
		if (reflash) {
			this.StartCoroutine (GenCard (SelectCardGrade));
			reflash = false;
		} else {
			if(SelectCardGrade == 0)
			{
				CardGen(1);
			}
			else
			{
				
				gradecard = FindAll_grade(SelectCardGrade);
				if(CreateCardcount < gradecard.Count)
				{
					StartCoroutine(CreateCard(gradecard));
				}
			}
		}
		ScrollBar.GetComponent<UIScrollBar> ().value = 0;
	}

	public void CardGenLabel(GameObject le)
	{
		Debug.Log (le.GetComponent<UILabel> ().text);
		switch (le.GetComponent<UILabel>().text)
		{
		case "1성":
		case "1Star":
			CardGen(1);
			break;
		case "2성":
		case "2Star":
			CardGen(2);
			break;
		case "3성":
		case "3Star":
			CardGen(3);
			break;
		case "4성":
		case "4Star":
			CardGen(4);
			break;
		case "5성":
		case "5Star":
			CardGen(5);
			break;
		case "6성":
		case "6Star":
			CardGen(6);
			break;
		case "7성":
		case "7Star":
			CardGen(7);
			break;

		}
	}

	public void CardGen(int gen)
	{
		string lo = ES2.Load<string> ("local.txt?tag=local");
		if (lo == "Korean") {
			PopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = gen + "성";
		}
		if(lo == "English")
		{
			PopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = gen + "Star";
		}

		// Rebuilds only when the grade changes, so picking the shown grade again keeps the
		// existing cards.
		if (SelectCardGrade != gen) {
			SelectCardGrade = gen;
			this.StartCoroutine (GenCard (gen));
		}
	}


	IEnumerator  GenCard(int grade)
	{

		string lo = ES2.Load<string> ("local.txt?tag=local");
		if (lo == "Korean") {
			PopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = grade + "성";
		}
		if(lo == "English")
		{
			PopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = grade + "Star";
		}
		// Taking a ticket before the first yield lets a later GenCard call make this one stop at
		// either check below.
		int call = ++lastGenCard;
		yield return null;

		gradecard = FindAll_grade(grade);
		int childcount = Tablecard.transform.childCount;

		if (coroutineCard != null) {
			StopCoroutine (coroutineCard);
		}
		yield return null;
		if (call != lastGenCard)
			yield break;
		// Destroy takes effect at the end of the frame, so the next yield lets the old children go
		// before new ones are added.
		for (int i = 0; i < childcount; ++i) {
			Destroy (Tablecard.transform.GetChild (i).gameObject);
		}
		yield return null;
		if (call != lastGenCard)
			yield break;


		ScrollBar.GetComponent<UIScrollBar> ().value = 0;
		CreateCardcount = 0;
		SelectCard = false;
		coroutineCard = CreateCard (gradecard);
		StartCoroutine (coroutineCard);
	}

	IEnumerator CreateCard(List<RowCard> gradecard)
	{
		// Cards are taken from the end of the list backwards: with 5 cards, CreateCardcount 0 to 4
		// gives indices 4, 3, 2, 1, 0. Cards with count 0 or less are skipped but still advance
		// CreateCardcount.
		int cardindex = gradecard.Count - CreateCardcount - 1;
		if (CreateCardcount < gradecard.Count) {
			if(gradecard[cardindex].count > 0)
			{
				GameObject cardprefeb = Instantiate(Resources.Load("card_unit")) as GameObject;
				cardprefeb.transform.parent = Tablecard.transform;
				cardprefeb.transform.localScale = new Vector3(0.5f,0.5f,1);
				cardprefeb.transform.localPosition = new Vector3(51 + CreateCardcount * 102, 60.25f, 1);
			
				for(int i = 1; i < gradecard[cardindex].gr+1 ; ++i)
				{
					cardprefeb.transform.FindChild("Star" + i).gameObject.SetActive(true);
				}
				
				cardprefeb.GetComponent<Cardinfo>().SetCardInfo(gradecard[cardindex]);
				cardprefeb.transform.FindChild("Enchant").GetComponent<UILabel>().text =  "+" + gradecard[cardindex].con;
				cardprefeb.transform.FindChild("Level").GetComponent<UILabel>().text = "Lv" + gradecard[cardindex].lv;
				cardprefeb.transform.FindChild("master").gameObject.SetActive(false);
				if(!SelectCard)
				{
					SelectCard = true;
					cardprefeb.GetComponent<Cardinfo>().SelectCard();
				}
				Tablecard.GetComponent<UITable>().Reposition();
				yield return null;
			}
			CreateCardcount++;
			// Stores the next step in coroutineCard so GenCard can stop whichever step is current.
			coroutineCard = CreateCard(gradecard);
			StartCoroutine(coroutineCard);
		}
		else
		{
			Tablecard.GetComponent<UITable>().Reposition();
			yield return null;
		}
	}
}
