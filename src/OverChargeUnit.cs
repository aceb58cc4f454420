/*
 * Runs a card Mlv-raising screen. It lists the player's cards of one grade as material and
 * auto-selects their copies beyond the first until the count reaches maxcard. It prices the step
 * in gold and enables Btn only when both gold and material suffice. OnEnable and CardGen rebuild
 * the list through GenCard and a chain of CreateCard coroutines. Enchant spends the gold, raises
 * Mlv, consumes the selected copies, and then CleanCard prunes and re-selects. Cost and maxcard
 * both derive from Mlv - 29, and most state lives in fields these coroutines share.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;

public class OverChargeUnit : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance sees the list last assigned from FindAll_grade; each rebuild
    /// replaces it.
    /// </summary>
    public static System.Collections.Generic.List<RowCard> gradecard = new System.Collections.Generic.List<RowCard>(256);
    public GameObject ScrollBar;
    public int SelectCardgr;
    public GameObject Tablecard;
    public GameObject Left;
    public GameObject Right;
    public GameObject mtlCount;
    public GameObject unitmain;
    public GameObject Btn;
    /// <summary>
    /// Material counted so far: the sum of count - 1 over selected cards, clamped to maxcard.
    /// </summary>
    public int CardCount;
    /// <summary>
    /// The CreateCard link currently running; GenCard stops it before a rebuild.
    /// </summary>
    private System.Collections.IEnumerator coroutineCard;
    // Counts GenCard calls, so that only the latest one goes on to build the list.
    int lastGenCard;
    /// <summary>
    /// Gold cost shown on Btn and compared with the user's gold to enable it.
    /// </summary>
    private int Valuedata;
    private RowCard rcmtl;
    private RowCard rcdata;
    private RowCard befor_rcdata;
    /// <summary>
    /// Index into gradecard for the CreateCard chain; GenCard resets it to 0.
    /// </summary>
    private int CreateCardcount;
    /// <summary>
    /// 0 while CreateCard still auto-selects; set to 1 at the first listed card it does not select,
    /// after which no later card is selected.
    /// </summary>
    private int CardCountResult;
    private static System.Collections.Generic.Dictionary<string, int> acd;
    /// <summary>
    /// Starts at 30 but is overwritten with Mlv - 29 whenever material is counted; for example, Mlv
    /// 35 gives 6.
    /// </summary>
    private int maxcard = 30;

    public int GetMaxCard()
    {
        return maxcard;
    }

    public void SetMtl(RowCard r)
    {
        rcmtl = r;
    }

    public System.Collections.Generic.List<RowCard> FindAll_grade(int find)
    {
        // Matches ids strictly between find*1000 and (find+1)*1000: find 3 gives ids 3001 to 3999,
        // and 3000 and 4000 themselves are excluded.
        var data = (find + 1)*1000;
        return
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().FindAll(
                x => x.id < data && x.id > data - 1000);
    }

    private void Start()
    {
    }

    public void OnEnable()
    {
        rcdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().rc;
        // Cost is (Mlv - 29) * 10,000,000 minus limit_break_gold_down percent of it, truncated to
        // int: Mlv 31 with 20 gives 20,000,000 - 4,000,000 = 16,000,000. The product fits in int
        // only while Mlv - 29 is at most 214.
        Valuedata = (rcdata.Mlv - 29)*10000000 -
                    (int)
                        ((rcdata.Mlv - 29)*10000000*
                         ((float) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.
                             limit_break_gold_down/100));

        Debug.Log(GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.limit_break_gold_down);
        Debug.Log((rcdata.Mlv - 29)*10000000);

        // Starts disabled; the CreateCard chain enables it once the rebuilt list shows enough gold
        // and material.
        Btn.GetComponent<UIButton>().isEnabled = false;
        Btn.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0:n0}", Valuedata) + "Gold";
        transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = string.Empty;
        // All seven star sprites are cleared before the first gr are lit, so a card with fewer
        // stars than the last one shows no leftovers.
        for (var i = 1; i < 8; i++)
        {
            transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = false;
            transform.FindChild("card_next/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
        }
        for (var i = 1; i < rcdata.gr + 1; i++)
        {
            transform.FindChild("card/Star" + i).GetComponent<UISprite>().enabled = true;
            transform.FindChild("card_next/Unitimage/Star" + i).GetComponent<UISprite>().enabled = true;
        }
        for (var i = 1; i < 8; i++)
        {
            transform.FindChild("card_Stuff/Unitimage/Star" + i).GetComponent<UISprite>().enabled = false;
        }

        // Opening the screen always lists grade 6 first, through the same delayed rebuild that the
        // grade buttons use.
        CardGen(6);

        Left.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture =
            Resources.Load("Unit/" + rcdata.file) as Texture2D;
        Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture =
            Resources.Load("Unit/" + rcdata.file) as Texture2D;

        Left.transform.FindChild("Unitimage/Level").GetComponent<UILabel>().text = "Lv " + rcdata.Mlv;
        // Right shows the level after one step, Mlv + 1.
        Right.transform.FindChild("Unitimage/Level").GetComponent<UILabel>().text = "Lv " + (rcdata.Mlv + 1);

        transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
        transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;

        ScrollBar.GetComponent<UIScrollBar>().value = 0;
    }

    public void CardGenLabel(GameObject le)
    {
        Debug.Log(le.GetComponent<UILabel>().text);

        // Each star count accepts two label texts; any other text leaves the list unchanged.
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

    public void CleanCard()
    {
        StartCoroutine(CardClean());
    }

    /// <summary>
    /// Runs after an enchant: it removes cards with fewer than two copies, re-selects the rest and
    /// recounts material against the new maxcard.
    /// </summary>
    private System.Collections.IEnumerator CardClean()
    {
        CardCount = 0;

        // Destroy takes effect only at the end of the frame, so childCount and the child indices
        // stay stable through this loop.
        for (var count = 0; count < Tablecard.transform.childCount; count++)
        {
            if (Tablecard.transform.GetChild(count).GetComponent<Cardinfo>().rc.count < 2)
            {
                Destroy(Tablecard.transform.GetChild(count).gameObject);
            }
            if (CardCount < maxcard)
            {
                if (!Tablecard.transform.GetChild(count).GetComponent<Cardinfo>().OverChargeSelect)
                {
                    Tablecard.transform.GetChild(count).GetComponent<Cardinfo>().SelectOvermatInsert();
                }
                // Each card adds its copies beyond the first: a card with count 4 adds 3.
                CardCount = CardCount + Tablecard.transform.GetChild(count).GetComponent<Cardinfo>().rc.count - 1;
                // maxcard follows the Mlv raised by EnchantEffect, and the clamp below keeps
                // CardCount at or under it.
                maxcard = rcdata.Mlv - 29;
                if (CardCount > maxcard)
                {
                    CardCount = maxcard;
                }
                mtlCount.GetComponent<UILabel>().text = CardCount + "/" + maxcard;
                Valuedata = maxcard*10000000 -
                            (int)
                                (maxcard*10000000*
                                 ((float)
                                     GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().
                                         relic_point.limit_break_gold_down/100));

                Btn.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0:n0}", Valuedata) +
                                                                                "G";
            }
            // The button is re-evaluated per card, so after the loop it reflects the final count
            // and cost.
            if ((long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >=
                Valuedata &&
                CardCount >= maxcard)
            {
                Btn.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                Btn.GetComponent<UIButton>().isEnabled = false;
            }
        }

        // The table is repositioned on two later frames, so the layout runs after the destroyed
        // children are gone.
        yield return null;
        Tablecard.GetComponent<UITable>().Reposition();
        yield return null;
        Tablecard.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// Recounts without rebuilding: it re-reads the card by id, recomputes the cost and counts the
    /// spare copies of cards already marked OverChargeSelect.
    /// </summary>
    public void ReflashCard()
    {
        rcdata =
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(
                x => x.id == rcdata.id);
        Valuedata = ((rcdata.Mlv - 29)*10000000) -
                    (int) ((rcdata.Mlv - 29)*10000000*((float) 
                        GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.limit_break_gold_down / 100));

        CardCount = 0;
        // Replaces the shared list with grade 6, whatever grade is on show.
        gradecard = FindAll_grade(6);

        for (var i = 0; i < Tablecard.transform.childCount; i++)
        {
            var rc = Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().rc;
            var b = Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().OverChargeSelect;
            maxcard = rcdata.Mlv - 29;
            // Only selected cards with a spare copy count, and counting stops once maxcard is
            // reached.
            if (rc.count > 1 && b && CardCount < maxcard)
            {
                CardCount = CardCount + rc.count - 1;

                if (CardCount > maxcard)
                {
                    CardCount = maxcard;
                }
            }
        }

        if ((long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >=
            Valuedata &&
            CardCount >= maxcard)
        {
            Btn.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            Btn.GetComponent<UIButton>().isEnabled = false;
        }

        mtlCount.GetComponent<UILabel>().text = CardCount + "/" + maxcard;
    }

    public void CardGen(int gen)
    {
        // SelectCardgr keeps the grade so EnchantEffect can rebuild the same list after a step.
        SelectCardgr = gen;
        StartCoroutine(GenCard(gen));
    }

    private System.Collections.IEnumerator GenCard(int grade)
    {
        // Each call takes a new number, and after each wait a call that is no longer the latest
        // returns early; rapid grade switches therefore leave only the last rebuild running.
        int call = ++lastGenCard;
        yield return null;
        CardCount = 0;
        gradecard = FindAll_grade(grade);

        var count = Tablecard.transform.childCount;
        if (coroutineCard != null)
        {
            // Stopping the current link ends the whole chain, since each link starts the next only
            // at its own end.
            StopCoroutine(coroutineCard);
        }
        yield return null;
        if (call != lastGenCard)
            yield break;

        for (var i = 0; i < count; i++)
        {
            Destroy(Tablecard.transform.GetChild(i).gameObject);
        }

        // One more frame lets the destroyed children leave the table before new ones are added.
        yield return null;
        if (call != lastGenCard)
            yield break;

        ScrollBar.GetComponent<UIScrollBar>().value = 0;

        CreateCardcount = 0;
        CardCountResult = 0;
        coroutineCard = CreateCard(gradecard);
        StartCoroutine(coroutineCard);
    }

    /// <summary>
    /// Handles one entry per call: it shows gradecard[CreateCardcount] if that entry has more than
    /// one copy, advances the index, waits a frame and starts a fresh CreateCard stored in
    /// coroutineCard. The else branch ends the chain once the index passes the list's end.
    /// </summary>
    private System.Collections.IEnumerator CreateCard(System.Collections.Generic.List<RowCard> gradecard)
    {
        if (CreateCardcount < gradecard.Count)
        {
            if (gradecard[CreateCardcount].count > 1)
            {
                Valuedata = (maxcard*10000000) -
                            (int)
                                (maxcard*10000000*
                                 ((float) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().
                                     relic_point.limit_break_gold_down/100));

                var obj = Instantiate(Resources.Load("cardom")) as GameObject;
                obj.transform.parent = Tablecard.transform;
                obj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

                // x steps by 102 per list index, skipped entries included, so index 2 starts at
                // 255; Reposition then lays the table out.
                obj.transform.localPosition = new Vector3(51 + CreateCardcount * 102, 60.25f, 1);

                obj.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);

                for (var i = 1; i < gradecard[CreateCardcount].gr + 1; i++)
                {
                    obj.transform.FindChild("Star" + i).gameObject.SetActive(true);
                }

                yield return null;
                Tablecard.GetComponent<UITable>().Reposition();

                // Cards are auto-selected in list order until CardCount reaches maxcard; the next
                // card sets CardCountResult, and no card after it is selected.
                if (CardCount < maxcard && CardCountResult == 0)
                {
                    obj.GetComponent<Cardinfo>().SelectOvermatInsert();

                    // Example: maxcard 6, CardCount 4 and a card with count 4 add 3 to give 7,
                    // which is clamped to 6.
                    CardCount = CardCount + gradecard[CreateCardcount].count - 1;
                    maxcard = rcdata.Mlv - 29;
                    if (CardCount >= maxcard)
                    {
                        CardCount = maxcard;
                    }
                    mtlCount.GetComponent<UILabel>().text = CardCount + "/" + maxcard;
                }
                else
                {
                    CardCountResult = 1;
                }

                if ((long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >=
                    Valuedata &&
                    CardCount >= maxcard)
                {
                    Btn.GetComponent<UIButton>().isEnabled = true;
                }
                else
                {
                    Btn.GetComponent<UIButton>().isEnabled = false;
                }
            }
            CreateCardcount++;
            yield return null;
            coroutineCard = CreateCard(gradecard);
            StartCoroutine(coroutineCard);
        }
        else
        {
            // After the last entry, the cost and the button state are set once more from the final
            // count.
            yield return null;

            Valuedata = (maxcard*10000000) -
                        (int)
                            (maxcard*10000000*
                             ((float) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.
                                 limit_break_gold_down/100));

            if ((long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >=
                Valuedata &&
                CardCount >= maxcard)
            {
                Btn.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                Btn.GetComponent<UIButton>().isEnabled = false;
            }

            Tablecard.GetComponent<UITable>().Reposition();
        }
    }

    /// <summary>
    /// If gold covers Valuedata, it deducts the gold, raises Mlv on the card in the player's list,
    /// consumes the selected copies, saves, plays two effects a second apart and starts CleanCard.
    /// Otherwise it shows the gamemgr low-gold popup.
    /// </summary>
    private System.Collections.IEnumerator EnchantEffect()
    {
        var carddata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();

        var r2 =
            carddata.Find(
                x => x.id == rcdata.id);

        var count2 = carddata.IndexOf(r2);
        yield return null;

        float gold = (long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold;

        if ((long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >= Valuedata)
        {
            var obj = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
            obj.SetActive(true);

            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold =
                (long) GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold - Valuedata;

            // r2 is the player's list entry with rcdata's id; rcdata is then re-read from that
            // list by id.
            r2.Mlv++;
            rcdata =
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(
                    x => x.id == rcdata.id);

            CardCount = 0;
            gradecard = FindAll_grade(SelectCardgr);

            for (var i = 0; i < Tablecard.transform.childCount; i++)
            {
                var rc = Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().rc;
                var bobj = Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().OverChargeSelect;

                // maxcard still holds the value from before Mlv rose; CleanCard, started at the
                // end, recomputes it from the new Mlv.
                if (rc.count > 1 && bobj && CardCount < maxcard)
                {
                    // Each selected card gives its copies beyond one and drops to count 1, and any
                    // excess past maxcard goes back to it. With maxcard 6, CardCount 4 and count
                    // 4, the total is 7, so the card keeps 1 + 1 = 2 and CardCount becomes 6.
                    CardCount = CardCount + gradecard.Find(x => x.id == rc.id).count - 1;
                    gradecard.Find(x => x.id == rc.id).count = 1;

                    if (CardCount > maxcard)
                    {
                        var r = gradecard.Find(x => x.id == rc.id);
                        r.count = (ObscuredInt) (r.count + (CardCount - maxcard)); // 넘치는 수량 다시 복구
                        CardCount = maxcard;
                        Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().rc =
                            gradecard.Find(x => x.id == rc.id);
                    }
                    else
                    {
                        Tablecard.transform.GetChild(i).GetComponent<Cardinfo>().rc =
                            gradecard.Find(x => x.id == rc.id);
                    }
                }
            }
            Valuedata = (maxcard * 10000000) - (int)(maxcard * 10000000 * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.limit_break_gold_down / 100));

            mtlCount.GetComponent<UILabel>().text = CardCount + "/" + maxcard;

            Btn.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0:n0}", Valuedata) + "G";


            // Flags the unit screen through its reflash field.
            unitmain.GetComponent<UnitSelect>().reflash = true;

            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();

            // The second effect and the level labels follow one second after the first effect.
            yield return new WaitForSeconds(1f);

            var obj2 = Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[1]);
            obj2.SetActive(true);

            Left.transform.FindChild("Unitimage/Level").GetComponent<UILabel>().text = "Lv " + rcdata.Mlv;
            Right.transform.FindChild("Unitimage/Level").GetComponent<UILabel>().text = "Lv " + (rcdata.Mlv + 1);
            // lv is set to the raised Mlv before SaveCard writes the cards.
            rcdata.lv = rcdata.Mlv;
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
            CleanCard();

            string eventKey = "cardEvent";
            // The event records the card's gr and id as ints.
            var parameters = new System.Collections.Generic.Dictionary<string, object>{
        { "breakthrough",(int)rcdata.gr },
        { "cardIndex",(int)rcdata.id}
        };

            var ar = Analytics.CustomEvent(eventKey, parameters);
            Debug.Log("Unity Analytics : " + ar);


        }
        else
        {
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
        }
    }

    private System.Collections.IEnumerator BtnReflash()
    {
        // Disables the button at once; it is turned on again only by a later recount such as
        // CleanCard.
        Btn.GetComponent<UIButton>().isEnabled = false;
        yield return new WaitForSeconds(2f);
    }

    public void Enchant()
    {
        // EnchantEffect runs up to its first yield before BtnReflash starts, so the button is
        // already disabled when Enchant returns.
        StartCoroutine(EnchantEffect());
        StartCoroutine(BtnReflash());
    }
}
