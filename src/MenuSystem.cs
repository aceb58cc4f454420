/*
 * Handles the menu-screen buttons: opening external pages and a support mail draft, showing or
 * hiding the keyboard and option panels, and redeeming coupon codes. Sendcoupon starts the
 * CouponCheck coroutine. CouponCheck looks the code up in ObscuredPrefs, asks the coupon server,
 * and then shows the used, none or reward popup. On a reward it adds the returned gems to the user
 * data held by gamemgr.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

public class MenuSystem : MonoBehaviour
{
    public GameObject Keyboard;
    public GameObject defautl;
    public GameObject Option;
    public GameObject Bottom;
    public GameObject UsedPopup;
    public GameObject NonePopup;
    public GameObject RewardPopup;
    private CouponData cd;

    private void Start()
    {
    }

    public void FaceBook()
    {
        Application.OpenURL("https://social.example/gamepage");
    }

    public void PlayStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cardgame");
    }

    public void Email()
    {
        var add = "support@studio.example";
        Application.OpenURL("mailto:" + add + "?subject=Email&body=Unity");
    }

    public void OnKeyboard()
    {
        Keyboard.SetActive(true);
    }

    public void CloseKeyboard()
    {
        Keyboard.SetActive(false);
    }

    public void OpenOption()
    {
        // Swaps the default panel and bottom bar out for the option panel; CloseOption restores
        // exactly these three states.
        defautl.SetActive(false);
        Option.SetActive(true);
        Bottom.SetActive(false);
    }

    public void CloseOption()
    {
        defautl.SetActive(true);
        Option.SetActive(false);
        Bottom.SetActive(true);
    }

    private System.Collections.IEnumerator CouponCheck(string strdata)
    {
        // Only the two reachable states start a request; NotReachable just breaks, so the call
        // ends with no popup.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:

                // A code counts as unused only while its stored value is empty; after a reward it
                // is set to "1", so a second attempt opens UsedPopup without a request.
                if (string.Empty == ObscuredPrefs.GetString(strdata))
                {
                    var url = "https://coupon.example/coupon_check?code=" + strdata;
                    var w = new WWW(url);
                    yield return w;
                    // A transport error is only logged: no popup opens and the code stays
                    // unmarked, so it can be sent again.
                    if (!string.IsNullOrEmpty(w.error))
                    {
                        Debug.Log(w.error);
                    }
                    else
                    {
                        if (strdata!=string.Empty)
                        {
                            // A body containing " -1" anywhere means no such coupon; any other
                            // body is parsed as CouponData JSON.
                            if (w.text.IndexOf(" -1") >= 0)
                            {
                                Debug.Log("None");
                                NonePopup.SetActive(true);
                            }
                            else
                            {
                                var tempdata = ObscuredPrefs.GetString(strdata);

                                cd = JsonConvert.DeserializeObject<CouponData>(w.text);
                                // The code is marked before the gems are credited and SaveUserInfo
                                // persists the new Gem total.
                                ObscuredPrefs.SetString(strdata, "1");
                                var uid = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().uidata;
                                uid.Gem = uid.Gem + System.Convert.ToInt32(cd.gems);
                                GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().SaveUserInfo();
                                RewardPopup.SetActive(true);
                                RewardPopup.transform.FindChild("Window/Gem").GetComponent<UILabel>().text =
                                    cd.gems.ToString();
                            }
                        }
                    }
                }
                else
                {
                    UsedPopup.SetActive(true);
                }
                break;
            case NetworkReachability.NotReachable:

                break;
        }
    }

    /// <summary>
    /// Deactivating this object stops the coroutine, so a pending check is dropped without a popup.
    /// </summary>
    public void Sendcoupon(string strdata)
    {
        StartCoroutine(CouponCheck(strdata));
    }
}
