/*
 * Times the training of the player's unit cards and keeps a progress slider and the unit action
 * buttons in step with it. The static card list holds the cards, and selectcard is the one on
 * screen, so SetCard must run before the per-frame and button methods use it. Update moves a
 * seconds clock, logintimestack, forward from the value given to SetLoginTime. FixedUpdate checks
 * that clock against the selected card's Start and End, and when training ends it resets the card,
 * grants a one-time gem reward by grade and saves. MasterTraining starts training, offers a paid
 * skip or collects the reward; GemTraining pays to finish early, CancelTraining stops training,
 * and timeSet rebuilds the TrData list from each card's Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Works with a gamemgr component on the same GameObject for card data and saving, and with NGUI
/// widgets (UISlider, UILabel, UIButton) for display.
/// </summary>
public class MasterUnit : MonoBehaviour {

    public GameObject UnitMain;
    public GameObject Training;
    public GameObject UnitButton;
    public GameObject TraninButton;
    public GameObject BookButton;

    /// <summary>
    /// Comes from gamemgr in SetCard and is used only for its id, to find selectcard in the card
    /// list.
    /// </summary>
    private RowCard rc;
	/// <summary>
	/// The card whose training state is shown. FixedUpdate does nothing while this is null, and the
	/// other methods read its id, so SetCard has to run first.
	/// </summary>
	private RowCard selectcard;

    /// <summary>
    /// The slider being driven, either progressOrig or progressTutorial depending on the saved
    /// tutorial step. Its children "Training", "GetGem", "TrainingTime" and "Master" are switched
    /// so that one state shows at a time.
    /// </summary>
    public GameObject Progress;

    public GameObject progressOrig;
    public GameObject progressTutorial;

    private float startdeltatime;

    public GameObject RewardGem;

    public long timedata;

    /// <summary>
    /// One TrData per card in training, matched by index equal to the card id. Each entry has its
    /// own timer, which FixedUpdate uses when the shared clock is behind the card's Start.
    /// </summary>
    private List<TrData> TrTime = new List<TrData>();

    public GameObject MaxTraining;

    public GameObject Gemlesspopup;
    public GameObject UnitRoot;
    public GameObject TrainingPopup;

    /// <summary>
    /// Returns the list itself, so callers see later changes and can change its entries.
    /// </summary>
    public List<TrData> GetTrUnit()
    {
        return TrTime;
    }


    /// <summary>
    /// Static, so every instance shares the same cards. SetCard replaces it with the list from
    /// gamemgr, and 1024 is only the starting capacity.
    /// </summary>
    public static List<RowCard> card = new List<RowCard>(1024);

    /// <summary>
    /// Base clock value in seconds. While it is zero, Update does not advance the clock.
    /// </summary>
    public static int logintime = 0;
    /// <summary>
    /// Frame time added up since the last SetLoginTime.
    /// </summary>
    static double deltatime = 0;
    /// <summary>
    /// The current clock, logintime plus deltatime. Training Start and End values and the gem cost
    /// are all measured against it.
    /// </summary>
    static double logintimestack = 0;

    public int GetLoginTime()
    {
        return logintime;
    }

    /// <summary>
    /// Resets the added-up time so the clock starts exactly at t. For example, t = 1000 followed by
    /// 2.5 s of frames gives logintimestack = 1002.5.
    /// </summary>
    public void SetLoginTime(int t)
    {
        logintime = t;
        logintimestack = logintime;
        deltatime = 0;
    }

    public double Getlogindelta()
    {
        return logintimestack;
    }

    /// <summary>
    /// Starts timeSet, which matches the TrData list to the cards that have a training Start.
    /// </summary>
    public void StartGame() {
        StartCoroutine(timeSet());
    }

    /// <summary>
    /// Advances the clock only once a base time has been set. A frame longer than 1 s is logged but
    /// is still added in full.
    /// </summary>
    void Update()
    {
        if (logintime > 0)
        {
            if (Time.deltaTime > 1.0f)
            {
                Debug.Log(Time.deltaTime);
            }
            deltatime += Time.deltaTime;
            logintimestack = logintime + deltatime;
        }
    }

    /// <summary>
    /// Shows the tutorial slider at tutorial steps 2 and 3 and the normal one at other steps. If no
    /// step has been saved, Progress stays as it was.
    /// </summary>
    public void OnTutorial() {
        if (ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME"))
        {
            int tutorialStep = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
            if (tutorialStep == 2 || tutorialStep == 3)
            {
                Progress = progressTutorial;
            }
            else
            {
                Progress = progressOrig;
            }
        }
    }


	/// <summary>
	/// Every fixed step, adds fixed time to every TrData timer, then updates the slider for the
	/// selected card. When Start is non-zero, three cases follow: the clock is inside [Start, End),
	/// so progress comes from the clock; the clock is before Start, so progress comes from the
	/// entry's own timer; or the clock has reached End, so training finishes at once. When Start is
	/// zero, the card is idle and the panel shows its reward, master or training state.
	/// </summary>
	void FixedUpdate() {
        for(int i=0; i<TrTime.Count; i++)
        {
            TrTime[i].deltatime += Time.fixedDeltaTime;
        }
		if(selectcard != null) {
            if(selectcard.Start != 0) {
                // Training length in whole seconds. For example, Start 1000 and End 1060 give 60.
                int time = (int)selectcard.End - (int)selectcard.Start;
                for(int j=0; j<TrTime.Count; j++)
                {
                    if(TrTime[j].index == selectcard.id)
                    {
                        if (logintimestack >= selectcard.Start && logintimestack < selectcard.End)
                        {
                            // Elapsed seconds on the clock. For example, a clock of 1030 gives t =
                            // 30 and a slider value of 30 / 60 = 0.5.
                            double t = logintimestack - selectcard.Start;

                            TrTime[j].value = (float)(t / time);
                            Progress.GetComponent<UISlider>().value = (float)(t / time);

                            // Completion: removes the TrData entry, then finds the matching card
                            // in the list and finishes its training.
                            if (Progress.GetComponent<UISlider>().value >= 1)
                            {
                                TrTime.Remove(TrTime[j]);
                                for (int i = 0; i < card.Count; i++)
                                {
                                    if (card[i].id == selectcard.id)
                                    {
                                        // Setting Start and End back to 0 marks the card as not
                                        // training. timeSet, MasterTraining and the idle branch
                                        // below all test for this.
                                        card[i].Start = 0;
                                        card[i].End = 0;
                                        // Raises the level to the stored Mlv value and sets Mt,
                                        // which MasterTraining checks so that training does not
                                        // start again.
                                        card[i].lv = card[i].Mlv;

                                        card[i].Mt = true;

                                        // The buttons change only when Button_Enchant is in the
                                        // scene. Enchant turns off once con reaches 5, and
                                        // Evolution turns on only for grade below 6, level 30 or
                                        // more and con of at least 5.
                                        if(GameObject.Find("Button_Enchant") != null)
                                        {
                                            if (card[i].con >= 5)
                                            {
                                                GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
                                            }
                                            else
                                            {
                                                GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = true;
                                            }

                                            if (card[i].gr < 6 && card[i].lv >= 30 && card[i].con >= 5)
                                            {
                                                GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = true;
                                            }
                                            else
                                            {
                                                GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = false;
                                            }
                                        }
                                        // re means the grade reward has already been granted, so
                                        // GG is set only on the first completion. The grade picks
                                        // the gems: 1→10, 2→20, 3→40, 4→60, 5→80, 6→100, 7→120.
                                        // Other grades leave GG as it was.
                                        if(!card[i].re)
                                        {
                                            if (card[i].gr == 1)
                                            {
                                                card[i].GG = 10;
                                            }
                                            if (card[i].gr == 2)
                                            {
                                                card[i].GG = 20;
                                            }
                                            if (card[i].gr == 3)
                                            {
                                                card[i].GG = 40;
                                            }
                                            if (card[i].gr == 4)
                                            {
                                                card[i].GG = 60;
                                            }
                                            if (card[i].gr == 5)
                                            {
                                                card[i].GG = 80;
                                            }
                                            if (card[i].gr == 6)
                                            {
                                                card[i].GG = 100;
                                            }
                                            if (card[i].gr == 7)
                                            {
                                                card[i].GG = 120;
                                            }
                                            card[i].re=true;
                                        }
                                        // Saves, points selectcard at the list element and
                                        // returns, so this step does no more UI work. On the next
                                        // step, Start is 0 and the idle branch runs.
                                        GetComponent<gamemgr>().SaveCard();
                                        selectcard = card[i];
                                        return;
                                    }
                                }
                            }
                            // Training is still running, so the countdown view replaces the
                            // training and gem views.
                            Progress.transform.FindChild("Training").gameObject.SetActive(false);
                            Progress.transform.FindChild("GetGem").gameObject.SetActive(false);
                            Progress.transform.FindChild("TrainingTime").gameObject.SetActive(true);

                            // Below tutorial step 8, this switches to the tutorial slider and its
                            // marker; otherwise it uses the normal slider. This runs every fixed
                            // step while a countdown shows.
                            if (ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME"))
                            {
                                int tutorialStep = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
                                if (tutorialStep < 8)
                                {
                                    progressTutorial.transform.FindChild("TrainingTime/tutorial").gameObject.SetActive(true);
                                    progressOrig.transform.FindChild("TrainingTime/e_card_training").gameObject.SetActive(false);
                                    Progress = progressTutorial;
                                }
                                else
                                {
                                    progressTutorial.transform.FindChild("TrainingTime/tutorial").gameObject.SetActive(false);
                                    progressOrig.transform.FindChild("TrainingTime/e_card_training").gameObject.SetActive(true);
                                    Progress = progressOrig;
                                }
                            }
                            // Remaining seconds, with the fraction cut off. For example, time 60
                            // and t 30.4 give 29.
                            TrTime[j].limittime = (int)(time - t);
                            Progress.transform.FindChild("TrainingTime/Label").GetComponent<UILabel>().text = (int)(time - t) + "s";
                            Progress.transform.FindChild("Master").gameObject.SetActive(false);
                            // Only one TrData entry matches the card, so the scan stops here.
                            break;
                        }
                        else if(logintimestack < selectcard.Start)
                        {
                            // The clock is behind Start, so progress comes from the entry's own
                            // timer, counted from when timeSet or time() created it. For example,
                            // a timer of 15 with time 60 gives 0.25.
                            TrTime[j].value = TrTime[j].deltatime / time;
                            Progress.GetComponent<UISlider>().value = TrTime[j].deltatime / time;
                            // The timer can reach the full length before the clock does. In that
                            // case training completes exactly as in the clock-based case above.
                            if (Progress.GetComponent<UISlider>().value >= 1)
                            {
                                TrTime.Remove(TrTime[j]);

                                for (int i = 0; i < card.Count; i++)
                                {
                                    if (card[i].id == selectcard.id)
                                    {
                                        card[i].Start = 0;
                                        card[i].End = 0;
                                        card[i].lv = card[i].Mlv;

                                        card[i].Mt = true;

                                        if (GameObject.Find("Button_Enchant") != null)
                                        {
                                            if (card[i].con >= 5)
                                            {
                                                GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
                                            }
                                            else
                                            {
                                                GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = true;
                                            }

                                            if (card[i].gr < 6 && card[i].lv >= 30 && card[i].con >= 5)
                                            {
                                                GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = true;
                                            }
                                            else
                                            {
                                                GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = false;
                                            }
                                        }
                                        if (!card[i].re)
                                        {
                                            if (card[i].gr == 1)
                                            {
                                                card[i].GG = 10;
                                            }
                                            if (card[i].gr == 2)
                                            {
                                                card[i].GG = 20;
                                            }
                                            if (card[i].gr == 3)
                                            {
                                                card[i].GG = 40;
                                            }
                                            if (card[i].gr == 4)
                                            {
                                                card[i].GG = 60;
                                            }
                                            if (card[i].gr == 5)
                                            {
                                                card[i].GG = 80;
                                            }
                                            if (card[i].gr == 6)
                                            {
                                                card[i].GG = 100;
                                            }
                                            if (card[i].gr == 7)
                                            {
                                                card[i].GG = 120;
                                            }
                                            card[i].re = true;
                                        }
                                        // Same save and rebind as the clock-based completion, with
                                        // the next step showing the idle state.
                                        GetComponent<gamemgr>().SaveCard();
                                        selectcard = card[i];
                                        return;

                                    }
                                }
                            }
                            // Not finished yet, so the countdown view is shown, driven by the
                            // entry timer.
                            Progress.transform.FindChild("Training").gameObject.SetActive(false);
                            Progress.transform.FindChild("GetGem").gameObject.SetActive(false);
                            Progress.transform.FindChild("TrainingTime").gameObject.SetActive(true);

                            // For example, 60 - 15 = 45 seconds remaining.
                            TrTime[j].limittime = (int)(time - TrTime[j].deltatime);

                            Progress.transform.FindChild("TrainingTime/Label").GetComponent<UILabel>().text = (int)(time - TrTime[j].deltatime) + "s";
                            Progress.transform.FindChild("Master").gameObject.SetActive(false);
                            break;
                        }
                        else
                        {
                            // The clock is at or past End, for example after time away. Training
                            // completes at once, and the result state shows in this same step.
                            TrTime.Remove(TrTime[j]);

                            for (int i = 0; i < card.Count; i++)
                            {
                                if (card[i].id == selectcard.id)
                                {
                                    card[i].Start = 0;
                                    card[i].End = 0;
                                    card[i].lv = card[i].Mlv;

                                    card[i].Mt = true;

                                    if (GameObject.Find("Button_Enchant") != null)
                                    {
                                        if (card[i].con >= 5)
                                        {
                                            GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = false;
                                        }
                                        else
                                        {
                                            GameObject.Find("Button_Enchant").GetComponent<UIButton>().isEnabled = true;
                                        }

                                        if (card[i].gr < 6 && card[i].lv >= 30 && card[i].con >= 5)
                                        {
                                            GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = true;
                                        }
                                        else
                                        {
                                            GameObject.Find("Button_Evolution").GetComponent<UIButton>().isEnabled = false;
                                        }
                                    }
                                    if (!card[i].re)
                                    {
                                        if (card[i].gr == 1)
                                        {
                                            card[i].GG = 10;
                                        }
                                        if (card[i].gr == 2)
                                        {
                                            card[i].GG = 20;
                                        }
                                        if (card[i].gr == 3)
                                        {
                                            card[i].GG = 40;
                                        }
                                        if (card[i].gr == 4)
                                        {
                                            card[i].GG = 60;
                                        }
                                        if (card[i].gr == 5)
                                        {
                                            card[i].GG = 80;
                                        }
                                        if (card[i].gr == 6)
                                        {
                                            card[i].GG = 100;
                                        }
                                        if (card[i].gr == 7)
                                        {
                                            card[i].GG = 120;
                                        }
                                        card[i].re = true;
                                    }
                                    // The slider is full, then exactly one result view shows.
                                    // Unclaimed gems take priority over master, and master takes
                                    // priority over the training button.
                                    Progress.GetComponent<UISlider>().value = 1;
                                    // Shows the unclaimed reward count, for example "x 40" for a
                                    // grade 3 card.
                                    if(card[i].GG > 0)
                                    {
                                        Progress.transform.FindChild("Training").gameObject.SetActive(false);
                                        Progress.transform.FindChild("GetGem").gameObject.SetActive(true);
                                        Progress.transform.FindChild("GetGem/Count").GetComponent<UILabel>().text = "x " + card[i].GG;

                                        Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                                        Progress.transform.FindChild("Master").gameObject.SetActive(false);
                                    }
                                    else if(card[i].Mt)
                                    {
                                        //master
                                        Progress.transform.FindChild("Training").gameObject.SetActive(false);
                                        Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                                        Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);

                                        Progress.transform.FindChild("Master").gameObject.SetActive(true);
                                        Progress.transform.FindChild("Master").GetComponent<UILabel>().text = "Lv. " + selectcard.lv;
                                    }
                                    else
                                    {
                                        Progress.transform.FindChild("Training").gameObject.SetActive(true);
                                        Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                                        Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                                        Progress.transform.FindChild("Master").gameObject.SetActive(false);
                                    }
                                    // Rebuilds the action buttons and the slider choice before
                                    // saving, so the screen matches the finished card.
                                    ReflashUnit();
                                    OnTutorial();
                                    GetComponent<gamemgr>().SaveCard();
                                    selectcard = card[i];
                                    return;
                                }
                            }
                        }

                    }
                }
            }
            else{
                // Idle card: the slider is shown full, and the views follow the same priority as
                // at completion: gems, then master, then the training button.
                Progress.GetComponent<UISlider>().value = 1;
                if(selectcard.GG > 0)
                {
                    Progress.transform.FindChild("Training").gameObject.SetActive(false);
                    Progress.transform.FindChild("GetGem").gameObject.SetActive(true);
                    Progress.transform.FindChild("GetGem/Count").GetComponent<UILabel>().text = "x " + selectcard.GG;

                    Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                    Progress.transform.FindChild("Master").gameObject.SetActive(false);
                }
                else if (selectcard.Mt)
                {
                    //master
                    Progress.transform.FindChild("Training").gameObject.SetActive(false);
                    Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                    Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);

                    Progress.transform.FindChild("Master").gameObject.SetActive(true);
                    Progress.transform.FindChild("Master").GetComponent<UILabel>().text = "Lv. " + selectcard.lv;
                }
                else
                {
                    Progress.transform.FindChild("Training").gameObject.SetActive(true);
                    Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                    Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                    Progress.transform.FindChild("Master").gameObject.SetActive(false);
                }
            }
        }
	}

    /// <summary>
    /// Same work as StartGame; it rebuilds the TrData list after card data changes.
    /// </summary>
    public void ReflashTraining()
    {
        StartCoroutine(timeSet());
    }

    /// <summary>
    /// Runs only while the device reports carrier or local network reach. In that case it waits
    /// frame by frame until the card list has entries. Each training card keeps its existing entry
    /// or gets a new one with a zero timer, and each idle card loses its entry. When offline, it
    /// logs and leaves the list as it is.
    /// </summary>
    private IEnumerator timeSet()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                while (card.Count == 0)
                {
                    yield return null;
                }
                for (int i = 0; i < card.Count; i++)
                {
                    if(card[i].Start > 0)
                    {
                        // An existing entry keeps its timer so progress does not restart. Only its
                        // card reference is refreshed, since SetCard may have replaced the list.
                        TrData tf = TrTime.Find((TrData x)=> x.index == card[i].id);
                        if(tf != null)
                        {
                            tf.index = card[i].id;
                            tf.rc = card[i];
                        }
                        else
                        {
                            TrData t = new TrData();
                            t.index = card[i].id;
                            t.rc = card[i];
                            t.deltatime = 0;
                            TrTime.Add(t);
                        }
                    }
                    else
                    {
                        // A card with Start 0 is no longer training, so any leftover entry is
                        // dropped.
                        TrData tf = TrTime.Find((TrData x) => x.index == card[i].id);
                        if(tf != null)
                        {
                            TrTime.Remove(tf);
                        }
                    }
                }
                break;
            // Not reachable: TrData entries are not added or removed.
            case NetworkReachability.NotReachable:
                Debug.Log("not connect");
                break;
        }
    }

    /// <summary>
    /// Starts training on the selected card. Cards in training plus cards holding unclaimed gems
    /// must total under 9, and a card in both groups counts twice. For example, 5 training and 3
    /// with gems (8) is allowed, while 9 opens MaxTraining instead.
    /// </summary>
    private IEnumerator time()
    {
        List<RowCard> rclimit = card.FindAll(x => x.Start > 0);
        List<RowCard> rclimit2 = card.FindAll(x => x.GG > 0);
        if (rclimit.Count + rclimit2.Count < 9)
        {
            for (int i = 0; i < card.Count; i++)
            {
                if(card[i].id == selectcard.id)
                {
                    // Start is the current clock with the fraction cut off.
                    card[i].Start = (int)logintimestack;

                    if (card[i].gr == 1)
                    {
                        // Length triples with each grade: 20, 60, 180, 540, 1620, 4860 and 14580
                        // s, each cut by the relic percentage for that grade. For example, grade 3
                        // at 25 gives 180 - (int)(180 * 0.25) = 135, so End = Start + 135. Grades
                        // outside 1–7 leave End unchanged.
                        card[i].End = card[i].Start + (20 - (int)(20*((float)GetComponent<gamemgr>().relic_point.train_time_down.grade1/100)));
                    }
                    if (card[i].gr == 2)
                    {
                        card[i].End = card[i].Start + (60 - (int)(60 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade2 / 100)));
                    }
                    if (card[i].gr == 3)
                    {
                        card[i].End = card[i].Start + (180 - (int)(180 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade3 / 100)));
                    }
                    if (card[i].gr == 4)
                    {
                        card[i].End = card[i].Start + (540 - (int)(540 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade4 / 100)));
                    }
                    if (card[i].gr == 5)
                    {
                        card[i].End = card[i].Start + (1620 - (int)(1620 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade5 / 100)));
                    }
                    if (card[i].gr == 6)
                    {
                        card[i].End = card[i].Start + (4860 - (int)(4860 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade6 / 100)));
                    }
                    if (card[i].gr == 7)
                    {
                        card[i].End = card[i].Start + (14580 - (int)(14580 * ((float)GetComponent<gamemgr>().relic_point.train_time_down.grade7 / 100)));
                    }
                    // The new entry's timer starts at zero. FixedUpdate uses it when the clock is
                    // behind Start.
                    TrData t = new TrData();
                    t.index = card[i].id;
                    t.rc = card[i];
                    t.deltatime = 0;
                    TrTime.Add(t);
                    GetComponent<gamemgr>().SaveCard();

                }

            }
        }
        else
        {
            MaxTraining.SetActive(true);
        }
        // Everything above runs before this first yield, inside the StartCoroutine call itself.
        yield return null;
    }

    /// <summary>
    /// Points the static card list at gamemgr's card list and picks the card whose id matches
    /// gamemgr.rc. selectcard becomes null if none matches.
    /// </summary>
    public void SetCard()
    {
        card = GetComponent<gamemgr>().GetMyCard();
        rc = GetComponent<gamemgr>().rc;
        selectcard = card.Find((RowCard x) => x.id == rc.id);
    }

    /// <summary>
    /// Rebuilds the action buttons for the selected card: it clears them all, then turns on Master
    /// when the reward has been granted. At level 30 or more with no unclaimed gems, grades below 6
    /// show Evolution for con 5–9 and Enchant otherwise. Grade 6 shows Enchant below 5, OverEnchant
    /// for 5–9, and Awaken plus Reborn from 10. Grade 7 shows Enchant below 5, OverEnchant from 5,
    /// and OverCharge from 10.
    /// </summary>
    public void ReflashUnit()
    {
        OnTutorial();
        for(int i=0; i<card.Count; i++)
        {
            if(card[i].id == selectcard.id)
            {
                UnitUI unitui = UnitRoot.GetComponent<UnitUI>();
                unitui.DisableAll();
                if (card[i].re)
                {
                    unitui.Master.SetActive(true);
                    
                }
                if (card[i].gr < 6 && card[i].lv >= 30 && card[i].GG <= 0)
                {
                    if (card[i].con >= 5 && card[i].con < 10)
                    {
                        unitui.Evolution.SetActive(true);
                    }
                    else
                    {
                        unitui.Enchant.SetActive(true);
                    }
                }
                if (card[i].gr == 6 && card[i].lv >= 30 && card[i].GG <= 0)
                {
                    if (card[i].con >= 5 && card[i].con < 10)
                    {
                        unitui.OverEnchant.SetActive(true);
                    }
                    if (card[i].con < 5)
                    {
                        unitui.Enchant.SetActive(true);
                    }
                    if (card[i].con >= 10)
                    {
                        unitui.Awaken.SetActive(true);
                        unitui.Reborn.SetActive(true);
                    }
                }
                if (card[i].gr == 7 && card[i].lv >= 30 && card[i].GG <= 0)
                {
                    if (card[i].con >= 5)
                    {
                        unitui.OverEnchant.SetActive(true);
                    }
                    else
                    {
                        unitui.Enchant.SetActive(true);
                    }
                    if (card[i].con >= 10)
                    {
                        unitui.OverCharge.SetActive(true);
                    }
                }
                break;
            }
        }
    }

    public void TutorialMasterTraining()
    {
    }

    /// <summary>
    /// Stops training on the selected card by removing its entry and clearing Start and End. The
    /// level is not raised, no reward is granted, and the elapsed time is lost.
    /// </summary>
    public void CancelTraining()
    {
        for (int i = 0; i < TrTime.Count; i++)
        {
            if (TrTime[i].index == selectcard.id)
            {
                TrTime.Remove(TrTime[i]);

                for (int j = 0; j < card.Count; j++)
                {
                    if (card[j].id == selectcard.id)
                    {
                        card[j].Start = 0;
                        card[j].End = 0;
                        ReflashUnit();
                        OnTutorial();
                        GetComponent<gamemgr>().SaveCard();
                        selectcard = card[j];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finishes the selected card's training early for gems. The cost is 10 per started minute left
    /// before End. For example, 125 s left gives (int)(125 / 60) + 1 = 3, so 30 gems, and exactly
    /// 120 s also gives 3. On payment the card completes as at the end of the timer, the result
    /// view shows, and cards and user info are saved. Without enough gems only Gemlesspopup opens.
    /// </summary>
    public void GemTraining()
    {
        for (int i = 0; i < TrTime.Count; i++)
        {
            if (TrTime[i].index == selectcard.id)
            {
                for (int j = 0; j < card.Count; j++)
                {
                    if (card[j].id == selectcard.id)
                    {

                        double time = selectcard.End - logintimestack;

                        int gembag = (int)(time / 60) + 1;
                        Debug.Log(gembag);
                        // Gems are read from the gamemgr on the object tagged GameRoot.
                        if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem >= gembag * 10)
                        {
                            Userinfo temp = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
                            temp.Gem -= gembag * 10;
                            // The TrData entry goes only once paid, so a refused payment leaves the
                            // training running.
                            TrTime.Remove(TrTime[i]);

                            card[j].Start = 0;
                            card[j].End = 0;
                            card[j].lv = card[j].Mlv;

                            card[j].Mt = true;
                            if (!card[j].re)
                            {
                                if (card[j].gr == 1)
                                {
                                    card[j].GG = 10;
                                }
                                if (card[j].gr == 2)
                                {
                                    card[j].GG = 20;
                                }
                                if (card[j].gr == 3)
                                {
                                    card[j].GG = 40;
                                }
                                if (card[j].gr == 4)
                                {
                                    card[j].GG = 60;
                                }
                                if (card[j].gr == 5)
                                {
                                    card[j].GG = 80;
                                }
                                if (card[j].gr == 6)
                                {
                                    card[j].GG = 100;
                                }
                                if (card[j].gr == 7)
                                {
                                    card[j].GG = 120;
                                }
                                card[j].re = true;
                            }
                            // Same view priority as FixedUpdate's completion: unclaimed gems, then
                            // master, then the training button.
                            if (card[j].GG > 0)
                            {
                                Progress.transform.FindChild("Training").gameObject.SetActive(false);
                                Progress.transform.FindChild("GetGem").gameObject.SetActive(true);
                                Progress.transform.FindChild("GetGem/Count").GetComponent<UILabel>().text = "x " + card[j].GG;

                                Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                                Progress.transform.FindChild("Master").gameObject.SetActive(false);
                            }
                            else if (card[j].Mt)
                            {
                                //master
                                Progress.transform.FindChild("Training").gameObject.SetActive(false);
                                Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                                Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);

                                Progress.transform.FindChild("Master").gameObject.SetActive(true);
                                Progress.transform.FindChild("Master").GetComponent<UILabel>().text = "Lv. " + selectcard.lv;
                            }
                            else
                            {
                                Progress.transform.FindChild("Training").gameObject.SetActive(true);
                                Progress.transform.FindChild("GetGem").gameObject.SetActive(false);

                                Progress.transform.FindChild("TrainingTime").gameObject.SetActive(false);
                                Progress.transform.FindChild("Master").gameObject.SetActive(false);
                            }
                            ReflashUnit();
                            OnTutorial();
                            GetComponent<gamemgr>().SaveCard();
                            GetComponent<gamemgr>().SaveUserInfo();
                            selectcard = card[j];
                        }
                        else
                        {
                            Gemlesspopup.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handler for the training button. It runs three checks in order, and they do not stop one
    /// another. Past tutorial step 7, with End set, it opens the skip popup. If the card is idle
    /// and not yet mastered, it starts training. If gems are unclaimed, it collects them.
    /// </summary>
    public void MasterTraining()
    {
        
        OnTutorial();
        int tut = 0;
        if(ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME"))
        {
            tut = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
        }

        // End stays above 0 only while training, so the skip popup opens only for a card in
        // progress.
        if(tut > 7 && selectcard.End > 0)
        {
            double time = selectcard.End - logintimestack;
            // Same cost rule as GemTraining, 10 gems per started minute left. It is computed here
            // only to label and enable the popup's "Now" button.
            int bag = (int)(time / 60) + 1;
            Debug.Log(bag);
            // With a time scale of zero, FixedUpdate stops being called and Time.deltaTime reads
            // zero, so both the clock and the TrData timers stop while the popup is open.
            Time.timeScale = 0;
            TrainingPopup.SetActive(true);
            if (GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata.Gem >= bag * 10)
            {
                TrainingPopup.transform.FindChild("Window/Now").GetComponent<UIButton>().isEnabled = true;
                TrainingPopup.transform.FindChild("Window/Now/Gem").GetComponent<UILabel>().text = "-" + bag * 10;
            }
            else
            {
                TrainingPopup.transform.FindChild("Window/Now").GetComponent<UIButton>().isEnabled = false;
                TrainingPopup.transform.FindChild("Window/Now/Gem").GetComponent<UILabel>().text = "-" + bag * 10;
            }
        }
        
        // Mt is set on completion, so a card that has finished training is not started again by
        // this call.
        if(selectcard.Start == 0 && selectcard.Mt == false)
        {
            StartCoroutine(time());
        }

        if(selectcard.GG > 0)
        {
            for(int i=0; i<card.Count; i++)
            {
                if(card[i].id == selectcard.id)
                {
                    // At tutorial step 2, collecting the reward saves step 3 and moves the
                    // tutorial UI on.
                    if(tut == 2)
                    {
                        ES2.Save<int>(3, "file.es?encrypt=true&encryptiontype=obfuscate&password=CHANGE_ME");
                        GameObject.FindGameObjectWithTag("UnitRoot").GetComponent<UnitUI>().StepUI();
                    }
                    // Turning RewardGem off and then on makes Unity disable and re-enable it, even
                    // if it was already active.
                    RewardGem.SetActive(false);
                    RewardGem.SetActive(true);
                    Userinfo temp = GetComponent<gamemgr>().uidata;
                    // Adds the reward to the gem count, then zeroes GG so it cannot be collected
                    // twice. re stays true, so a later completion does not grant it again.
                    temp.Gem += card[i].GG;
                    card[i].GG = 0;
                    selectcard = card[i];
                    GetComponent<gamemgr>().SaveCard();
                    GetComponent<gamemgr>().SaveUserInfo();

                    UnitUI unitui = GameObject.FindGameObjectWithTag("UnitRoot").GetComponent<UnitUI>();
                    unitui.DisableAll();
                    // Here Master depends on level 30 and not on re. GG is now zero, so the
                    // level-30 checks below depend only on grade and con.
                    if(card[i].lv >= 30)
                    {
                        unitui.Master.SetActive(true);
                    }

                    // Unlike ReflashUnit, grades below 6 show Evolution for any con from 5 upward,
                    // including 10 or more.
                    if(card[i].gr < 6 && card[i].lv >= 30 && card[i].GG <= 0)
                    {
                        if (card[i].con >= 5)
                        {
                            unitui.Evolution.SetActive(true);
                        }
                        else
                        {
                            unitui.Enchant.SetActive(true);
                        }
                    }
                    if (card[i].gr == 6 && card[i].lv >= 30 && card[i].GG <= 0)
                    {
                        if (card[i].con >= 5 && card[i].con < 10)
                        {
                            unitui.OverEnchant.SetActive(true);
                        }
                        if (card[i].con < 5)
                        {
                            unitui.Enchant.SetActive(true);
                        }
                        if (card[i].con >= 10)
                        {
                            unitui.Awaken.SetActive(true);
                            unitui.Reborn.SetActive(true);
                        }

                    }
                    if (card[i].gr == 7 && card[i].lv >= 30 && card[i].GG <= 0)
                    {
                        if (card[i].con >= 5)
                        {
                            unitui.OverEnchant.SetActive(true);
                        }
                        else
                        {
                            unitui.Enchant.SetActive(true);
                        }
                        if (card[i].con >= 10)
                        {
                            unitui.OverCharge.SetActive(true);
                        }
                    }
                    // Redraws the wider UI so the new gem total shows.
                    GetComponent<UIManager>().RefreshUI();
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Training record for one card. index is the card id and rc the card object. deltatime is the
    /// entry's own timer in seconds, value the last slider fraction, and limittime the last
    /// remaining seconds shown.
    /// </summary>
    public class TrData
    {
        public int index;
        public RowCard rc;
        public float deltatime;
        public float value;
        public int limittime = 0;
    }
}
