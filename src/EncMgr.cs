/*
 * Runs the encyclopedia screen. EncMgr builds one EncMainItem row per group of seven theme cards,
 * one row a frame, and ends the list with a relic row named 99Last. Each row's EncItem counts
 * which of its six cards the player owns and, once all six are owned, offers a one-time 100-gem
 * reward. The 99Last row's EncLastItem offers the theme's relic once every row's reward is
 * claimed. Both claims are saved as entries in the encyclopedia list that gamemgr holds, so
 * claiming a row reward makes the relic row check again.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One list row; when it starts it reads the cards that EncMgr.GenEnc put on its six EncItem_N
/// slots.
/// </summary>
public class EncItem : MonoBehaviour
{
    /// <summary>
    /// After Start this holds the card of the sixth slot, the last one read, and its id keys the
    /// row's encyclopedia entry.
    /// </summary>
    private RowCard rc;
    /// <summary>
    /// The number of slots whose card the player owns with gr below 7; GetReword acts only when it
    /// is 6.
    /// </summary>
    private int count;
    void Start()
    {
        // The button stays disabled unless LoadingEncyclopedia later finds the reward unclaimed.
        transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;
        count = 0;
        for (int i = 0; i < 6; i++)
        {
            rc = transform.FindChild("EncItem_" + (i + 1)).GetComponent<Cardinfo>().rc;
            // The slot's card is matched by id against the player's cards; an unowned card, or an
            // owned one at gr 7 or above, keeps its disable overlay.
            RowCard temp = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => (int)x.id == (int)rc.id);
            if (temp != null)
            {
                if (temp.gr < 7)
                {
                    count++;
                    transform.FindChild("EncItem_" + (i + 1) + "/disable").GetComponent<UISprite>().enabled = false;
                }
            }
        }

        // An incomplete row shows Collect; for a complete row the choice between Getgem and
        // Complete is made a frame later.
        if (count == 6)
        {
            StartCoroutine(LoadingEncyclopedia());
        }
        else
        {
            transform.FindChild("Button/Collect").gameObject.SetActive(true);
        }
    }

    IEnumerator LoadingEncyclopedia()
    {
        yield return null;
        // The entry id is the card id's text without its first character: an id of 1203 gives
        // "203", so entry 203.
        EncyclopediaData eldata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == Convert.ToInt32(rc.id.ToString().Substring(1)));

        // No entry means the reward is not yet claimed, so the button turns on and shows Getgem.
        if (eldata == null)
        {
            transform.FindChild("Button").GetComponent<UIButton>().isEnabled = true;
            transform.FindChild("Button/Getgem").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;
            transform.FindChild("Button/Complete").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Button handler: it pays 100 gems and records the entry only for a complete row whose entry
    /// is missing, so a second press adds nothing.
    /// </summary>
    public void GetReword()
    {
        if (count == 6)
        {
            EncyclopediaData eldata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == Convert.ToInt32(rc.id.ToString().Substring(1)));
            if (eldata == null)
            {
                Userinfo ui = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
                ui.Gem = ui.Gem + Convert.ToInt32(100);
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();

                // The new entry uses the same id rule as LoadingEncyclopedia, so the row reads as
                // claimed from now on.
                EncyclopediaData ed = new EncyclopediaData();
                ed.id = Convert.ToInt32(rc.id.ToString().Substring(1));
                List<EncyclopediaData> ele = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia();
                ele.Add(ed);
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveEncyclopedia();

                transform.FindChild("Button/Getgem").gameObject.SetActive(false);
                transform.FindChild("Button/Complete").gameObject.SetActive(true);
                transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;

                // The relic row may qualify now, so its check runs again; while no 99Last row
                // exists, this step is skipped.
                GameObject obj = GameObject.Find("99Last");

                if (obj != null)
                {
                    obj.GetComponent<EncLastItem>().Start();
                }

                // Effect 7 is copied, placed at the Getgem label and destroyed by DeleteDelay
                // after 2 seconds.
                GameObject g = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[7]);
                g.SetActive(true);
                g.AddComponent<DeleteDelay>().time = 2f;
                g.transform.position = transform.FindChild("Button/Getgem").transform.position;
            }
            // The analytics event goes out on every press of a complete row, claimed before or
            // not, with collectReward 0 for a row reward.
            AnalyticsResult result = Analytics.CustomEvent("bookReward", new Dictionary<string, object>{
			    { "cardIndex", (int)rc.id},
			    { "collectReward", 0 },
			});
            Debug.Log("Unity Analytics : " + result);
        }
    }
}

/// <summary>
/// The theme's relic row. Its entry id is rc.relic_index plus 10000 (relic 5 gives 10005), which
/// keeps it apart from the row entries in the same list.
/// </summary>
public class EncLastItem : MonoBehaviour
{
    /// <summary>
    /// Public so that GetReword can run it again; it resets last before each new scan.
    /// </summary>
    public void Start()
    {
        last = true;
        EncyclopediaData eldata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == (int)rc.relic_index + 10000);
        if (eldata == null)
        {
            // FindList runs a frame later only while the relic is unclaimed; a claimed relic keeps
            // the button disabled.
            StartCoroutine(FindList());
        }
        else
        {
            transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;
        }
    }

    IEnumerator FindList()
    {
        yield return null;
        // Scans the sibling rows that have an EncItem_1 card and stops at the first one whose row
        // entry, keyed as in EncItem, is missing.
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).FindChild("EncItem_1") != null)
            {
                Cardinfo c = transform.parent.GetChild(i).FindChild("EncItem_1").GetComponent<Cardinfo>();
                if (c != null)
                {
                    EncyclopediaData temp = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == Convert.ToInt32(c.rc.id.ToString().Substring(1)));
                    if (temp == null)
                    {
                        last = false;
                        break;
                    }
                }
            }
        }

        // With every row claimed and the relic unclaimed the button turns on; any unclaimed row
        // turns it off.
        if (last)
        {
            EncyclopediaData tempdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == (int)rc.relic_index + 10000);

            if (tempdata == null)
            {
                transform.FindChild("Button").GetComponent<UIButton>().isEnabled = true;
            }
        }
        else
        {
            transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;
        }
    }
    
    /// <summary>
    /// Button handler: claims the relic once. An owned copy gains one count; otherwise the table
    /// row itself goes into the player's relic list. The relics are then saved.
    /// </summary>
    public void GetCard()
    {
        EncyclopediaData eldata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia().Find(
                        x => (int)x.id == (int)rc.relic_index + 10000);
        if (eldata == null)
        {
            Debug.Log("CardGet");
            // UnitMain is reached through the UnitRoot tag that GameStart.BuildUnit puts on the
            // unit panel.
            GameObject.FindGameObjectWithTag("UnitRoot").transform.FindChild("UnitMain").GetComponent<UnitSelect>().reflash = true;

            EncyclopediaData ed = new EncyclopediaData();
            ed.id = (int)rc.relic_index + 10000;
            List<EncyclopediaData> ele = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetEncyclopedia();
            ele.Add(ed);
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveEncyclopedia();

            RowRelic result = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyRelic().Find(x => (int)x.relic_index == (int)rc.relic_index);
            transform.FindChild("Button").GetComponent<UIButton>().isEnabled = false;
            if (result != null)
            {
                result.count++;
            }
            else
            {
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyRelic().Add(rc);
            }

            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveRelic();
            
            GameObject g = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[7]);
            g.SetActive(true);
            g.AddComponent<DeleteDelay>().time = 2f;
            g.transform.position = transform.FindChild("Button").transform.position;

            // collectReward 1 marks a relic claim in the same event that rows send with 0.
            AnalyticsResult analyticsResult = Analytics.CustomEvent("bookReward", new Dictionary<string, object>{
			    { "relicIndex", (int)rc.relic_index},
			    { "collectReward",1 },
			});
            Debug.Log("Unity Analytics : " + analyticsResult);
        }
    }

    public RowRelic rc;
    private bool last = true;
}

/// <summary>
/// The encyclopedia screen. Picking a theme in the popup rebuilds the list, a card opens the Info
/// page, and after a purchase the list is rebuilt on the way back.
/// </summary>
public class EncMgr : MonoBehaviour
{
    gamemgr gm;
    cardtable ct;
    Encyclopedia ec;
    relicmgr rd;

    public GameObject table, popuplist, scroll, Main, Info, TopToggle, Bottom;
    public RowCard rcdata;
    /// <summary>
    /// The title of the theme last picked; ResetUnit looks it up again among the popup items.
    /// </summary>
    string name;
    /// <summary>
    /// Set by Buyunit so that the next ChangeInfo_Back rebuilds the list.
    /// </summary>
    bool reset = false;
    public GameObject SucPopup;
    DefaultData dd = new DefaultData();
    int j;
    Texture2D tx;

    List<RowCard> rc = new List<RowCard>();
    /// <summary>
    /// Index in rc of the next row's first card; it grows by seven per row.
    /// </summary>
    int itemcount = 0;
    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Each time the screen opens, the list scrolls back to the top.
        if (null != scroll)
        {
            scroll.GetComponent<UIScrollBar>().value = 0;
        }
    }

    public void ChangeInfo(bool card)
    {
        Main.SetActive(false);
        Info.SetActive(true);
        // TopToggle is moved out to x 1000 rather than turned off; ChangeInfo_Back moves it back
        // to 0.
        TopToggle.transform.position = new Vector3(1000, 0, 0);
        Bottom.SetActive(false);
        Info.transform.FindChild("card_Main").GetComponent<MainCard>().rc = rcdata;
        Info.transform.FindChild("card_Main").GetComponent<MainCard>().Change();
        // A true card leaves the info page's button disabled; false turns it on.
        if (card)
        {
            Info.transform.FindChild("card_Main/Button").GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            Info.transform.FindChild("card_Main/Button").GetComponent<UIButton>().isEnabled = true;
        }
    }

    public void ChangeInfo_Back()
    {
        Main.SetActive(true);
        Info.SetActive(false);
        TopToggle.transform.position = new Vector3(0, 0, 0);
        Bottom.SetActive(true);
        StartCoroutine(ResetUnit());
    }

    IEnumerator ResetUnit()
    {
        // Waits 0.2 seconds after the return before it rebuilds anything.
        yield return new WaitForSeconds(0.2f);
        if (reset)
        {
            reset = false;
            // The theme is found again by its title; IndexOf gives -1 for a title that is not
            // among the items.
            int num = popuplist.GetComponent<UIPopupList>().items.IndexOf(name);
            StopAllCoroutines();
            StartCoroutine(CreateItem(num));
        }
    }

    /// <summary>
    /// Adds the table cards that share rcdata's ui, in table order, up to the first row with gr 7:
    /// an owned card gains one count and a missing one is added.
    /// </summary>
    public void Buyunit()
    {
        List<RowCard> ulist = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();
        List<RowCard> rclist = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>().GetRowList().FindAll(x => (int)x.ui == (int)rcdata.ui);

        for (int i = 0; i < rclist.Count; i++)
        {
            if ((int)rclist[i].gr == 7)
            {
                break;
            }
            RowCard result = ulist.Find(x => (int)x.id == (int)rclist[i].id);
            if (result != null)
            {
                result.count++;
            }
            else
            {
                ulist.Add(rclist[i]);
            }
        }

        GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();

        SucPopup.SetActive(true);
        // The list is rebuilt on the next ChangeInfo_Back, so the new cards show there.
        reset = true;
    }

    public void GenLabel(GameObject le)
    {
        // The clicked label's text must equal one of the popup items; its position among them is
        // the theme index.
        name = le.GetComponent<UILabel>().text;

        Debug.Log(name);
        int num = popuplist.GetComponent<UIPopupList>().items.IndexOf(name);

        // Rows of the list before still being built stop here; the new list starts over.
        StopAllCoroutines();
        StartCoroutine(CreateItem(num));
    }
    
    /// <summary>
    /// Clears the table, refills the popup from the encyclopedia rows, then starts GenEnc for the
    /// theme at num.
    /// </summary>
    IEnumerator CreateItem(int num)
    {
        itemcount = 0;
        int count = table.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(table.transform.GetChild(i).gameObject);
        }
        // Destroy takes effect at the end of the frame, so this wait lets the old rows go before
        // new ones are added and repositioned.
        yield return null;
        gm = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>();
        ct = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>();
        ec = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<Encyclopedia>();
        rd = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<relicmgr>();

        popuplist.GetComponent<UIPopupList>().items.Clear();
        for (j = 0; j < ec.GetRowList().Count; j++)
        {
            popuplist.GetComponent<UIPopupList>().items.Add(ec.GetRowList()[j].title);
        }
        popuplist.transform.FindChild("Label").GetComponent<UILabel>().text = ec.GetRowList()[num].title;
        // rc holds the card table rows of the chosen theme, in table order; GenEnc reads them in
        // groups of seven.
        rc = ct.GetRowList().FindAll(x => x.theme == ec.GetRowList()[num].theme);
        scroll.GetComponent<UIScrollBar>().value = 0;

        StartCoroutine(GenEnc(num));
    }

    /// <summary>
    /// Builds one row per frame by starting itself again, then adds the relic row and repositions
    /// the table once more.
    /// </summary>
    IEnumerator GenEnc(int num)
    {
        yield return null;

        if (itemcount < rc.Count)
        {
            GameObject obj = Instantiate(Resources.Load("EncMainItem")) as GameObject;
            obj.transform.parent = table.transform;
            // The name starts with the zero-padded row number: itemcount 14 gives "02".
            obj.name = string.Format("{0:00}", itemcount / 7) + rc[itemcount].name;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(0, itemcount, 0);
            // A card with no Dialouge entry leaves its row without a name or slot cards.
            if (ct.Dialouge.TryGetValue(rc[itemcount].id, out dd))
            {
                obj.transform.FindChild("Name").GetComponent<UILabel>().text = dd.name;

                // Slots 1 to 6 take cards itemcount to itemcount+5, all drawn with the first
                // card's sprite; the seventh card of each group has no slot.
                for (int i = 0; i < 6; i++)
                {
                    obj.transform.FindChild("EncItem_" + (i + 1) + "/Unitimage").GetComponent<UISprite>().spriteName = rc[itemcount].file;
                    obj.transform.FindChild("EncItem_" + (i + 1)).GetComponent<Cardinfo>().SetCardInfo(rc[itemcount + i]);
                    // The group whose seven cards end the list marks its slots LastCard: with 21
                    // cards, the row that starts at 14.
                    if (itemcount + 7 == rc.Count)
                    {
                        obj.transform.FindChild("EncItem_" + (i + 1)).GetComponent<Cardinfo>().LastCard = true;
                    }
                }
            }

            itemcount = itemcount + 7;
            table.GetComponent<UITable>().Reposition();
            StartCoroutine(GenEnc(num));
        }
        else
        {
            // The reward is read as ':'-separated fields, and the second field is the relic index;
            // an empty reward builds no relic row.
            string data = ec.GetRowList()[num].reward;
            string[] dataresult = data.Split(':');

            if (data != string.Empty)
            {
                GameObject objlast = Instantiate(Resources.Load("LastItem")) as GameObject;
                objlast.transform.parent = table.transform;
                RowRelic rcresult = rd.GetRowList().Find(x => x.relic_index.ToString() == dataresult[1]);
                DefaultRelicData drd = rd.GetRelicData(Convert.ToInt32(dataresult[1]));
                if (drd != null)
                {
                    // The name 99Last is how EncItem.GetReword finds this row with
                    // GameObject.Find.
                    objlast.name = string.Format("{0:00}", 99) + "Last";
                    objlast.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    objlast.transform.localPosition = new Vector3(0, -1, 0);

                    tx = Resources.Load("Unit/" + rcresult.file) as Texture2D;

                    objlast.GetComponent<EncLastItem>().rc = rcresult;
                    objlast.transform.FindChild("EncItem/Unitimage").GetComponent<UISprite>().spriteName = rcresult.file;
                    objlast.transform.FindChild("Name").GetComponent<UILabel>().text = drd.name;
                    objlast.transform.FindChild("Text/Label").GetComponent<UILabel>().text = drd.effect_text;

                }
            }
            table.GetComponent<UITable>().Reposition();
        }
    }
}
