/*
 * Drives the results screen of a multi-draw gacha. A draw video plays, then the cards of the
 * current step are revealed one at a time while a running point total counts up and a letter rank
 * is shown. After that, either the next draw starts automatically or control passes to
 * GambleUI.finalview. PlayEffect starts a round through Next, which calls Reflashunit, and
 * Reflashunit launches the StepCard, PointNext and RankDisplay coroutines, keeping their handles
 * so PlayEffect and Finalview can stop them. m_bFinish gates new rounds: it is cleared when a
 * round starts and set again by ResetTime, by the video's end event or on enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Graderesult : MonoBehaviour {
    GameObject GameRoot;
    public GameObject result;
    public GameObject resultview;
    public GameObject resultfinal;
    public GameObject count, totalcardpoint;
    public GameObject[] UnitCard = new GameObject[10];
    public GameObject[] Gachball = new GameObject[10];
    public GameObject EffectNext, Effect;
    public GameObject Rank;

    public GameObject ResultButton, NextButton;
    public GameObject NextTimeText;

    /// <summary>
    /// Cleared by PlayEffect when a round starts; while it is false, PlayEffect will not start
    /// another round.
    /// </summary>
    public bool m_bFinish = true;
    bool isReady = false;
    /// <summary>
    /// nowpoint is the draw count derived in Reflashunit and totalpoint is the target from
    /// gamemgr.GetNumCount; PlayEffect ends the sequence once nowpoint reaches a positive
    /// totalpoint.
    /// </summary>
    int nowpoint;
    int totalpoint;
    /// <summary>
    /// Grade points summed over every step since OnEnable; unlike listPoint, it is not reset for
    /// each step.
    /// </summary>
    int cardpoint = 0;
    /// <summary>
    /// Seconds left on the auto-advance countdown, set to 9 by Nextplaytime and decremented in
    /// Update.
    /// </summary>
    float nexttime = 0;

    public GameObject Video;
    public GameObject Gachamachin;

    /// <summary>
    /// Handles of running coroutines, kept so they can be stopped before a new round or before the
    /// final view opens.
    /// </summary>
    IEnumerator pointnext, NextGamble, OpenGrade;
    /// <summary>
    /// Running point totals after each card of the current step, consumed in order by PointNext.
    /// </summary>
    List<int> pointnextlist = new List<int>();

    public MediaPlayerCtrl scrMedia;

    /// <summary>
    /// listPoint is the current step's point sum, pointnextvalue indexes pointnextlist, and j is
    /// the next card slot StepCard reveals.
    /// </summary>
    int listPoint;
    int pointnextvalue;
    int j;

    void Start()
    {
        // OnEnd fires when the clip finishes, re-enabling rounds and hiding the video object.
        scrMedia.OnEnd += OnEnd;

        scrMedia.Load("e_gacha_spread_10.mp4");
        scrMedia.Play();

        Gachamachin.SetActive(false);
    }

    void OnEnd()
    {
        m_bFinish = true;
        Video.SetActive(false);
    }

    public void Finalview()
    {
        Rank.SetActive(false);
        // Stops every pending reveal, count and auto-advance coroutine so none of them fires after
        // the final view opens.
        if (OpenGrade != null) StopCoroutine(OpenGrade);
        if (NextGamble != null) StopCoroutine(NextGamble);
        if (pointnext != null) StopCoroutine(pointnext);
        this.transform.parent.GetComponent<GambleUI>().finalview();
    }

    public void PlayEffect()
    {
        nexttime = 0;
        // Cancels any pending auto-advance and count-up so a manual press does not run alongside
        // them.
        if (NextGamble != null) StopCoroutine(NextGamble);
        if (pointnext != null) StopCoroutine(pointnext);
        // All draws are done, so the code goes straight to the final view; the totalpoint > 0 test
        // keeps an unset target of 0 from ending the sequence early.
        if (nowpoint >= totalpoint && totalpoint > 0)
        {
            Rank.SetActive(false);
            if (OpenGrade != null) StopCoroutine(OpenGrade);
            this.transform.parent.GetComponent<GambleUI>().finalview();
        }
        else if(m_bFinish)
        {
            // Shows a closed ball in every slot, and StepCard later swaps each ball for its card;
            // Gachball must be at least as long as UnitCard.
            for(int i = 0; i < UnitCard.Length; i++)
            {
                UnitCard[i].SetActive(false);
                Gachball[i].SetActive(true);
            }
            m_bFinish = false;
            StartCoroutine(Next());
        }
    }

    /// <summary>
    /// After 2 s the machine reappears and a 9 s countdown starts; 6 s later the Next button shows
    /// as pressed, and 2 s after that PlayEffect starts the next round, when nexttime is about 1,
    /// so the label shows 4 down to 1.
    /// </summary>
    IEnumerator Nextplaytime()
    {
        yield return new WaitForSeconds(2.0f);
        Gachamachin.SetActive(true);
        Rank.SetActive(false);
        nexttime = 9.0f;
        yield return new WaitForSeconds(6.0f);
        NextButton.GetComponent<PressGacha>().OnPress(true);
        yield return new WaitForSeconds(2.0f);
        PlayEffect();
    }

    void Update()
    {
        // PointNext sets the total label's scale to 2, and this shrinks it by 4 units per second,
        // so it is back at 1 after 0.25 s and clamped there.
        float point = totalcardpoint.transform.localScale.x;
        if(point > 1.0f)
        {
            point -= Time.deltaTime * 4.0f;
            if(point < 1.0f)
            {
                point = 1.0f;
            }
            totalcardpoint.transform.localScale = new Vector3(point, point, 1.0f);
        }

        if(nexttime > 0)
        {
            nexttime -= Time.deltaTime;
        }
        // Below 1 second, including 0 when idle, the label is blank; from 1 up to 5 it shows the
        // truncated seconds, so 3.7 shows 3; at 5 or more the label is left unchanged.
        if(nexttime < 1.0f)
        {
            NextTimeText.GetComponent<UILabel>().text = "";
        }
        else if(nexttime < 5.0f)
        {
            NextTimeText.GetComponent<UILabel>().text = ((int)nexttime).ToString();
        }
    }

    /// <summary>
    /// Replays the video, then after 2.5 s loads and reveals the step's cards, and 0.5 s later
    /// shows the effect.
    /// </summary>
    IEnumerator Next()
    {
        Video.SetActive(true);
        scrMedia.Play();
        Gachamachin.SetActive(false);
        Effect.SetActive(false);
        Rank.SetActive(false);
        totalcardpoint.GetComponent<UILabel>().text = "0";

        yield return new WaitForSeconds(2.5f);
        
        Reflashunit();

        yield return new WaitForSeconds(0.5f);
        Effect.SetActive(true);
    }

    void OnEnable()
    {
        Gachamachin.SetActive(true);
        Effect.SetActive(false);
        cardpoint = 0;
        nowpoint = 0;
        totalpoint = 0;
        m_bFinish = true;
        GameRoot = GameObject.FindGameObjectWithTag("GameRoot");
		// The result button is disabled when the target count is 10, except in compress mode,
		// where it is always enabled.
		if(GameRoot.GetComponent<gamemgr>().GetNumCount() == 10)
        {
            ResultButton.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            ResultButton.GetComponent<UIButton>().isEnabled = true;
        }
        if(this.transform.parent.GetComponent<GambleUI>().compress)
        {
            ResultButton.GetComponent<UIButton>().isEnabled = true;
        }
        count.GetComponent<UILabel>().text = "0"+" / "+GameRoot.GetComponent<gamemgr>().GetNumCount();
        totalcardpoint.GetComponent<UILabel>().text = "0";
        for (int i = 0; i < UnitCard.Length; i++)
        {
            UnitCard[i].SetActive(false);
            Gachball[i].SetActive(false);
        }
        m_bFinish = true;
        Video.SetActive(false);
    }


    /// <summary>
    /// Allows PlayEffect again 0.4 s after the last card of a step is revealed.
    /// </summary>
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0.4f);
        m_bFinish = true;
    }

    /// <summary>
    /// Polls once per frame until isReady is true, then refreshes GameRoot and starts a round.
    /// </summary>
    IEnumerator ReadyToPlay()
    {
        while (!isReady)
        {
            yield return null;
        }
        Debug.Log("Final");
        GameRoot = GameObject.FindGameObjectWithTag("GameRoot");
        PlayEffect();
    }
    
    /// <summary>
    /// Reveals one card in slot j per call, then waits 1/20 s and starts a fresh instance for the
    /// next slot, so a 10-card step takes about half a second. When j reaches the list count, it
    /// schedules ResetTime instead. listcard must hold no more entries than UnitCard has slots.
    /// </summary>
    IEnumerator StepCard(List<RowCard> listcard)
    {
        yield return null;
        if (j < listcard.Count)
        {
            UnitCard[j].SetActive(true);
            Gachball[j].SetActive(false);
            UnitCard[j].transform.FindChild("background/Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/"+listcard[j].file) as Texture;
            // Hides all seven stars, then shows id / 1000 of them, so id 3012 lights stars 1 to 3.
            UnitCard[j].transform.FindChild("background/Star" + 1).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 2).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 3).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 4).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 5).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 6).gameObject.SetActive(false);
            UnitCard[j].transform.FindChild("background/Star" + 7).gameObject.SetActive(false);
            for (int i = 0; i < listcard[j].id / 1000; i++)
            {
                Transform trb = UnitCard[j].transform.FindChild("background/Star" + (i + 1));
                UnitCard[j].transform.FindChild("background/Star" + (i + 1)).gameObject.SetActive(true);
            }
            UnitCard[j].transform.FindChild("background/Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + listcard[j].file) as Texture;
            // A card is worth 4 to the power gr-1, so grade 1 gives 1 and grade 6 gives 1024; any
            // other grade gives 0.
            int pointvalue = 0;
            if (listcard[j].gr == 1) pointvalue = 1;
            if (listcard[j].gr == 2) pointvalue = 4;
            if (listcard[j].gr == 3) pointvalue = 16;
            if (listcard[j].gr == 4) pointvalue = 64;
            if (listcard[j].gr == 5) pointvalue = 256;
            if (listcard[j].gr == 6) pointvalue = 1024;
            UnitCard[j].GetComponent<OpenCard>().cardpoint = pointvalue;
            // Staggers each card's open timing by slot: for j = 3, runtime = 1 + 0.6 + 0.18 = 1.78
            // and runtimemax = 1.6.
            UnitCard[j].GetComponent<OpenCard>().runtime = 1.0f + ((j / 1.0f)*0.2f)+(j*0.06f);
            UnitCard[j].GetComponent<OpenCard>().runtimemax = 1.0f + ((j / 1.0f) * 0.2f);
            j++;
            yield return new WaitForSeconds((1f / 20.0f));
            StartCoroutine(StepCard(listcard));
        }
        else
        {
            StartCoroutine(ResetTime());
        }
        yield return null;
    }

    IEnumerator RankDisplay()
    {
        // Compress mode skips the rank panel and, after 2 s, only chooses between the next draw
        // and the final view.
        if (transform.parent.GetComponent<GambleUI>().compress)
        {
            yield return new WaitForSeconds(2.0f);
            if (!GameRoot.GetComponent<gamemgr>().Islast())
            {
                NextGamble = Nextplaytime();
                StartCoroutine(NextGamble);
            }
            else
            {
                yield return new WaitForSeconds(2.0f);
                Rank.SetActive(false);
                transform.parent.GetComponent<GambleUI>().finalview();
            }
        }
        else
        {
            yield return new WaitForSeconds(2.0f);
            Rank.SetActive(true);

            string result = "SSS++";

            // Integer division, so ten grade-3 cards give 160 / 10 = 16.
            int ResultPoint = listPoint / 10;


            List<int> point = new List<int>();
            point.Add(0);
            point.Add(20);
            point.Add(40);
            point.Add(60);
            point.Add(80);
            point.Add(100);
            point.Add(300);
            point.Add(500);
            point.Add(700);
            point.Add(1024);

            int TargetNum = 0;
            // This j is a local variable and leaves the field used by StepCard untouched. The loop
            // finds the first threshold above ResultPoint. Threshold 0 is never above a
            // non-negative score, so TargetNum stays 0 only for scores of 1024 or more, which keep
            // "SSS++".
            for (int j = 0; j < 10; j++)
            {
                if (point[j] > ResultPoint)
                {
                    TargetNum = j;

                    // Letter bands: below 20 is F, 20 to 39 is E, and so on up to 300 to 499 for
                    // S, 500 to 699 for SS and 700 to 1023 for SSS.
                    if (ResultPoint < 1024) result = "SSS";
                    if (ResultPoint < 700) result = "SS";
                    if (ResultPoint < 500) result = "S";
                    if (ResultPoint < 300) result = "A";
                    if (ResultPoint < 100) result = "B";
                    if (ResultPoint < 80) result = "C";
                    if (ResultPoint < 60) result = "D";
                    if (ResultPoint < 40) result = "E";
                    if (ResultPoint < 20) result = "F";
                    break;
                }
            }

            // Adds a suffix by the score's position within its band, split into fifths. For 16 in
            // the 0 to 20 band, 16 is not above 16 (80%) but is above 12 (60%), which gives "F+".
            if (TargetNum > 0)
            {
                string entrygrade = "";
                int raito = point[TargetNum] - point[TargetNum-1];
                if (raito*0.8f + point[TargetNum - 1] < ResultPoint)
                {
                    entrygrade = "++";
                }
                else if(raito*0.6f + point[TargetNum - 1] < ResultPoint)
                {
                    entrygrade = "+";
                }
                else if (raito*0.4f + point[TargetNum - 1] < ResultPoint)
                {
                    entrygrade = "";
                }
                else if (raito*0.2f + point[TargetNum - 1] < ResultPoint)
                {
                    entrygrade = "-";
                }
                else
                {
                    entrygrade = "--";
                }

                result += entrygrade;
            }

            Debug.Log(ResultPoint + " : " + result);
            Rank.transform.FindChild("Label").GetComponent<UILabel>().text = result;

            // If this is not the last step, the auto-advance countdown starts; otherwise the panel
            // holds 2 s more and the final view opens.
            if (!GameRoot.GetComponent<gamemgr>().Islast())
            {
                NextGamble = Nextplaytime();
                StartCoroutine(NextGamble);
            }
            else
            {
                yield return new WaitForSeconds(2.0f);
                Rank.SetActive(false);
                transform.parent.GetComponent<GambleUI>().finalview();
            }
        }
    }

    /// <summary>
    /// Shows pointnextlist entries one at a time, each with a scale pulse and thousands separators.
    /// It relaunches itself every 0.16 s and stores the new handle in pointnext so it can still be
    /// stopped. It expects pointnextlist to hold at least one entry.
    /// </summary>
    IEnumerator PointNext(float time)
    {
        yield return new WaitForSeconds(time);
        totalcardpoint.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
        totalcardpoint.GetComponent<UILabel>().text = string.Format("{0:n0}", pointnextlist[pointnextvalue]);

        pointnextvalue++;
        if (pointnextvalue < pointnextlist.Count)
        {
            yield return null;

            pointnext = PointNext(0.16f);

            StartCoroutine(pointnext);
        }
        else
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Loads the next step from gamemgr.StepView and starts the reveal, count-up and rank
    /// coroutines together; a null step means no draws remain, so it goes to the final view.
    /// </summary>
    public void Reflashunit()
    {
        j = 0;

        listPoint = 0;
        pointnextvalue = 0;
        pointnextlist.Clear();

        gamemgr gm = GameRoot.GetComponent<gamemgr>();
        List<RowCard> listcard = gm.StepView();

        if (listcard == null)
        {
            if (OpenGrade != null) StopCoroutine(OpenGrade);
            transform.parent.GetComponent<GambleUI>().finalview();
            return;
        }

        // Both sums use 4^(gr-1) points, and pointnextlist records the running total, so grades 1,
        // 2 and 3 give 1, 5 and 21.
        for (int i = 0; i < listcard.Count; i++)
        {
            if (listcard[i].gr == 1) listPoint+=1;
            if (listcard[i].gr == 2) listPoint+=4;
            if (listcard[i].gr == 3) listPoint+=16;
            if (listcard[i].gr == 4) listPoint+=64;
            if (listcard[i].gr == 5) listPoint+=256;
            if (listcard[i].gr == 6) listPoint+=1024;

            if (listcard[i].gr == 1) cardpoint += 1;
            if (listcard[i].gr == 2) cardpoint += 4;
            if (listcard[i].gr == 3) cardpoint += 16;
            if (listcard[i].gr == 4) cardpoint += 64;
            if (listcard[i].gr == 5) cardpoint += 256;
            if (listcard[i].gr == 6) cardpoint += 1024;
            pointnextlist.Add(listPoint);
        }

        StartCoroutine(StepCard(listcard));
        
        // (GetCount + GetLowCount) * 10, clamped to the target so the counter never passes
        // totalpoint; a sum of 3 gives 30, shown as 25 / 25 against a target of 25.
        nowpoint = gm.GetCount() * 10 + gm.GetLowCount() * 10;
        totalpoint = gm.GetNumCount();
        if(nowpoint > totalpoint)
        {
            nowpoint = totalpoint;
        }
        count.GetComponent<UILabel>().text = nowpoint+" / "+ totalpoint;
        // The first count-up value appears after 1 s, while StepCard is still revealing cards.
        pointnext = PointNext(1f);
        StartCoroutine(pointnext);

        OpenGrade = RankDisplay();
        StartCoroutine(OpenGrade);
    }
}
