/*
 * Collects letters typed on an on-screen keyboard and submits them as a coupon code. PressKey
 * appends or deletes characters and mirrors the text in a label, and Sendcoupon hands the string
 * to MenuSystem, clears it and hides the popup.
 */
using UnityEngine;

public class KeyboardPopup : MonoBehaviour
{
    public GameObject Text;
    public GameObject Menu;

    private string data = "";
    public void Sendcoupon()
    {
        string text = data;

        Menu.GetComponent<MenuSystem>().Sendcoupon(text);

        // Cleared after sending so a reopened popup starts empty.
        data = "";
        Text.GetComponent<UILabel>().text = "";

        Debug.Log(text);
        gameObject.SetActive(false);
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Only the 26 uppercase letter key names are appended. Backspace removes the last character
    /// and does nothing on empty input. Any other name changes nothing, but the label is still
    /// refreshed.
    /// </summary>
    public void PressKey(GameObject g)
    {
        if (g.name == "Q") data += g.name;
        if (g.name == "W") data += g.name;
        if (g.name == "E") data += g.name;
        if (g.name == "R") data += g.name;
        if (g.name == "T") data += g.name;
        if (g.name == "Y") data += g.name;
        if (g.name == "U") data += g.name;
        if (g.name == "I") data += g.name;
        if (g.name == "O") data += g.name;
        if (g.name == "P") data += g.name;
        if (g.name == "A") data += g.name;
        if (g.name == "S") data += g.name;
        if (g.name == "D") data += g.name;
        if (g.name == "F") data += g.name;
        if (g.name == "G") data += g.name;
        if (g.name == "H") data += g.name;
        if (g.name == "J") data += g.name;
        if (g.name == "K") data += g.name;
        if (g.name == "L") data += g.name;
        if (g.name == "Z") data += g.name;
        if (g.name == "X") data += g.name;
        if (g.name == "C") data += g.name;
        if (g.name == "V") data += g.name;
        if (g.name == "B") data += g.name;
        if (g.name == "N") data += g.name;
        if (g.name == "M") data += g.name;
        if (g.name == "Backspace")
        {
            if(data.Length > 0)
            {
                data = data.Substring(0, data.Length-1);
            }
        }

        Text.GetComponent<UILabel>().text = data;
    }
}
