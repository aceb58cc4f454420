/*
 * Displays one collection card and toggles a close-up. Change fills the stars, image, tint and
 * name from rc, OnPress zooms the image and shows dialogue, and a second press starts Update's
 * 0.25 s animation back to the original UV rect cached in Awake.
 */
using UnityEngine;

public class MainCard : MonoBehaviour {

    public GameObject Talk, TalkText;
    public RowCard rc;
    cardtable cd;
    DefaultData dd = new DefaultData();

    int Click;
    Rect Data;
    int Width, Height;

    float TimeEnd;

    void Awake()
    {
        Data = transform.FindChild("Unitimage").GetComponent<UITexture>().uvRect;
        Width = transform.FindChild("Unitimage").GetComponent<UITexture>().width;
        Height = transform.FindChild("Unitimage").GetComponent<UITexture>().height;

        cd = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<cardtable>();
    }

    void Start()
    {
    }

    void Update()
    {
        if(Click == 0)
        {
            Rect rt = new Rect();
            // t is 0 at release because TimeEnd is Time.time + 1, and it reaches 1 after 0.25 s;
            // Lerp clamps t, so later frames and the initial TimeEnd of 0 keep the cached rect.
            float t = (Time.time + 1 - TimeEnd) * 4;
            rt.x = Mathf.Lerp(0.25f, Data.x, t);
            rt.y = Mathf.Lerp(0.1567f, Data.y, t);
            rt.width = Mathf.Lerp(0.5f, Data.width, t);
            rt.height = Mathf.Lerp(0.6865f, Data.height, t);
            transform.FindChild("Unitimage").GetComponent<UITexture>().uvRect = rt;
        }
    }

    public void Change()
    {
        for (int i = 1; i < 8; i++)
        {
            transform.FindChild("Star" + i).GetComponent<UISprite>().enabled = false;
        }
        // Shows gr stars, so gr 3 lights Star1 to Star3.
        for (int i = 1; i < rc.gr + 1; i++)
        {
            transform.FindChild("Star" + i).GetComponent<UISprite>().enabled = true;
        }
        RowCard obj = GameObject.FindGameObjectWithTag("GameRoot").GetComponent<gamemgr>().GetMyCard().Find(x => x.id == rc.id);
        Color color;
        // Cards not in the player's owned list are drawn black as silhouettes.
        if (obj != null)
        {
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }
        transform.FindChild("Unitimage").GetComponent<UITexture>().mainTexture = Resources.Load("Unit/" + rc.file) as Texture2D;
        transform.FindChild("Unitimage").GetComponent<UITexture>().color = color;
        if (cd.Dialouge.TryGetValue(rc.id, out dd))
        {
            transform.FindChild("Name").GetComponent<UILabel>().text = dd.name;
        }
    }

    public void OnPress()
    {
        if (Click == 0)
        {
            // Zooms to a fixed centre portion of the texture; Update leaves it alone while Click
            // is 1.
            transform.FindChild("Unitimage").GetComponent<UITexture>().uvRect = new Rect(0.25f, 0.1567f, 0.5f, 0.6865f);
            Click = 1;
            Talk.SetActive(true);
            if (cd.Dialouge.TryGetValue(rc.id, out dd))
            {
                TalkText.GetComponent<UILabel>().text = dd.dialogue;
                transform.FindChild("Unitimage").localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                transform.FindChild("Unitimage").GetComponent<TweenPosition>().enabled = false;
            }
        }
        else
        {
            Click = 0;
            // Starts the zoom-out that Update animates over the next 0.25 s.
            TimeEnd = Time.time + 1.0f;
            Talk.SetActive(false);
            transform.FindChild("Unitimage").GetComponent<TweenPosition>().enabled = true;
        }
    }
}
