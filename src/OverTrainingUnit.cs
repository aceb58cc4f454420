/*
 * Runs the screen that over-enchants a unit by consuming a card of the same star grade as
 * material. OnEnable loads the unit from the GameRoot manager, resets the labels and stars, prices
 * the next level and starts building the material list. CardGen and GenCard rebuild that list, and
 * CreateCard adds one card per step by restarting itself. Enchant runs EnchantEffect, which spends
 * gold, uses up one material copy and raises `con`, alongside BtnReflash, which keeps the button
 * off for a moment and then reprices. The coroutines share `rcdata`, `rcmtl`, `Valuedata`,
 * `CreateCardcount`, `SelectCard` and `coroutineCard`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class OverTrainingUnit : MonoBehaviour {

	public GameObject ScrollBar;
	public int SelectCardgr = 0;
	private int Success_Score = 100;
	public GameObject Tablecard,GradeLabel,Left,Right,popuplist,unitmain,Btn;
	/// <summary>
	/// Holds the most recently started CreateCard step. Each step overwrites it before starting the
	/// next one, so GenCard's StopCoroutine halts the chain that is running now.
	/// </summary>
	private IEnumerator coroutineCard = null;
	// Counts GenCard calls, so that only the latest one goes on to build the list.
	int lastGenCard;
	
	/// <summary>
	/// Static, so every instance shares it. Each GenCard run replaces it with a fresh filtered
	/// list.
	/// </summary>
	static public List<RowCard> gradecard = new List<RowCard>(256);
	/// <summary>
	/// The selected material card, set through SetMtl. It is cleared when the material can no
	/// longer be used, and BtnReflash only re-enables the button while it is non-null.
	/// </summary>
	private RowCard rcmtl = null;
	private RowCard rcdata = null;
	private RowCard befor_rcdata = null;
	private int Bonus_Score = 0;
	private int CreateCardcount = 0;
	private bool SelectCard = false;
	private int Valuedata = 0;
	private static Dictionary<string, int> acf;
	
	public void SetMtl(RowCard r) //UnitTrainingButton에서 호출함.
	{
		rcmtl = r;
	}
	
	/// <summary>
	/// GetMyCard() 리스트에서 그레이드(등급) 해당하는 것만 추출
	/// </summary>
	/// <returns></returns>
	public List<RowCard> FindAll_grade(int find)  
	{
		// Both ends of the id range are exclusive. For grade 3, find_n is 4000, so ids 3001 to
		// 3999 are kept, and 3000 and 4000 are dropped.
		var find_n = (find+1)*1000;
		return GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().FindAll(x => (int)x.id < find_n && (int)x.id > find_n-1000);	
	}
	
	
	void Start () {
	
	}
	//처음시작하면.
	public void OnEnable()
	{
		// This label stays hidden until `con` reaches 10 in EnchantEffect.
		GameObject.Find("card_next/Label").GetComponent<UILabel>().enabled = false;
		//현재 등급의 성공확률,보너스 초기설정값으로.
		transform.FindChild("info/Success").GetComponent<UILabel>().text = 100.ToString() + "%";
		transform.FindChild("info/bonus").GetComponent<UILabel>().text = 0.ToString() + "%";
		//강화 비용 초기설정값으로
		transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
		transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text = "재료 필요";
		
		rcdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().rc; //rcdata = 강화시킬 유닛 데이터
		Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + rcdata.con;
		
		// The right preview shows the level after one more enchant, so a unit at +4 shows +5.
		Right.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + ((int)rcdata.con + 1);
		Right.transform.FindChild("Unitimage").gameObject.SetActive(true);
		transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = string.Empty; //재료 갯수 텍스트 초기화시킴 
	
		
		//별 사진을 현재 카드 등급에 맞게 변경
		for(int y = 1;y<8;y++)
		{
			transform.FindChild("card/Star"+y).GetComponent<UISprite>().enabled = false;
			transform.FindChild("card_next/Unitimage/Star"+y).GetComponent<UISprite>().enabled = false;
		}
		for(int i = 1; i<(int)rcdata.gr+1; i++)
		{
			transform.FindChild("card/Star"+i).GetComponent<UISprite>().enabled = true;
			transform.FindChild("card_next/Unitimage/Star"+i).GetComponent<UISprite>().enabled = true;
		}
		//별 사진을 현재 선택 재료 등급에 맞게 변경
		for(int x = 1;x<8;x++)
		{
			transform.FindChild("card_Stuff/Unitimage/Star"+x).GetComponent<UISprite>().enabled = false;
		}			
		
		CardGen((int)rcdata.gr); //카드 생성하는 함수. 현재 등급과 같은 유닛 생성함.
		GradeLabel.GetComponent<UILabel>().text = rcdata.gr.ToString(); 
		Left.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = (Resources.Load("Unit/"+(string)rcdata.file) as Texture2D); //현재 유닛 이미지 띄우기
		Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = (Resources.Load("Unit/"+(string)rcdata.file) as Texture2D);
		transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
		transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
		ScrollBar.GetComponent<UIScrollBar>().value = 0;
		//강화 비용
		if((int)rcdata.gr == 6)
			Valuedata = 1000000- (int)(1000000*((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.over_enchant_gold_down/100f)); //풀강 등급 6
		if((int)rcdata.gr == 7)
			Valuedata = 10000000- (int)(10000000*((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.over_enchant_gold_down/100f)); //풀강 등급 7
		Valuedata = Valuedata * (int)rcdata.con;
		transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text =  string.Format("{0:n0}", Valuedata) + " Gold";
	}
	
	public void CardGenLabel(GameObject le)
	{
		Debug.Log (le.GetComponent<UILabel>().text);
		// The grade comes from the clicked label's text, which may be the Korean or the English
		// star label. Any other text starts no rebuild.
		switch(le.GetComponent<UILabel>().text)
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
		SelectCardgr = gen;
		StartCoroutine(GenCard(gen));
	}
	
	
	IEnumerator GenCard(int grade)
	{
		// Generation counter. If CardGen is called twice before this run resumes, the older run
		// sees a newer value at the checks below and quits without touching the list.
		int call = ++lastGenCard;
		yield return null;
		gradecard = FindAll_grade(grade); //grade는 카드 등급
		// The child count is read before destroying anything. Unity defers Destroy to the end of
		// the frame, so GetChild(i) still sees every old child inside the loop.
		var count = Tablecard.transform.childCount;

		if(coroutineCard != null)//생성해놨던 카드들이 있어서 초기화
			StopCoroutine(coroutineCard);

		yield return null;
		if (call != lastGenCard)
			yield break;
		for(int i = 0; i < count; i++)
		{
			Destroy(Tablecard.transform.GetChild(i).gameObject); //생성해놨던 카드들 삭제
		}
		yield return null;	
		if (call != lastGenCard)
			yield break;
		ScrollBar.GetComponent<UIScrollBar>().value = 0;		
		// Restarts the CreateCard chain at index 0. Clearing SelectCard lets the first card shown
		// be auto-selected as material.
		CreateCardcount = 0;
		
		SelectCard = false;
		coroutineCard = CreateCard(gradecard);	
		StartCoroutine(coroutineCard);

	}
	
	/// <summary>
	/// Handles the card at index CreateCardcount, then increments the index and starts a new copy
	/// of itself. The list therefore fills in about one card per frame. The parameter hides the
	/// static field of the same name.
	/// </summary>
	IEnumerator CreateCard(List<RowCard> gradecard)
	{
	    if(CreateCardcount < gradecard.Count ){
			// A card of another unit is listed when it has copies. It is skipped when it is both
			// improved (con, Start or GG above 0) and the last copy. For example, count 1 with con
			// 2 is skipped, while count 2 with con 2 is shown.
			if((int)rcdata.id != (int)gradecard[CreateCardcount].id && (int)gradecard[CreateCardcount].count > 0){ //id가 다르면서 갯수가 1개이상
				if(((int)gradecard[CreateCardcount].con > 0 || (int)gradecard[CreateCardcount].Start > 0 || (int)gradecard[CreateCardcount].GG > 0)  //카드 강화,돌파,각성이 되어있으면서
				&& (int)gradecard[CreateCardcount].count == 1){ //해당 유닛의 갯수가 1인것들은 패스함(재료로 못씀)
					yield return null;//한 프레임 쉬고 출발.
					}else {
						GameObject obj = Instantiate(Resources.Load(@"cardm")) as GameObject;//null ref 받는 곳 조심히 하자.
						obj.transform.parent = Tablecard.transform;
						obj.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
						// The x position is 51 + index*102, using the list index, so skipped cards
						// leave gaps until UITable.Reposition lays the row out again.
						obj.transform.localPosition = new Vector3(51 + CreateCardcount*102,60.25f, 1);
						obj.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);

						//재료 카드에는 Master(신) 표시를 숨김.
						if(gradecard[CreateCardcount].re == false){
							obj.transform.FindChild("master").gameObject.SetActive(false);
						}

						for(int i = 1;i < (int)gradecard[CreateCardcount].gr+1;i++)
						{
							obj.transform.FindChild("Star"+i).gameObject.SetActive(true);
						}

						if(SelectCard == false){ //첫 카드를 재료 창에 선택해줌
							SelectCard = true;
							obj.GetComponent<Cardinfo>().SelectMat(); 			
						}
						Tablecard.GetComponent<UITable>().Reposition();
						yield return null;
					}
				}
				// The unit's own card counts as material only when a spare exists. One copy is the
				// unit itself, so count must be at least 2.
				if((int)rcdata.id == (int)gradecard[CreateCardcount].id && (int)gradecard[CreateCardcount].count > 1){ //id가 같으면서 갯수가 1개 이상
						GameObject obj = Instantiate(Resources.Load(@"cardm")) as GameObject;//null ref 받는 곳 조심히 하자.
						obj.transform.parent = Tablecard.transform;
						obj.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
						obj.transform.localPosition = new Vector3(51 + CreateCardcount*102,60.25f, 1);
						obj.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);
					
						//재료 카드에는 Master(신) 표시를 숨김.
						if(gradecard[CreateCardcount].re == false){
							obj.transform.FindChild("master").gameObject.SetActive(false);
						}						
					
						for(int i = 1;i < (int)gradecard[CreateCardcount].gr+1;i++)
						{
							obj.transform.FindChild("Star"+i).gameObject.SetActive(true);
						}
						// This auto-selects when the unit's own card is the first card shown.
						// Otherwise the first shown card was already selected in the branch above.
						if(SelectCard == false){
							SelectCard = true;
							obj.GetComponent<Cardinfo>().SelectMat();
						}
						Tablecard.GetComponent<UITable>().Reposition();
						yield return null;
				}  
			// Runs after both branches, so skipped cards still advance the index. The chain ends
			// when the index reaches the list size, then does one last Reposition.
			CreateCardcount++;
			coroutineCard = CreateCard(gradecard);
			StartCoroutine(coroutineCard);
    	} else {
			yield return null;
			Tablecard.GetComponent<UITable>().Reposition();
    	}  
	}
	
	IEnumerator EnchantEffect() //강화 버튼에 달린 함수
	{
		var carddata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();
		var r2 = carddata.Find(x => (int)x.id == (int)rcdata.id);
		int count2 = carddata.IndexOf(r2);
		yield return null;
		// The level must be below 10 and gold must cover Valuedata, which is the price computed
		// before this tap. BtnReflash reprices later.
		if((int)carddata[count2].con < 10 && GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >= Valuedata)
		{
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold -= Valuedata;
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
			// Expects `rcmtl` to have been set through SetMtl before Enchant is called.
			var r = carddata.Find(x => (int)x.id == (int)rcmtl.id);
			int count = carddata.IndexOf(r);
			carddata[count].count--; //선택재료 갯수 차감
			transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => (int)x.id == (int)rcmtl.id).count.ToString();

			GameObject obj = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
			obj.SetActive(true);
        	unitmain.GetComponent<UnitSelect>().reflash = true;
    		
			// Once the last copy is used up, the card's level, Mt flag and `con` are reset. The
			// selection is cleared, the list is rebuilt and the material slot is emptied.
			if((int)carddata[count].count < 1){ //재료를 다 쓰면 초기화
				carddata[count].lv = 1;
				carddata[count].Mt = false;
				carddata[count].con = 0;
				rcmtl = null;
				StartCoroutine(GenCard((int)rcdata.gr));
				transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
				transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
				transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
				transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
				for(int y = 1;y<8;y++)
				{
					GameObject.Find("card_Stuff/Unitimage/Star"+y).GetComponent<UISprite>().enabled = false;
				}
			}
			// An improved material from another unit that is down to one copy no longer qualifies
			// under CreateCard's rule, so the selection is dropped and the list rebuilt.
			// BtnReflash then finds `rcmtl` null and leaves the button off.
			if(((int)carddata[count].con > 0 || (int)carddata[count].Start > 0 || (int)carddata[count].GG > 0)
			&& (int)carddata[count].count == 1 && (int)carddata[count2].id != (int)carddata[count].id){
				rcmtl = null;
				StartCoroutine(GenCard((int)rcdata.gr));
			}
			// When the unit is used as its own material with fewer than 2 copies left, no spare
			// remains.
			if((int)carddata[count].count < 2 && (int)carddata[count2].id == (int)carddata[count].id){
				rcmtl = null;
				StartCoroutine(GenCard((int)rcdata.gr));
				transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
				transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
				transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
				transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
				for(int y = 1;y<8;y++)
				{
					GameObject.Find("card_Stuff/Unitimage/Star"+y).GetComponent<UISprite>().enabled = false;
				}
			}

			// `rcdata` is pointed at the updated entry, so BtnReflash, which runs 1.5 s later,
			// prices the next level. For example, grade 6 with no discount going from con 3 to 4
			// costs 4,000,000.
			carddata[count2].con++;				
			rcdata = carddata[count2];
            
			// At 10 the button is turned off. BtnReflash also fails its `con` < 10 check, so it
			// stays off.
			if((int)carddata[count2].con == 10){
			    Btn.GetComponent<UIButton>().isEnabled = false;
			}
							
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
			// The second effect is delayed one second so it lines up with the left image
			// brightening.
			yield return new WaitForSeconds(1.0f); //강화 왼쪽 유닛 이미지 밝아질때까지 이펙트 시간일치를 위해 기다림.
			GameObject obj2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[1]);
			obj2.SetActive(true);
			
			if((int)carddata[count2].con >= 10)
			{
				Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con;
				Right.transform.FindChild("Unitimage").gameObject.SetActive(false);      //10이면 오른쪽 이미지 끄기
				GameObject.Find("card_next/Label").GetComponent<UILabel>().enabled = true;
			}
			else 
			{
				Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con;
				Right.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + ((int)carddata[count2].con + 1);
			}
			Bonus_Score = 0; //보너스 확률
			transform.FindChild("info/bonus").GetComponent<UILabel>().text = Bonus_Score.ToString() + "%"; //보너스 초기화
		}
		else //골드가 부족하거나 이미 풀강일때 나옴.
		{
				// Reached when gold falls short or `con` is already 10.
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
				Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con; 
		}
	}
	
	IEnumerator BtnReflash() //강화비용에 대한 딜레이.
	{
		// Turns the button off at once, which blocks repeated taps during the effect. The 1.5 s
		// wait outlasts EnchantEffect's 1 s delay, so repricing uses the updated `rcdata`.
		Btn.GetComponent<UIButton>().isEnabled = false;
		yield return new WaitForSeconds(1.5f);
		if((int)rcdata.gr == 6)
			Valuedata = 1000000- (int)(1000000*((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.over_enchant_gold_down/100f)); //풀강 등급 6
		if((int)rcdata.gr == 7)
			Valuedata = 10000000- (int)(10000000*((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.over_enchant_gold_down/100f)); //풀강 등급 7
		Valuedata = Valuedata * (int)rcdata.con;
		transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text = string.Format("{0:n0}", Valuedata) + " Gold";
	
		if((int)rcdata.con < 10 && rcmtl != null) //풀강 아니거나 선택재료가 null이 아니면 활성화
		{
			Btn.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	public void Enchant()
	{
		// Both coroutines start in the same frame. EnchantEffect yields one frame before checking
		// gold, while BtnReflash disables the button immediately.
		StartCoroutine(EnchantEffect()); //기존 강화함수
		StartCoroutine(BtnReflash());
	}
}
