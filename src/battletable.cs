using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One battle mission of the battle table.
/// </summary>
public class RowBattle
{
	public int index;
	public string name;
	public int battle_grade;
	public int gold;
	public float time;
	public int auto;
	public int repeat;
	public long stacked_gold;
	public long autogold;
	public int autogem;
}

/// <summary>
/// Loads the battle table CSV: index, KR name, EN name, battle_grade, gold, time, auto, repeat,
/// stacked_gold, autogold, autogem. Start runs again on a language change.
/// </summary>
public class battledata : MonoBehaviour
{
	public TextAsset tx;
	private bool isLoaded = false;
	private List<RowBattle> rowList = new List<RowBattle>();
	string local;

	public void Start()
	{
		local = GameObject.Find("I2Languages").GetComponent<Setting>().LocalText;
		Load(tx);
	}

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public List<RowBattle> GetRowList()
	{
		return rowList;
	}

	public void Load(TextAsset csv)
	{
		rowList.Clear();
		string[][] grid = CsvParser2.Parse(csv.text);
		for (int i = 1; i < grid.Length; i++)
		{
			RowBattle row = new RowBattle();
			row.index = System.Convert.ToInt32(grid[i][0]);
			row.name = local == "Korean" ? grid[i][1] : grid[i][2];
			row.battle_grade = System.Convert.ToInt32(grid[i][3]);
			row.gold = System.Convert.ToInt32(grid[i][4]);
			row.time = (float)System.Convert.ToDouble(grid[i][5], System.Globalization.CultureInfo.InvariantCulture);
			row.auto = System.Convert.ToInt32(grid[i][6]);
			row.repeat = System.Convert.ToInt32(grid[i][7]);
			row.stacked_gold = System.Convert.ToInt64(grid[i][8]);
			row.autogold = System.Convert.ToInt64(grid[i][9]);
			row.autogem = System.Convert.ToInt32(grid[i][10]);
			rowList.Add(row);
		}
		isLoaded = true;
	}
}
