using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads the boss table CSV: boss_index, file, KR name, EN name, attr, KR talk, EN talk,
/// limit_time, cooltime, then hp for boss levels 1 to 20. Start runs again on a language change.
/// </summary>
public class bossdata : MonoBehaviour
{
	public TextAsset tx;
	private List<RowBoss> rowList = new List<RowBoss>();
	string local;

	public void Start()
	{
		local = GameObject.Find("I2Languages").GetComponent<Setting>().LocalText;
		Load(tx);
	}

	public List<RowBoss> GetRowList()
	{
		return rowList;
	}

	public void Load(TextAsset csv)
	{
		rowList.Clear();
		string[][] grid = CsvParser2.Parse(csv.text);
		for (int i = 1; i < grid.Length; i++)
		{
			RowBoss row = new RowBoss();
			row.boss_index = System.Convert.ToInt32(grid[i][0]);
			row.file = grid[i][1];
			row.boss_name = local == "Korean" ? grid[i][2] : grid[i][3];
			row.attr = grid[i][4];
			row.boss_talk = local == "Korean" ? grid[i][5] : grid[i][6];
			row.limit_time = System.Convert.ToInt32(grid[i][7]);
			row.cooltime = System.Convert.ToInt32(grid[i][8]);
			row.Init();
			for (int h = 0; h < 20 && 9 + h < grid[i].Length; h++)
			{
				row.hp[h] = System.Convert.ToInt32(grid[i][9 + h]);
			}
			rowList.Add(row);
		}
	}
}
