/*
 * Opens the help page that matches whichever feature screen is showing, in the stored language.
 * When the help object is enabled, OnEnable reads the language saved through ES2, tests twelve
 * feature panels in a fixed order and activates the page at the same index in list (English) or
 * list_kor (Korean). If no panel is active, it shows Etcpopup and calls CloseHelp, which
 * deactivates every page in both arrays and then this object.
 */
using UnityEngine;

public class HelpMgr : MonoBehaviour
{
	/// <summary>
	/// English pages. The index order must match the panel checks in OnEnable (0 awakening through
	/// 11 upgrade), so both arrays need at least twelve entries.
	/// </summary>
	public GameObject[] list;
	public GameObject[] list_kor;

	public GameObject awakening;
	public GameObject basic_gacha;
	public GameObject compression;
	public GameObject enchant;
	public GameObject encyclopedia;
	public GameObject ever_enchant;
	public GameObject limit_break;
	public GameObject quest;
	public GameObject reborn;
	public GameObject relic;
	public GameObject unit;
	public GameObject upgrade;

	public GameObject SpriteTexture;
	public GameObject Etcpopup;

	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// Every page of both languages is turned off before this object is hidden, so the next
	/// OnEnable starts with only the page it activates.
	/// </summary>
	public void CloseHelp() {
		for (int i = 0; i < list.Length; i++)
			list[i].SetActive(false);
		for (int i = 0; i < list_kor.Length; i++)
			list_kor[i].SetActive(false);
		gameObject.SetActive(false);
	}

	void OnEnable() {
		// The value is the language name saved by the settings screens. Any value other than
		// "English" or "Korean" skips both branches, so no page or popup is shown.
		var FilePath = ES2.Load<string>("local.txt" + "?tag=local");

		if (FilePath == "English")
		{
			// SpriteTexture is hidden first and shown again only together with a page, so it stays
			// off when the fallback popup is used.
			SpriteTexture.SetActive(false);
			// Only the first active panel in this order counts. For example, if both enchant and
			// quest are active, page 3 is shown.
			if (awakening.activeInHierarchy) {
				list[0].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (basic_gacha.activeInHierarchy) {
				list[1].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (compression.activeInHierarchy) {
				list[2].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (enchant.activeInHierarchy) {
				list[3].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (encyclopedia.activeInHierarchy) {
				list[4].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (ever_enchant.activeInHierarchy) {
				list[5].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (limit_break.activeInHierarchy) {
				list[6].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (quest.activeInHierarchy) {
				list[7].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (reborn.activeInHierarchy) {
				list[8].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (relic.activeInHierarchy) {
				list[9].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (unit.activeInHierarchy) {
				list[10].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (upgrade.activeInHierarchy) {
				list[11].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else {
				Etcpopup.SetActive(true);
				CloseHelp();
			}
		}
		if (FilePath == "Korean")
		{
			SpriteTexture.SetActive(false);
			if (awakening.activeInHierarchy) {
				list_kor[0].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (basic_gacha.activeInHierarchy) {
				list_kor[1].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (compression.activeInHierarchy) {
				list_kor[2].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (enchant.activeInHierarchy) {
				list_kor[3].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (encyclopedia.activeInHierarchy) {
				list_kor[4].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (ever_enchant.activeInHierarchy) {
				list_kor[5].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (limit_break.activeInHierarchy) {
				list_kor[6].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (quest.activeInHierarchy) {
				list_kor[7].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (reborn.activeInHierarchy) {
				list_kor[8].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (relic.activeInHierarchy) {
				list_kor[9].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (unit.activeInHierarchy) {
				list_kor[10].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else if (upgrade.activeInHierarchy) {
				list_kor[11].SetActive(true);
				SpriteTexture.SetActive(true);
			}
			else {
				Etcpopup.SetActive(true);
				CloseHelp();
			}
		}
	}
}
