/*
 * Drives the tutorial highlight on the battle list from a saved tutorial state that is read every
 * frame. Start looks up the first battle item and zButton by name and hides the touch hint and
 * Button, so it must run before Update uses them. For states 4 to 6, the battle item's widgets are
 * raised and the hint is shown. For state 7, the battle item drops back, zButton is raised and the
 * hint moves just under it. Any other saved value hides the hint and restores the scroll view
 * panel. With no save file, nothing changes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleTutorial : MonoBehaviour 
{
	/// <summary>
	/// Both are found by scene name in Start and are not serialized, so they stay null if no object
	/// with that name exists.
	/// </summary>
	GameObject Btl1;
	GameObject zButton = null;
	public GameObject touch;
	public GameObject Button;
	public GameObject ScrollView;
	// Use this for initialization
	void Start () 
	{
		Btl1 = GameObject.Find("BattleItem_01");
		zButton = GameObject.Find("zButton");
		touch.SetActive(false);
		Button.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// The save is checked on every frame, so a new tutorial state takes effect on the next
		// frame with no event needed.
		if(ES2.Exists("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER"))
		{
			int state = ES2.Load<int>("file.es?encrypt=true&encryptiontype=obfuscate&password=SAVE_PASSWORD_PLACEHOLDER");
			if(state == 4 || state == 5 || state == 6 )
			{
				// In NGUI a higher depth draws on top within a panel, so values in the 200s and
				// 100s lift this item's parts over widgets with lower depths.
				Btl1.transform.FindChild("Progress Bar/Background").GetComponent<UISprite>().depth = 204;
				Btl1.transform.FindChild("Progress Bar/Foreground").GetComponent<UISprite>().depth = 205;
				Btl1.transform.FindChild("Title").GetComponent<UILabel>().depth = 206;
				Btl1.transform.FindChild("Gold").GetComponent<UILabel>().depth = 206;
				Btl1.transform.FindChild("Time").GetComponent<UILabel>().depth = 206;
				Btl1.transform.FindChild("Button/Background").GetComponent<UISprite>().depth = 104;
				Btl1.transform.FindChild("Button/Start").GetComponent<UILabel>().depth = 106;
				Btl1.transform.FindChild("Button/Run1").GetComponent<UILabel>().depth = 106;
				Btl1.transform.FindChild("Button/Run2").GetComponent<UILabel>().depth = 106;
				Btl1.transform.FindChild("Button/Progress").GetComponent<UILabel>().depth = 106;
				touch.SetActive(true);
				Button.SetActive(true);
				// A higher sorting order and a render queue starting at 4000 make this panel
				// render after panels with lower values; the else branch puts back 0 and 2950.
				ScrollView.GetComponent<UIPanel>().sortingOrder = 1;
				ScrollView.GetComponent<UIPanel>().startingRenderQueue = 4000;
			}
			else if(state == 7)
			{
				// These single-digit depths undo the raise from states 4 to 6, so only zButton
				// stays lifted.
				Btl1.transform.FindChild("Progress Bar/Background").GetComponent<UISprite>().depth = 4;
				Btl1.transform.FindChild("Progress Bar/Foreground").GetComponent<UISprite>().depth = 5;
				Btl1.transform.FindChild("Title").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Gold").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Time").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Button/Background").GetComponent<UISprite>().depth = 4;
				Btl1.transform.FindChild("Button/Start").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Button/Run1").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Button/Run2").GetComponent<UILabel>().depth = 6;
				Btl1.transform.FindChild("Button/Progress").GetComponent<UILabel>().depth = 6;

				zButton.transform.FindChild("Background").GetComponent<UISprite>().depth = 104;
				zButton.transform.FindChild("Value").GetComponent<UILabel>().depth = 106;
				zButton.transform.FindChild("Label").GetComponent<UILabel>().depth = 106;
				
				
				touch.SetActive(true);
				Button.SetActive(true);
				Vector3 pos = zButton.transform.position;
				// The hint is placed 0.05 world units below zButton's centre.
				pos.y -= 0.05f;
				touch.transform.position = pos;
				ScrollView.GetComponent<UIPanel>().sortingOrder = 1;
				ScrollView.GetComponent<UIPanel>().startingRenderQueue = 4000;
			}
			else
			{
				// Any state outside 4 to 7 clears the highlight, so saving a later state ends the
				// tutorial display.
				touch.SetActive(false);
				Button.SetActive(false);
				ScrollView.GetComponent<UIPanel>().sortingOrder = 0;
				ScrollView.GetComponent<UIPanel>().startingRenderQueue = 2950;
			}
		}
	}
}
