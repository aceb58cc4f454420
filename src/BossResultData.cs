using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One boss level's reward weights, out of 1000.
/// </summary>
public class RowBossResult
{
	public int level;
	public int awakengem;
	public int reborngem;
	public int level1;
	public int level2;
	public int level3;
	public int level4;
	public int level5;
}

/// <summary>
/// Loads the boss reward table CSV, one row per boss level: level, awakengem, reborngem,
/// level1..level5.
/// </summary>
public class BossResultData : MonoBehaviour
{
	public TextAsset tx;
	private List<RowBossResult> rowList = new List<RowBossResult>();

	void Start()
	{
		Load(tx);
	}

	public List<RowBossResult> GetRowList()
	{
		return rowList;
	}

	public void Load(TextAsset csv)
	{
		rowList.Clear();
		string[][] grid = CsvParser2.Parse(csv.text);
		for (int i = 1; i < grid.Length; i++)
		{
			RowBossResult row = new RowBossResult();
			row.level = System.Convert.ToInt32(grid[i][0]);
			row.awakengem = System.Convert.ToInt32(grid[i][1]);
			row.reborngem = System.Convert.ToInt32(grid[i][2]);
			row.level1 = System.Convert.ToInt32(grid[i][3]);
			row.level2 = System.Convert.ToInt32(grid[i][4]);
			row.level3 = System.Convert.ToInt32(grid[i][5]);
			row.level4 = System.Convert.ToInt32(grid[i][6]);
			row.level5 = System.Convert.ToInt32(grid[i][7]);
			rowList.Add(row);
		}
	}
}
