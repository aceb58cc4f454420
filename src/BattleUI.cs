/*
 * Switches which parts of the battle screen are visible. ChangeUI shows one of the Battle, Relic
 * and Boss panels at a time. Battleinfo and BackBattle, and BackBoss, swap between those panels
 * and full-screen views, hiding and restoring Menu and bottom together.
 */
using UnityEngine;

public class BattleUI : MonoBehaviour {

	public GameObject Menu;
	public GameObject bottom;
	
	public GameObject Battle;
	public GameObject Boss;
	public GameObject Relic;
	public GameObject Boss_battle;
	public GameObject BattleInfoView;
	public GameObject LessCountpopup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Any object other than these three panels leaves every panel as it was.
	/// </summary>
	public void ChangeUI(GameObject obj)
	{
		if(obj == Battle)
		{
			Battle.SetActive(true);
			Relic.SetActive(false);
			Boss.SetActive(false);
		}
		if(obj == Relic)
		{
			Battle.SetActive(false);
			Relic.SetActive(true);
			Boss.SetActive(false);
		}
		if(obj == Boss)
		{
			Battle.SetActive(false);
			Relic.SetActive(false);
			Boss.SetActive(true);
		}
	}

	public void Battleinfo()
	{
		Battle.SetActive(false);
		Boss.SetActive(false);
		Relic.SetActive(false);

		Menu.SetActive(false);
		bottom.SetActive(false);
		BattleInfoView.SetActive(true);
	}
	public void BackBoss()
	{
		Boss.SetActive(true);
		Boss_battle.SetActive(false);
		Menu.SetActive(true);
		bottom.SetActive(true);
	}

	public void BackBattle()
	{
		Menu.SetActive(true);
		bottom.SetActive(true);
		BattleInfoView.SetActive(false);
		Battle.SetActive(true);
	}
}
