/*
 * Shows one relic row from the rr that RelicData assigns before calling SetRelic. The name, level,
 * effect text and count come from rr and from relicmgr's data for rr.relic_index. A tap passes rr
 * back to the RelicData component three levels up, which opens the upgrade popup.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class relicitem : MonoBehaviour 
{
	public RowRelic rr;
	# region MONO
	
	
	// Use this for initialization
	void Start () 
	{
	
	}

	# endregion
	# region PUBLIC
	public void SetRelic()
	{
		GetComponent<UISprite>().spriteName = (string)rr.file;
		transform.FindChild("Sprite/Name").GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).name+" Lv "+rr.enchant;
		// For "percent" and "second", the effect amount is value times enchant followed by a unit;
		// for example, value 1.5 at enchant 4 shows "6%". Any other type shows only the effect
		// text.
		if(rr.type==(ObscuredString)"percent")
		{
			transform.FindChild("Sprite/Text").GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).effect_text+" "+(float)rr.value * (int)rr.enchant+"%";
		}
		else if(rr.type==(ObscuredString)"second")
		{
			transform.FindChild("Sprite/Text").GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).effect_text+" "+(float)rr.value * (int)rr.enchant+"s";
		}else{
			transform.FindChild("Sprite/Text").GetComponent<UILabel>().text = GameObject.Find("GameRoot").GetComponent<relicmgr>().GetRelicData((int)rr.relic_index).effect_text;
		}
		transform.FindChild("Sprite/Count").GetComponent<UILabel>().text = "x"+rr.count;
	}
	public void UpgradeRelic()
	{
		// RelicData parents each row under its table, so the component is expected on the object
		// three transforms above this row.
		transform.parent.parent.parent.GetComponent<RelicData>().OnPopup(rr);
	}

	# endregion
	# region DELEGATE
	# endregion
	# region EVENT

	# endregion
}
