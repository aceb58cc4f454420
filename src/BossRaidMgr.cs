using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The boss level being fought (1-based) and the level each boss has reached.
/// </summary>
public class BossRaidData
{
	public int Viewlevel = 1;
	public Dictionary<int, int> level = new Dictionary<int, int>();
}

/// <summary>
/// The Boss panel's logic on GameRoot: the saved boss levels, the fight that a boss button opens, and
/// the level raised on a win (up to the 20 levels of the boss table).
/// </summary>
public class BossRaidMgr : MonoBehaviour
{
	public BossRaidData Brd = new BossRaidData();

	void Awake()
	{
		if (ES2.Exists("myBoss.txt?tag=myBoss"))
		{
			Brd = JsonConvert.DeserializeObject<BossRaidData>(ES2.Load<string>("myBoss.txt?tag=myBoss"));
		}
	}

	public void SaveBoss()
	{
		ES2.Save(JsonConvert.SerializeObject(Brd), "myBoss.txt?tag=myBoss");
	}

	public int GetLevel(int bossIndex)
	{
		int lv;
		return Brd.level.TryGetValue(bossIndex, out lv) ? lv : 1;
	}

	/// <summary>A boss button ("Boss_N") opens the fight with boss N at the level it has reached.</summary>
	public void Fight(GameObject bossButton)
	{
		int bossIndex = System.Convert.ToInt32(bossButton.name.Split('_')[1]);
		BattleUI ui = GameObject.FindGameObjectWithTag("UIBattle").GetComponent<BattleUI>();
		BossBattle battle = ui.Boss_battle.GetComponent<BossBattle>();
		battle.rb = GetComponent<bossdata>().GetRowList().Find(x => (int)x.boss_index == bossIndex);
		battle.rc = GetComponent<gamemgr>().GetMyCard();
		Brd.Viewlevel = GetLevel(bossIndex);
		ui.Boss.SetActive(false);
		ui.Menu.SetActive(false);
		ui.bottom.SetActive(false);
		ui.Boss_battle.SetActive(true);
	}

	public void BossWin(int bossIndex)
	{
		if (GetLevel(bossIndex) < 20)
		{
			Brd.level[bossIndex] = GetLevel(bossIndex) + 1;
		}
		SaveBoss();
	}
}
