/*
 * Shows one battle's details and moves it forward through its states. RepeatBattle reads the
 * fields that BattleInfoClick copied in. When the counter reaches a threshold, it raises the state
 * in the saved data, saves it, and updates the matching rows under Tabledata. SetInfo then redraws
 * the labels.
 */
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoView : MonoBehaviour
{
    public string name;
    public int grade;
    public int count;
    public int State;
    public int AutoC;
    public int RepeatC;
    public int GetGold;
    public int TimeValue;
    public int index;
    public GameObject Tabledata;

    void OnEnable()
    {
        StartCoroutine(SetInfo());
    }

    /// <summary>
    /// The State 2 check comes before the State below 2 check, so one call advances at most one
    /// step. For example, with State 1, count 5, RepeatC 5 and AutoC 3, the first call gives 2 and
    /// a second call gives 3.
    /// </summary>
    public void RepeatBattle()
    {
        if(State == 2 && count >= AutoC)
        {
            var battlemgr = GameObject.Find("GameRoot").GetComponent<BattleMgr>();
            // The saved entry, this view's copy and every matching row are all set to the same
            // state, so they stay in step.
            battlemgr.dub.bd.Find(x => x.index == index).State = 3;
            State = 3;
            battlemgr.SaveBattle();

            for (int i = 0; i < Tabledata.transform.childCount; i++)
            {
                // Children without a BattleInfo component are skipped, and only rows with this
                // view's index are updated.
                if (Tabledata.transform.GetChild(i).GetComponent<BattleInfo>() != null && Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().index == index)
                {
                    Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().GameState = 3;
                    Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().SetState(3);
                }
            }

        }

        if(State < 2 && count >= RepeatC)
        {
            var battlemgr = GameObject.Find("GameRoot").GetComponent<BattleMgr>();
            battlemgr.dub.bd.Find(x => x.index == index).State = 2;
            State = 2;
            battlemgr.SaveBattle();

            for (int i = 0; i < Tabledata.transform.childCount; i++)
            {
                if (Tabledata.transform.GetChild(i).GetComponent<BattleInfo>() != null && Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().index == index)
                {
                    Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().GameState = 2;
                    Tabledata.transform.GetChild(i).GetComponent<BattleInfo>().SetState(2);
                }
            }
        }

        StartCoroutine(SetInfo());
    }

    /// <summary>
    /// The short wait lets a caller set the fields right after activation before the labels read
    /// them.
    /// </summary>
    IEnumerator SetInfo()
    {
        yield return new WaitForSeconds(0.01f);

        transform.FindChild("Name").GetComponent<UILabel>().text = name;
        if(State < 2)
        {
            // Below state 2 the counter is shown against RepeatC, and in states 2 and 3 against
            // AutoC. For any other state the Counter label keeps its old text.
            transform.FindChild("Counter").GetComponent<UILabel>().text = count.ToString() + " / " + RepeatC.ToString();
        }

        if(State == 2)
        {  
            transform.FindChild("Counter").GetComponent<UILabel>().text = count.ToString() + " / " + AutoC.ToString();
        }

        if (State == 3)
        {
            transform.FindChild("Counter").GetComponent<UILabel>().text = count.ToString() + " / " + AutoC.ToString();
        }
        transform.FindChild("Grade").GetComponent<UILabel>().text = grade.ToString();
        transform.FindChild("GetGold").GetComponent<UILabel>().text = GetGold.ToString();
        transform.FindChild("Time").GetComponent<UILabel>().text = TimeValue.ToString();

        yield return null;
    }
}
