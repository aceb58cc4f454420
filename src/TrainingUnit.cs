/*
 * Runs the card enchant screen. OnEnable reads the target card from gamemgr.rc, fills its labels,
 * star sprites, gold cost and grade popup, then calls CardGen for grade 1. CardGen sets the
 * success chance from the gap between the target's grade and the chosen material grade, then
 * starts GenCard. GenCard clears the table and lets CreateCard place one material card per frame.
 * Enchant runs EnchantEffect, which spends gold and one material copy and rolls against the chance
 * plus a per-grade bonus kept in ObscuredPrefs, raising the target's con on success or growing
 * that bonus on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class TrainingUnit : MonoBehaviour
{
    public GameObject ScrollBar;
    public int SelectCardGrade = 0;

    public GameObject Tablecard;

    public GameObject Left;
    public GameObject Right;

    public GameObject popuplist;

    public GameObject unitmain;

    public GameObject Btn;

    /// <summary>
    /// Static, so every TrainingUnit shares it; GenCard replaces it with a new list from
    /// FindAll_grade each time, so the 256 capacity is only a starting size.
    /// </summary>
    public static List<RowCard> gradecard = new List<RowCard>(256);    
    /// <summary>
    /// Holds the latest CreateCard link, since each link starts the next one; GenCard stops it
    /// before rebuilding so an older chain stops adding cards.
    /// </summary>
    private IEnumerator coroutineCard;
    // Counts GenCard calls, so that only the latest one goes on to build the list.
    int lastGenCard;
    /// <summary>
    /// Material card, set through SetMtl and set to null in EnchantEffect once it can no longer be
    /// used; BtnReflash re-enables the button only while it is set.
    /// </summary>
    private RowCard rcmtl;
    /// <summary>
    /// Target card, read from gamemgr.rc in OnEnable; its gr picks the cost, the chance and the
    /// bonus key.
    /// </summary>
    private RowCard rcdata;
    private RowCard befor_rcdata;
    /// <summary>
    /// Percent chance of success, set by CardGen from the grade gap; a gap outside 0 to 6 keeps the
    /// previous value, which starts at 100.
    /// </summary>
    private float Success_Score = 100f;
    /// <summary>
    /// Amount added to the stored per-grade bonus after a failed roll; reset to 0 before each use.
    /// </summary>
    private int Bonus_Score;
    /// <summary>
    /// Gold cost of one enchant, computed in OnEnable from the target's grade and the relic
    /// discount.
    /// </summary>
    private int enchantValue;
    /// <summary>
    /// Index of the list entry the next CreateCard link handles; it also sets that card's x
    /// position.
    /// </summary>
    private int CreateCardcount;
    /// <summary>
    /// Set once the first shown card of a build has been auto-selected as material, so later cards
    /// are not selected.
    /// </summary>
    private bool SelectCard;

    private static Dictionary<string, int> acq;

    public void SetMtl(RowCard r)
    {
        this.rcmtl = r;
    }


    public List<RowCard> FindAll_grade(int find)
    {
        // Grade n maps to ids strictly between n*1000 and (n+1)*1000: for find 3, find1 is 4000
        // and the filter keeps ids 3001 to 3999.
        int find1 = (find + 1) * 1000;
        List<RowCard> cardlist = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().FindAll(x => x.id < find1 && x.id > find1 - 1000);


        return cardlist;
    }

    void Start()
    {

    }
    public void OnEnable()
    {
        // Until a material is chosen, the enchant button stays off and shows the needs-material
        // text.
        transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
        transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text = "재료 필요";
        this.rcdata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().rc;

        // Left shows the current level as +con and Right the next one as +con+1; for con 2 that is
        // +2 and +3.
        Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + this.rcdata.con;
        Right.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + (this.rcdata.con + 1);

        // At the +5 cap there is no next level to preview, as after the enchant that reaches it.
        Right.transform.FindChild("Unitimage").gameObject.SetActive(this.rcdata.con < 5);

        transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = string.Empty;
        // The card_next label is shown only at the +5 cap.
        transform.FindChild("card_next/Label").GetComponent<UILabel>().enabled = this.rcdata.con >= 5;
        // All seven stars on both card views are hidden first, so a lower grade does not keep
        // stars lit from an earlier card; the next loop then lights Star1 up to Star gr.
        for (int j = 1; j<8;j++)
        {
            transform.FindChild("card/Star"+ j).GetComponent<UISprite>().enabled = false;
            transform.FindChild("card_next/Unitimage/Star" + j).GetComponent<UISprite>().enabled = false;
        }

        for (int j = 1; j < this.rcdata.gr + 1; j++)
        {
            transform.FindChild("card/Star" + j).GetComponent<UISprite>().enabled = true;
            transform.FindChild("card_next/Unitimage/Star" + j).GetComponent<UISprite>().enabled = true;
        }

        // The material slot starts empty: its stars, texture and count are hidden and the
        // placeholder sprite is shown until a material is set.
        for (int j = 1; j < 8; j++)
        {            
            transform.FindChild("card_Stuff/Unitimage/Star" + j).GetComponent<UISprite>().enabled = false;
        }

        Left.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + this.rcdata.file) as Texture2D;
        Right.transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + this.rcdata.file) as Texture2D; 

        transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
        transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;

        ScrollBar.GetComponent<UIScrollBar>().value = 0;

        // grade ends equal to gr for grades 1 to 7 and stays 0 otherwise, which leaves the popup list
        // empty.
        int grade = 0;
        // 셀렉트 팝업 리스트 가장 큰거로 초기화해두자        
        if(this.rcdata.gr == 1) grade = 1;
        if(this.rcdata.gr == 2) grade = 2;
        if(this.rcdata.gr == 3) grade = 3;
        if(this.rcdata.gr == 4) grade = 4;
        if(this.rcdata.gr == 5) grade = 5;
        if(this.rcdata.gr == 6) grade = 6;
        if(this.rcdata.gr == 7) grade = 7;
        // Cleared before the refill below, so reopening the screen does not duplicate entries.
        popuplist.GetComponent<UIPopupList>().items.Clear();

        // Builds the grade-1 material list and success chance, matching the label set to grade 1
        // below.
        CardGen(1);

        // Only the values Korean and English change text here; any other saved language leaves the
        // label as it was. The second pair of checks overwrites the first, so the label ends up
        // showing grade 1.
        string Local = ES2.Load<string>("local.txt?tag=local");
        if (Local == "Korean")
        {
            popuplist.transform.FindChild("Label").GetComponent<UILabel>().text = this.rcdata.gr + "성";
        }
        if (Local == "English")
        {
            popuplist.transform.FindChild("Label").GetComponent<UILabel>().text = this.rcdata.gr + "Star";
        }
        if (Local == "Korean")
        {
            popuplist.transform.FindChild("Label").GetComponent<UILabel>().text = 1 + "성";
        }
        if (Local == "English")
        {
            popuplist.transform.FindChild("Label").GetComponent<UILabel>().text = 1 + "Star";
        }

        // Walks from the target's grade down to 1 and adds an entry only for grades the player
        // owns a card of, so the list runs highest first; for gr 4 with owned cards of grades 4
        // and 2, the entries are 4 then 2.
        while (grade > 0)
        {
            if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => x.gr == grade) != null)
            {
                Local = ES2.Load<string>("local.txt?tag=local");
                if (Local == "Korean")
                {
                    popuplist.GetComponent<UIPopupList>().items.Add(grade + "성");
                }
                if (Local == "English")
                {
                    popuplist.GetComponent<UIPopupList>().items.Add(grade + "Star");
                }
            }
            grade--;
        }

        // Base cost doubles per grade up to grade 4, then is 200000, 1000000 and 10000000 for
        // grades 5 to 7, less that grade's relic percent discount truncated to int. Example: grade
        // 4 with a discount of 10 gives 80000 - 8000 = 72000. A grade outside 1 to 7 leaves the
        // cost at 0.
        int i = 0;
        if (this.rcdata.gr == 1)
        {
            i = 10000 -(int)(10000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade1 / 100f));

        }
        if (this.rcdata.gr == 2)
        {
            i = 20000 - (int)(20000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade2 / 100f));
        }
        if (this.rcdata.gr == 3)
        {
            i = 40000 - (int)(40000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade3 / 100f));
        }
        if (this.rcdata.gr == 4)
        {
            i = 80000 - (int)(80000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade4 / 100f));
        }
        if (this.rcdata.gr == 5)
        {
            i = 200000 - (int)(200000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade5 / 100f));
        }
        if (this.rcdata.gr == 6)
        {
            i = 1000000 - (int)(1000000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade6 / 100f));
        }
        if (this.rcdata.gr == 7)
        {
            i = 10000000 - (int)(10000000f * ((float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade7 / 100f));
        }
        // Logs the grade-4 discount whatever the target's grade; it does not change the cost.
        float goldDownGrade4 = (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_gold_down.grade4;
        Debug.Log(goldDownGrade4);

        enchantValue = i;
        // n0 groups thousands in the current culture, so 72000 shows as 72,000 Gold under an
        // English culture.
        transform.FindChild("Button_Enchant/Value").GetComponent<UILabel>().text = string.Format("{0:n0}", enchantValue) + " Gold";
    }

    /// <summary>
    /// Maps a popup entry's text in either language back to its grade; text matching none of the
    /// fourteen cases does nothing.
    /// </summary>
    public void CardGenLabel(GameObject le)
    {
        Debug.Log(le.GetComponent<UILabel>().text);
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

    /// <summary>
    /// Called from OnEnable and CardGenLabel; sets the chosen grade and chance, refreshes the
    /// labels and rebuilds the material list through GenCard.
    /// </summary>
    public void CardGen( int gen)
    {
        befor_rcdata = this.rcdata;
        this.SelectCardGrade = gen;
        // Chance falls with the gap between target and material grade: 100 for the same grade,
        // then 50, 25, 12, 5 and 1 plus the relic bonus for gaps 1 to 5, and only the relic's all
        // bonus at gap 6. Example: target gr 5 with gen 3 gives 25 plus enchant_chance_up.grade2.
        // A material grade above the target's leaves the previous chance.
        if(this.rcdata.gr - gen == 0)
        {
            Success_Score = 100f;
        }
        if (this.rcdata.gr - gen == 1)
        {
            Success_Score = 50f + (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade1;
        }
        if (this.rcdata.gr - gen == 2)
        {
            Debug.Log(GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade2);
            Success_Score = 25f + (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade2;            
        }
        if (this.rcdata.gr - gen == 3)
        {
            Success_Score = 12f + (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade3;
        }
        if (this.rcdata.gr - gen == 4)
        {
            Success_Score = 5f + (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade4;
        }
        if (this.rcdata.gr - gen == 5)
        {
            Success_Score = 1f + (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.grade5;
        }
        if (this.rcdata.gr - gen == 6)
        {
            Success_Score = (float)GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().relic_point.enchant_chance_up.all;
        }

        Bonus_Score = 0;
        transform.FindChild("info/Success").GetComponent<UILabel>().text = Success_Score + "%";
        // Shows the stored bonus for the target's grade, which every card of that grade shares.
        transform.FindChild("info/bonus").GetComponent<UILabel>().text = ObscuredPrefs.GetDouble("trainingbonus" + this.rcdata.gr) + "%" ;  
        StartCoroutine(GenCard(gen));
    }

    IEnumerator GenCard(int grade)
    {
        // Each call takes a number and, after each frame wait, stops if a newer call has started;
        // only the latest call clears and rebuilds, so quick popup changes cannot leave two lists
        // mixed in the table.
        int call = ++lastGenCard;
        yield return null;
        gradecard = FindAll_grade(grade);
        // The child count is taken before destroying; Destroy is deferred to the end of the frame,
        // so GetChild(i) still walks the same children during the loop.
        int count = Tablecard.transform.childCount;
        if(coroutineCard != null)
            StopCoroutine(coroutineCard);
        yield return null;
        if (call != lastGenCard)
            yield break;
        
        for(int i = 0; i < count; ++i)
        {
            Destroy(Tablecard.transform.GetChild(i).gameObject);
        }
        // Waiting a frame lets the destroyed cards leave before new ones are added and the table
        // repositions.
        yield return null;
        if (call != lastGenCard)
            yield break;
        
        ScrollBar.GetComponent<UIScrollBar>().value = 0;

        // Reset so the new chain starts at index 0 and auto-selects its first shown card.
        CreateCardcount = 0;        
        SelectCard = false;
        coroutineCard = CreateCard(gradecard);
        StartCoroutine(coroutineCard);
    }

    /// <summary>
    /// Handles one list entry, waits a frame, then starts a new coroutine for the next index, so
    /// cards appear one per frame; past the end it only repositions the table.
    /// </summary>
    IEnumerator CreateCard(List<RowCard> gradecard)
    {
        if(CreateCardcount < gradecard.Count)
        {
            // A card other than the target is offered if at least one copy is owned, except when
            // it has con, Start or GG above 0 and only one copy remains, in which case it is
            // skipped.
            if (this.rcdata.id != gradecard[CreateCardcount].id && gradecard[CreateCardcount].count > 0)
            {
                bool keepLastCard = (gradecard[CreateCardcount].con > 0 || gradecard[CreateCardcount].Start > 0 || gradecard[CreateCardcount].GG > 0) && gradecard[CreateCardcount].count == 1;
                if (keepLastCard)
                {
                    yield return null;
                }
                else
                {
                    GameObject tmp = Instantiate(Resources.Load("cardm")) as GameObject;
                    tmp.transform.parent = Tablecard.transform;
                    tmp.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    // x steps by 102 per list index, skipped entries included; Reposition then
                    // lets the UITable arrange the cards.
                    tmp.transform.localPosition = new Vector3(51f + ((this.CreateCardcount) * 102), 60.25f, 1f);
                    tmp.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);

                    // Hides the master marker on cards whose re flag is false, then lights one
                    // star per grade.
                    if (gradecard[CreateCardcount].re == false)
                    {
                        tmp.transform.FindChild("master").gameObject.SetActive(false);
                    }
                    for (int i = 1; i < gradecard[CreateCardcount].gr + 1; ++i)
                    {
                        tmp.transform.FindChild("Star" + i).gameObject.SetActive(true);
                    }
                    // Only the first card shown in a build is auto-selected as material through
                    // SelectMat.
                    if (SelectCard == false)
                    {
                        SelectCard = true;
                        tmp.GetComponent<Cardinfo>().SelectMat();
                    }
                    Tablecard.GetComponent<UITable>().Reposition();
                    yield return null;
                }
            }

            // The target's own card is offered only when a spare copy exists, that is a count
            // above 1.
            if (this.rcdata.id == gradecard[CreateCardcount].id && gradecard[CreateCardcount].count > 1)
            {
                GameObject tmp = Instantiate(Resources.Load("cardm")) as GameObject;
                tmp.transform.parent = Tablecard.transform;
                tmp.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                tmp.transform.localPosition = new Vector3(51f + ((this.CreateCardcount) * 102), 60.25f, 1f);
                tmp.GetComponent<Cardinfo>().SetCardInfo(gradecard[CreateCardcount]);

                if (gradecard[CreateCardcount].re == false)
                {
                    tmp.transform.FindChild("master").gameObject.SetActive(false);
                }
                for (int i = 1; i < gradecard[CreateCardcount].gr + 1; ++i)
                {
                    tmp.transform.FindChild("Star" + i).gameObject.SetActive(true);
                }
                if (SelectCard == false)
                {
                    SelectCard = true;
                    tmp.GetComponent<Cardinfo>().SelectMat();
                }
                Tablecard.GetComponent<UITable>().Reposition();
                yield return null;
            }
            CreateCardcount++;

            // The new link is stored so GenCard's StopCoroutine ends the chain at whichever link
            // is running.
            coroutineCard = CreateCard(gradecard);
            StartCoroutine(coroutineCard);
        }
        else
        {
            yield return null;
            Tablecard.GetComponent<UITable>().Reposition();
        }
    }



    /// <summary>
    /// Both coroutines start together: BtnReflash blocks the button for 1.5 seconds while
    /// EnchantEffect pays, rolls and updates the screen.
    /// </summary>
    public void Enchant()
    {
        
        StartCoroutine(EnchantEffect());
        StartCoroutine(BtnReflash());        
    }

    IEnumerator EnchantEffect()
    {
        // count2 is the target's index in the owned-card list and count, found below, the
        // material's index.
        List<RowCard> carddata = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard();
        RowCard r2 = carddata.Find(x => x.id == rcdata.id);
        int count2 = carddata.IndexOf(r2);
        yield return null;

        // Nothing is spent unless the target is below +5 and gold covers enchantValue; otherwise
        // the else branch opens GoldLesspopup.
        if (carddata[count2].con < 5 && GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold >= enchantValue)
        {
            // Gold is taken and saved before the roll, so a failed enchant still costs gold and
            // one material copy.
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gold -= enchantValue;
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();

            RowCard r = carddata.Find(x => x.id == rcmtl.id);
            int count = carddata.IndexOf(r);

        
            carddata[count].count--;
       
            transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().text = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => x.id == rcmtl.id).count.ToString();

            GameObject tmp3 = UnityEngine.Object.Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[0]);
            tmp3.SetActive(true);

            unitmain.GetComponent<UnitSelect>().reflash = true;

            // When the last copy is used up, the entry's lv, Mt and con are reset, the material is
            // cleared, the list rebuilt and the material slot returned to its placeholder.
            if (carddata[count].count < 1)
            {
                carddata[count].lv = 1;
                carddata[count].Mt = false;
                carddata[count].con = 0;
                this.rcmtl = null;

                StartCoroutine(GenCard(SelectCardGrade));
                transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;

                transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
                transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
                transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
                for (int j = 1; j < 8; j++)
                {
                    GameObject.Find("card_Stuff/Unitimage/Star" + j).GetComponent<UISprite>().enabled = false;
                }
            }

            // CreateCard hides an enhanced material of another card that is down to one copy, so
            // that material is deselected and the list rebuilt.
            if (carddata[count].con > 0 || carddata[count].Start > 0 || carddata[count].GG > 0)
            {
                if (carddata[count].count == 1 && carddata[count2].id != carddata[count].id)
                {
                    this.rcmtl = null;

                    StartCoroutine(GenCard(SelectCardGrade));
                }
            }

            // When the material is the target's own card, fewer than two copies leaves no spare,
            // so the slot is cleared as above.
            if (carddata[count].count < 2 && carddata[count2].id == carddata[count].id)
            {
                this.rcmtl = null;

                StartCoroutine(GenCard(SelectCardGrade));
                transform.FindChild("Button_Enchant").GetComponent<UIButton>().isEnabled = false;

                transform.FindChild("card_Stuff/Unitimage").GetComponent<UITexture>().enabled = false;
                transform.FindChild("card_Stuff/Unitimage/Count").GetComponent<UILabel>().enabled = false;
                transform.FindChild("card_Stuff/Unitimage_").GetComponent<UISprite>().enabled = true;
                for (int j = 1; j < 8; j++)
                {
                    GameObject.Find("card_Stuff/Unitimage/Star" + j).GetComponent<UISprite>().enabled = false;
                }
            }

            Bonus_Score = 0;
            // Succeeds when Random.value times 100 is at most the truncated chance plus the stored
            // bonus. Example: chance 25.5 and bonus 12 give 37, so about 37 percent of rolls
            // succeed.
            if ((UnityEngine.Random.value * 100f) <= (int)Success_Score + ObscuredPrefs.GetDouble("trainingbonus" + this.rcdata.gr))
            {
                // Success raises the target by one level and saves it, and after a second shows
                // effect[1]; at +5 the button turns off and the next-level preview is hidden. The
                // stored bonus for this grade then returns to 0.
                carddata[count2].con += 1;

                if (carddata[count2].con == 5)
                {
                    Btn.GetComponent<UIButton>().isEnabled = false;
                }
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();

                yield return new WaitForSeconds(1f);
                GameObject tmp = UnityEngine.Object.Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[1]);
                tmp.SetActive(true);

                if(carddata[count2].con >= 5)
                {
                    Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con;
                    Right.transform.FindChild("Unitimage").gameObject.SetActive(false);
                    GameObject.Find("card_next/Label").GetComponent<UILabel>().enabled = true;
                }
                else
                {
                    Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con;
                    Right.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + (carddata[count2].con + 1);
                }   
                ObscuredPrefs.SetDouble("trainingbonus" + this.rcdata.gr, 0);
            }
            else
            {
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveCard();
                yield return new WaitForSeconds(1f);
                GameObject tmp = UnityEngine.Object.Instantiate(GameObject.Find("EffectPos").GetComponent<EffectMgr>().effect[3]);
                tmp.SetActive(true);
                // On failure the bonus grows by the grade gap to the material: 25 for a gap of 1,
                // 12 for 2, 5 for 3, 1 for 4, and 0 otherwise, since Bonus_Score was reset.
                // Example: a gr 5 target failing with a gr 3 material adds 12.
                if (this.rcdata.gr - carddata[count].gr == 1)
                {
                    Bonus_Score = 25;
                }
                if (this.rcdata.gr - carddata[count].gr == 2)
                {
                    Bonus_Score = 12;
                }
                if (this.rcdata.gr - carddata[count].gr == 3)
                {
                    Bonus_Score = 5;
                }
                if (this.rcdata.gr - carddata[count].gr == 4)
                {
                    Bonus_Score = 1;
                }
                if (this.rcdata.gr - carddata[count].gr == 5)
                {
                    Bonus_Score = 0;
                }
                // The bonus is kept per target grade under trainingbonus plus gr, so it carries
                // over to other cards of the same grade.
                ObscuredPrefs.SetDouble("trainingbonus" + this.rcdata.gr, ObscuredPrefs.GetDouble("trainingbonus" + this.rcdata.gr) + Bonus_Score);
            }
            transform.FindChild("info/bonus").GetComponent<UILabel>().text = ObscuredPrefs.GetDouble("trainingbonus" + this.rcdata.gr) + "%";       
            
        }
        else
        {
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GoldLesspopup.SetActive(true);
            Left.transform.FindChild("Unitimage/EGrade").GetComponent<UILabel>().text = "+" + carddata[count2].con;
        }
    }

    /// <summary>
    /// Re-enables the button after 1.5 seconds only if rcdata.con is still below 5 and a material
    /// is still set.
    /// </summary>
    IEnumerator BtnReflash()
    {
        Btn.GetComponent<UIButton>().isEnabled = false;
        yield return new WaitForSeconds(1.5f);
        if(this.rcdata.con < 5 && this.rcmtl != null)
        {
            Btn.GetComponent<UIButton>().isEnabled = true;
        }
    }
}
