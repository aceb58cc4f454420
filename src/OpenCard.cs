/*
 * Shows the card's point value as a label that appears, shrinks into place and then vanishes, all
 * on a timer.
 */
using UnityEngine;

public class OpenCard : MonoBehaviour
{

    public float cardpoint = 0;
    public float runtime = 0;
    public float runtimemax = 0;

    public GameObject Point;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        runtime -= Time.deltaTime;
        // Elapsed time is runtimemax minus the falling runtime. For example, runtimemax 3 and
        // runtime 2.5 give 0.5, which is past the 0.4 s delay, so the label appears.
        if (runtimemax - runtime > 0.4f)
        {
            Point.SetActive(true);
            Point.GetComponent<UILabel>().text = ((int)cardpoint).ToString();

            float s = Point.transform.localScale.x;
            if (s > 1)
            {
                // Scale falls by 4 per second from the 2 set in OnEnable and reaches 1 after 0.25
                // s.
                s -= Time.deltaTime * 4;
                if (s<1)
                {
                    s = 1;
                }
                Point.transform.localScale = new Vector3(s, s, 1);
            }
            if (runtimemax - runtime > 1.4f)
            {
                Point.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        Point.transform.localScale = new Vector3(2, 2, 1);
        Point.SetActive(false);
    }

}
