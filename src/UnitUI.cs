/*
 * Switches the unit screen between its main, encyclopedia and training panels and shows tutorial
 * panels from a login state saved with ES2. StepUI runs on every enable and after a return to the
 * main panel. It hides both tutorial panels and shows one only when the saved state is 2 or 3,
 * calling MasterUnit.OnTutorial in either case.
 */
using UnityEngine;

public class UnitUI : MonoBehaviour
{
    // 유닛리스트 판넬들
    public GameObject UnitMain;
    public GameObject Encyclopedia;
    public GameObject Training;

    public GameObject Enchant;
    public GameObject OverEnchant;
    public GameObject OverCharge;
    public GameObject Evolution;
    public GameObject Awaken;
    public GameObject Reborn;
    public GameObject Master;
    public GameObject MasterLevel;

    //튜토리얼
    private int loginstate;

    public GameObject TutorialPan;
    public GameObject TutorialPan2;


    //현재상황에 맞게 UI 표시를 해주는 함수
    public void StepUI()
    {
        TutorialPan.SetActive(false);
        TutorialPan2.SetActive(false);

        // Without the save file, both tutorial panels stay hidden; any saved state other than 2 or
        // 3 also leaves them hidden.
        if (ES2.Exists(("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER")) == true)
        {
            loginstate = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER");

            //튜토리얼 2단계라면 첫번째 튜토리얼 판넬 출력
            if (loginstate == 2)
            {
                TutorialPan.SetActive(true);
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().OnTutorial();
            }
            //튜토리얼 3단계라면 두번째 튜토리얼 판넬 출력
            if (loginstate == 3)
            {
                TutorialPan2.SetActive(true);
                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().OnTutorial();
            }
        }



    }

    public void OnEnable()
    {
        StepUI();
    }

    public void ChangeUI(GameObject obj)
    {
        // A return to the main panel refreshes the units through MasterUnit and reruns StepUI, so
        // a tutorial panel hidden here can show again; an object matching none of the three panels
        // changes nothing.
        if (obj == UnitMain)
        {
            UnitMain.SetActive(true);
            Encyclopedia.SetActive(false);
            Training.SetActive(false);
            TutorialPan.SetActive(false);
            TutorialPan2.SetActive(false);
            GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().ReflashUnit();
            StepUI();
        }

        if (obj == Encyclopedia)
        {
            UnitMain.SetActive(false);
            Encyclopedia.SetActive(true);
            Training.SetActive(false);
        }

        if (obj == Training)
        {
            UnitMain.SetActive(false);
            Encyclopedia.SetActive(false);
            Training.SetActive(true);
        }
    }

    /// <summary>
    /// Resets to the main panel so the screen opens there next time.
    /// </summary>
    private void OnDisable()
    {
        UnitMain.SetActive(true);
        Encyclopedia.SetActive(false);
    }

    public void DisableAll()
    {
        Enchant.SetActive(false);
        OverEnchant.SetActive(false);
        OverCharge.SetActive(false);
        Evolution.SetActive(false);
        Awaken.SetActive(false);
        Reborn.SetActive(false);
        Master.SetActive(false);
    }


}
