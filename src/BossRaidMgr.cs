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
/// The Boss panel's logic on GameRoot: the saved boss levels, and the level raised on a win.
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

	public void BossWin(int bossIndex)
	{
		Brd.level[bossIndex] = GetLevel(bossIndex) + 1;
		SaveBoss();
	}
}
