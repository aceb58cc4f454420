/*
 * Shows the detail panel for the battle entry that was clicked. Start caches the panels held by
 * the BattleUI component on the object tagged "UIBattle". OnClick hides the list and menus, then
 * copies one saved BattleData record into the BattleInfoView. The record is the one whose index
 * matches this object's BattleInfo index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class BattleInfoClick : MonoBehaviour
{
    private GameObject my;
	private GameObject Menu;
    private GameObject bottom;
    private GameObject Battle;
    private GameObject Boss;
    private GameObject battleiv;
  
	// Use this for initialization
	void Start ()
	{
	    // Start must run before any click, since OnClick uses these cached panels.
	    Boss = GameObject.FindGameObjectWithTag("UIBattle");
        Menu = Boss.GetComponent<BattleUI>().Menu;
        bottom = Boss.GetComponent<BattleUI>().bottom;
        battleiv = Boss.GetComponent<BattleUI>().BattleInfoView;
        Battle = Boss.GetComponent<BattleUI>().Battle;
        my = gameObject;
	}
	
	void OnClick ()
	{
	    Battle.SetActive(false);
	    // The view is activated before its fields are filled. This works because its OnEnable
	    // refresh waits 0.01 seconds before reading them.
	    battleiv.SetActive(true);
	    Menu.SetActive(false);
        bottom.SetActive(false);

        var battlemgr = GameObject.Find("GameRoot").GetComponent<BattleMgr>();

        // Each line repeats the same index lookup in the saved list, so an entry with this row's
        // index is expected to exist.
        battleiv.GetComponent<BattleInfoView>().name = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).name;
	    battleiv.GetComponent<BattleInfoView>().count = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).Count;
        battleiv.GetComponent<BattleInfoView>().grade = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).grade;
        battleiv.GetComponent<BattleInfoView>().AutoC = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).AutoCount;
        battleiv.GetComponent<BattleInfoView>().RepeatC = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).RepeatCount;
        battleiv.GetComponent<BattleInfoView>().GetGold = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).Gold;
        // The cast drops any fraction of Limittime, so 12.9 becomes 12.
        battleiv.GetComponent<BattleInfoView>().TimeValue = (int)battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).Limittime;
        battleiv.GetComponent<BattleInfoView>().State = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).State;
        battleiv.GetComponent<BattleInfoView>().index = battlemgr.dub.bd.Find(x => x.index == my.GetComponent<BattleInfo>().index).index;

    }

    IEnumerator SetInfo()
    {
        yield return null;
        yield return null;
    }
}
