using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;
using System.Collections.Generic;
public class Popupwindows : MonoBehaviour {

	public GameObject Window; // 창
	public RowRelic rr;
	
	public GameObject EnchantValue; //강화석 갯수
	public GameObject Name; //이름
	public GameObject Grade; //등급
	public GameObject Score; //능력치
	public GameObject Level; //레벨
	public GameObject GemValue; //보석
	public GameObject Raito; //강화
	public GameObject RelicTable;
	
	float duration = 0.2f; // 창뜨는 시간
    float startDelay = 0.1f; // 창 뜨는거 시간
	Vector3 scaleTo = new Vector3(1f, 1f, 1f); 
	/// <summary>
	/// The curve overshoots to 1.2 at 70% of the tween and settles at 1, which gives the window a
	/// pop.
	/// </summary>
	AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(0.7f, 1.2f, 1f, 1f), new Keyframe(1f, 1f, 1f, 0f));// 창뜨는 모션
	
	private void init(){ // 창뜨는 애니메이션
		if(Window != null)
		{
			Window.SetActive(true);
			TweenScale popup = TweenScale.Begin(Window, duration, scaleTo);//유물 강화 창 애니메이션			
			popup.duration = duration;
			popup.delay = startDelay;
			popup.animationCurve = animationCurve;
		}  
	}
	void OnEnable(){
		init();
		StartCoroutine(LoadRelic());
	}
	
	IEnumerator LoadRelic(){
		// The popup can be enabled before rr is assigned, so the labels wait until it is set.
		// ReflashRelic clears rr after each use.
		while(rr == null)
		{
			yield return null;
		}
		EnchantValue.GetComponent<UILabel>().text = "x" + rr.count.ToString(); //강화석 개수
		Name.GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name; //이름
		Level.GetComponent<UILabel>().text = "Lv " + rr.enchant.ToString(); //레벨
		
		RelicValue rv = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<RelicValue>();
		// The price and rate rows are keyed by the current enchant level, so they describe the
		// next step up.
		int price = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).price; //몇 단계 강화인지 읽어오는 거래
		
		GemValue.GetComponent<UILabel>().text = price.ToString(); //보석 필요량
		Raito.GetComponent<UILabel>().text = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail.ToString() + "%"; //강화 성공 확률

	}

	void OnDisable(){
		CloseThisPopup();
	}
	
	public void CloseThisPopup(){ //강화창 닫기 버튼
		// The scale is reset to 0 so the next init tween grows the window from nothing.
		Window.transform.localScale = new Vector3(0f, 0f, 0f);
		Window.SetActive(false);
		// The time scale is restored to normal speed when the popup closes.
		Time.timeScale = 1.0f;
		gameObject.SetActive(false);
	}
	public void Enchant() //강화 버튼
	{
		// A single relic cannot be consumed. The count must stay at least 1 after enhancing.
		if((int)rr.count == 1){ //강화 하려는 유물 하나밖에 없음을 알림.
			GameObject.FindGameObjectWithTag("UIBattle").GetComponent<BattleUI>().LessCountpopup.SetActive(true);
		}
		// The enchant level is capped at 50. One copy is consumed whether the attempt succeeds or
		// fails.
		if((int)rr.count > 1 && (int)rr.enchant < 50){ //재료가 2개 이상이여야 함. 50미만의 유물은 강화 가능해야 함.
			rr.count--; //갯수 하나 씩 차감.
			RelicValue rv = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<RelicValue>();
			
			float fail = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail; //읽어오는 강화 성공 확률
			// Random.value is in [0,1], so ran is in [0,100]. With fixfail 30, a roll of 30 or
			// less succeeds.
			float ran = Random.value*100;
			
			if(ran <= fail) //강화 성공시
			{
			    rr.enchant++;
				GameObject obj = Instantiate(Resources.Load(@"Effect/e_relic_enchant_success/e_relic_enchant_success")) as GameObject;
				obj.transform.position = Window.transform.FindChild("Relic").position;
				obj.AddComponent<DeleteDelay>().Start();
				StartCoroutine(ShineEffect());				
				EnchantValue.GetComponent<UILabel>().text = "x" + rr.count.ToString(); //강화석 개수
				Name.GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name; //이름
				Level.GetComponent<UILabel>().text = "Lv " + rr.enchant.ToString(); //레벨
				int price2 = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).price; //몇 단계 강화인지 읽어오는 거래
			    GemValue.GetComponent<UILabel>().text = price2.ToString(); //보석 필요량				
				Raito.GetComponent<UILabel>().text = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail.ToString() + "%"; //강화 성공 확률
			    
			    GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveRelic(); 
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().RelicValueReset();
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().ReflashBattle();
			} 
			else //강화 실패시
			{
				GameObject obj = Instantiate(Resources.Load(@"Effect/e_relic_enchant_fail/e_relic_enchant_fail")) as GameObject;
				obj.transform.position = Window.transform.FindChild("Relic").position;
				obj.AddComponent<DeleteDelay>().Start();
				EnchantValue.GetComponent<UILabel>().text = "x" + rr.count.ToString(); //강화석 개수
				Name.GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name; //이름
				Level.GetComponent<UILabel>().text = "Lv " + rr.enchant.ToString(); //레벨
				int price2 = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).price; //몇 단계 강화인지 읽어오는 거래
			    GemValue.GetComponent<UILabel>().text = price2.ToString(); //보석 필요량				
				Raito.GetComponent<UILabel>().text = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail.ToString() + "%"; //강화 성공 확률
			    GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveRelic(); 
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().RelicValueReset();
				GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().ReflashBattle();
			}
		}
		
	}
	
	IEnumerator ShineEffect(){
		yield return new WaitForSeconds(1.0f);
		GameObject obj = Instantiate(Resources.Load(@"Effect/e_relic_enchant_level/e_relic_enchant_level")) as GameObject;
		obj.transform.position = Window.transform.FindChild("Relic").position;
		obj.AddComponent<DeleteDelay>().Start();
	}
	
	/// <summary>
	/// Paying gems skips the random roll, so the enhancement always succeeds. The price and rate
	/// come from the level before the increment.
	/// </summary>
	public void EnchantGem() //보석으로 강화
	{
		RelicValue rv = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<RelicValue>();
		float fail = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail; //몇 단계 강화인지 읽어오는 거래
		int price = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).price; //몇 단계 강화인지 읽어오는 거래
		
		if((int)rr.count == 1){//하나 밖에 없으면 강화 불가.
			GameObject.FindGameObjectWithTag("UIBattle").GetComponent<BattleUI>().LessCountpopup.SetActive(true);
		}
		// This needs two or more copies, a level below 50, and enough gems for the current level's
		// price.
		if((int)rr.count > 1 && (int)rr.enchant < 50 && (int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem >= price ){ //재료가 2개 이상일때 업글 가능, 50강 아래만 강화 가능, 보유 보석이 강화에 필요한 보석 이상일때 강화 가능
			rr.count--; //장비석 개수 차감
			rr.enchant++; //강화 단계 증가
			Userinfo ui = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
		    ui.Gem = ui.Gem - price;
		    
			GameObject obj = Instantiate(Resources.Load(@"Effect/e_relic_enchant_success/e_relic_enchant_success")) as GameObject;
			obj.transform.position = Window.transform.FindChild("Relic").position;
			obj.AddComponent<DeleteDelay>().Start();
			StartCoroutine(ShineEffect());
			
			EnchantValue.GetComponent<UILabel>().text = "x" + rr.count.ToString(); //유물강화석 개수 표시
			Name.GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name; //유물 이름
			Level.GetComponent<UILabel>().text = "Lv " + rr.enchant.ToString(); //유물 강화 단계			
			GemValue.GetComponent<UILabel>().text = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).price.ToString(); //보석 필요량
			Raito.GetComponent<UILabel>().text = rv.GetRowList().Find(x=>x.level == (int)rr.enchant).fixfail.ToString() + "%";

			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveRelic();
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().RelicValueReset();
			GameObject.FindGameObjectWithTag("GameRoot").GetComponent<BattleMgr>().ReflashBattle();
			
        	// The balances sent are taken after the deduction. Gold is cast from long to int for
        	// the event payload.
        	var e = Analytics.CustomEvent("consumeGem", new Dictionary<string, object>
			{
			  { "gemCounts", price },
			  { "whereConsume", "relicenchant" },
			  { "gold", (int)(long)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold},
			  { "gem", (int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem},  
			  { "ticket", (int)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Ticket} 
			});
			Debug.Log("Unity Analytics : " + e);			
		}
		
	}
	
	/// <summary>
	/// This pushes the updated rr into the matching list item by relic_index. It then clears rr, so
	/// the popup waits for a new relic next time it opens.
	/// </summary>
	public void ReflashRelic()//유물 강화할때마다 각 보유한 유물의 강화석 정보 갱신
	{
		for(int i = 0;i < RelicTable.transform.childCount; i++)
		{
			if((int)RelicTable.transform.GetChild(i).GetComponent<relicitem>().rr.relic_index == (int)rr.relic_index){
				RelicTable.transform.GetChild(i).GetComponent<relicitem>().rr = rr;
				RelicTable.transform.GetChild(i).GetComponent<relicitem>().SetRelic();
				
				rr = null;
				break;
			}
		
		}
		
	}
}
