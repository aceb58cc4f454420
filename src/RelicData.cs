/*
 * Fills an NGUI table with one RelicItem row per relic the player owns, optionally only relics of
 * one grade. A running relic score is shown on a label while the rows are built. Each rebuild
 * clears the table and resets the shared counters i, listcount and Relicpoint. A coroutine then
 * handles one relic index, bumps i and starts itself again for the next index until the list is
 * done. OnEnable lists all grades, and StartGrade lists the grade named by a label. OnPopup fills
 * the upgrade popup for a single relic when a row asks for it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class RelicData : MonoBehaviour {

	public  GameObject table;
	public  GameObject scrollbar;
	public GameObject UpgradePopup;
	public GameObject RelicpointLabel;


	private relicmgr rm;

	private gamemgr gm;
	/// <summary>
	/// Running sum of relic_score times enchant over the rows shown so far.
	/// </summary>
	private int Relicpoint;
	/// <summary>
	/// Index into gm.GetMyRelic(), shared by each link of the self-restarting coroutine chain.
	/// </summary>
	int i = 0;
	/// <summary>
	/// Rows actually placed, which can lag behind i when a grade filter skips relics; it sets each
	/// row's y position.
	/// </summary>
	int listcount = 0;
	/// <summary>
	/// Grade filter remembered for DelayReflash; 0 means every grade.
	/// </summary>
	int relicindexnum = 0;
	# region MONO
	void Start () 
	{
		// Both managers sit on the GameRoot-tagged object; gm supplies the relic list that the
		// coroutines read.
		rm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<relicmgr>();	
		gm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>();	
	}

	# endregion
	# region PUBLIC
	//유닛 리스트 목록 보여주기
	IEnumerator ReflashRelic()
	{
		// Builds the unfiltered list, with row i placed at y = -i*100 and named RelicItem_(100+i);
		// for example, i = 3 gives y -300 and RelicItem_103.
		yield return null;

		// The scrollbar returns to the top only when the first row is about to be built.
		if(i==0)scrollbar.GetComponent<UIScrollBar>().value = 0;
		
		//리스트 재정렬
		table.GetComponent<UITable>().Reposition();

		if(i <gm.GetMyRelic().Count)
		{
			//리스트 프리팹+x위치 정하기+상세에보여줄정보 추가
			GameObject g = (GameObject)Instantiate(Resources.Load("RelicItem"));
			g.transform.parent = table.transform;
			g.transform.localScale = new Vector3(1f,1f,1f);
			g.transform.localPosition = new Vector3(0,-i*100,0);
			g.name = "RelicItem_"+(100+i).ToString();
			g.GetComponent<relicitem>().rr = gm.GetMyRelic()[i];
			g.GetComponent<relicitem>().SetRelic();
			// Each relic adds relic_score times enchant; a score of 50 at enchant 3 adds 150.
			Relicpoint = Relicpoint + (int)gm.GetMyRelic()[i].relic_score * (int)gm.GetMyRelic()[i].enchant;
			i++;
			// The n0 format prints the total with group separators and no decimals, such as 12,345
			// in a culture that uses commas.
			RelicpointLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",Relicpoint);
			// 반복문
			StartCoroutine(ReflashRelic());
		}
		else
		{
			table.GetComponent<UITable>().Reposition();
			RelicpointLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",Relicpoint);
			// 리스트 모두 완료
			yield return null;
		}
	}

	IEnumerator DelayReflash()
	{
		yield return null;
		// OnEnable runs before Start in Unity, so this one-frame wait lets Start assign gm before
		// ReflashRelicGrade reads it.
		StartCoroutine(ReflashRelicGrade(relicindexnum));
	}

	/// <summary>
	/// Handles relic i, then starts a new copy for i+1. A matching relic gets a row and a one-frame
	/// wait, while a skipped relic moves on within the same frame. For example, with grades [3,1,3]
	/// and gr = 3, index 0 goes at y 0, index 1 is skipped, and index 2 goes at y -100 but is named
	/// RelicItem_102.
	/// </summary>
	IEnumerator ReflashRelicGrade(int gr)
	{
		if(i==0)scrollbar.GetComponent<UIScrollBar>().value = 0;
		
		//리스트 재정렬
		table.GetComponent<UITable>().Reposition();
		
		if(i <gm.GetMyRelic().Count)
		{
			// A filter of 0 takes every relic, whatever its grade.
			if(gr==0)
			{
				//리스트 프리팹+x위치 정하기+상세에보여줄정보 추가
				GameObject g = (GameObject)Instantiate(Resources.Load("RelicItem"));
				g.transform.parent = table.transform;
				g.transform.localScale = new Vector3(1f,1f,1f);
				g.transform.localPosition = new Vector3(0,-listcount*100,0);
				g.name = "RelicItem_"+(100+i).ToString();
				g.GetComponent<relicitem>().rr = gm.GetMyRelic()[i];
				g.GetComponent<relicitem>().SetRelic();
				listcount += 1;
				Relicpoint = Relicpoint + (int)gm.GetMyRelic()[i].relic_score * (int)gm.GetMyRelic()[i].enchant;
				RelicpointLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",Relicpoint);

				yield return null;
			}
			else if(gr==(int)gm.GetMyRelic()[i].relic_grade)
			{
				//리스트 프리팹+x위치 정하기+상세에보여줄정보 추가
				GameObject g = (GameObject)Instantiate(Resources.Load("RelicItem"));
				g.transform.parent = table.transform;
				g.transform.localScale = new Vector3(1f,1f,1f);
				g.transform.localPosition = new Vector3(0,-listcount*100,0);
				g.name = "RelicItem_"+(100+i).ToString();
				g.GetComponent<relicitem>().rr = gm.GetMyRelic()[i];
				g.GetComponent<relicitem>().SetRelic();
				listcount += 1;
				Relicpoint = Relicpoint + (int)gm.GetMyRelic()[i].relic_score * (int)gm.GetMyRelic()[i].enchant;
				RelicpointLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",Relicpoint);
				
				yield return null;
			}
			
			// This runs for both matched and skipped relics, so every index is visited once.
			i++;
			// 반복문
			StartCoroutine(ReflashRelicGrade(gr));
		}
		else
		{
			table.GetComponent<UITable>().Reposition();
			RelicpointLabel.GetComponent<UILabel>().text = string.Format("{0:n0}",Relicpoint);
			// 리스트 모두 완료
			yield return null;
		}
	}

	public void StartGrade( GameObject text)
	{
		// The rows of an earlier choice still being built stop here, so the two don't share i.
		StopAllCoroutines();
		i = 0;
		listcount = 0;
		Relicpoint = 0;
		
		int child = table.transform.childCount;
		// Destroy takes effect only after the current frame, so childCount and GetChild(t) stay
		// valid for the whole loop.
		for(int t = 0; t < table.transform.childCount; t++)
		{
			Destroy(table.transform.GetChild(t).gameObject);
		}
		
		// The label text must be a whole number such as 0 or 3; other text makes Convert.ToInt32
		// throw, and the rebuild then never starts.
		int num = System.Convert.ToInt32(text.GetComponent<UILabel>().text);
		relicindexnum = num;
		StartCoroutine(ReflashRelicGrade(num));
	}
	
	void OnEnable()
	{
		i = 0;
		Relicpoint = 0;
		// 스크롤뷰 안에 아이템 다 지우기
		// 당연 롤 하는 리스트에 관련한 아이템만 지우기
		// ex) 유닛들 목록이 뜬다면 유닛들의 개별 닷/자음 아이템
		// child는 table 에 붙어 있는 차일드 수
		int child = table.transform.childCount;
		listcount = 0;
		
		// This clears the rows from the previous showing before the list is rebuilt.
		for(int t = 0; t < table.transform.childCount; t++)
		{
			Destroy(table.transform.GetChild(t).gameObject);
		}
		//스크롤뷰가 활성이 될때 해당 리스트를 보여줌
		rm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<relicmgr>();
		// The rebuild uses relicindexnum, so re-enabling shows the last grade chosen through
		// StartGrade, or all grades before any choice.
		StartCoroutine(DelayReflash());
		scrollbar.GetComponent<UIScrollBar>().value = 0;
		
		//리스트 재정렬
		table.GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// Shows the popup, writes name, level and score for rr, and turns on one grade marker.
	/// </summary>
	public void OnPopup(RowRelic rr)
	{
		UpgradePopup.SetActive(true);
		UpgradePopup.transform.FindChild("Window/Relic").GetComponent<UISprite>().spriteName = (string)rr.file;
		UpgradePopup.GetComponent<Popupwindows>().Name.GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name;
		UpgradePopup.GetComponent<Popupwindows>().Level.GetComponent<UILabel>().text = "Lv "+rr.enchant.ToString();
		// The score uses the same relic_score times enchant formula as the running total.
		UpgradePopup.GetComponent<Popupwindows>().Score.GetComponent<UILabel>().text = (int)rr.relic_score * (int)rr.enchant + "";
		// All seven markers are hidden first, so only the one for this grade shows. Grades 1 to 6
		// and 9 each have a marker, and any other value leaves none visible.
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Normal").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Advanced").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Rare").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Hero").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Legend").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Myth").gameObject.SetActive(false);
		UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Reward").gameObject.SetActive(false);
		
		if((int)rr.relic_grade==1)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Normal").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==2)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Advanced").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==3)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Rare").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==4)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Hero").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==5)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Legend").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==6)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Myth").gameObject.SetActive(true);
		}
		if((int)rr.relic_grade==9)
		{
			UpgradePopup.GetComponent<Popupwindows>().Grade.transform.FindChild("Grade_Reward").gameObject.SetActive(true);
		}
		// The popup keeps rr so its own actions work on this relic.
		UpgradePopup.GetComponent<Popupwindows>().rr = rr;
	}

	# endregion
	# region DELEGATE
	# endregion
	# region EVENT

	# endregion
}
