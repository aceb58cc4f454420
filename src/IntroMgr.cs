/*
 * Plays the intro movie and then hands over to the main game. Start hooks OnEnd to the media
 * player's end event, and both the end of playback and skip run LoadingMain. LoadingMain shows the
 * loading view, loads scene 1 additively and waits for it. It then sets up the GameRoot object
 * found by tag: it locks five Continue buttons, passes the login time, starts the game and
 * switches to the Gamble panel in tutorial mode. Last, it destroys this intro's parent object.
 */
using UnityEngine;
using System.Collections;

public class IntroMgr : MonoBehaviour
{
    private int sceancount;
    public GameObject View;
    public GameObject Button;
    public GameObject GameLoading;

    public long logintime;
    public MediaPlayerCtrl scrMedia;

    //무비가 마지막까지 재생완료했는지 체크하는 변수
    public bool m_bFinish = false;

    void Start()
    {
        scrMedia.OnEnd += OnEnd;
        StartCoroutine(NextScean());
    }

    //플레이가 완료되었을때 실행되는 콜백 이벤트
    private void OnEnd()
    {
        // Marks that the movie ran to the end before loading begins.
        m_bFinish = true;

        StartCoroutine(LoadingMain());
    }

    IEnumerator NextScean()
    {
        yield return new WaitForSeconds(12.0f);
    }

    public void nextscean()
    {
    }

    public void skip()
    {
            StartCoroutine(LoadingMain());
    }



    IEnumerator LoadingMain()
    {
        GameLoading.SetActive(true);
        View.SetActive(false);
        Button.SetActive(false);

        // Waits one frame so the loading view appears before the scene load starts.
        yield return null;

        AsyncOperation async = Application.LoadLevelAdditiveAsync(1);
        
        // The GameRoot lookups below need the loaded scene, so they run only after the load
        // finishes.
        yield return async;

        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_10").GetComponent<UIButton>().isEnabled = false;
        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_1K").GetComponent<UIButton>().isEnabled = false;
        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_10K").GetComponent<UIButton>().isEnabled = false;
        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_100K").GetComponent<UIButton>().isEnabled = false;
        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble/Basic/Continue_1M").GetComponent<UIButton>().isEnabled = false;
        // Convert.ToInt32 throws OverflowException if logintime is outside the int range.
        GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().SetLoginTime(System.Convert.ToInt32(logintime));

        GameObject.FindGameObjectWithTag("GameRoot").GetComponent<MasterUnit>().StartGame();

        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Unit").gameObject.SetActive(false);
        GameObject.FindGameObjectWithTag("GameRoot").transform.FindChild("RootScale/Gamble").gameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("GameRoot").GetComponent<UIManager>().IsTutorial = true;
        
        Destroy(transform.parent.gameObject);
    }
}
