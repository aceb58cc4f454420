/*
 * Loads the card table from a CSV text asset into RowCard rows, plus a dictionary of localized
 * name, theme and dialogue keyed by card id, and then answers lookups over those rows. Start must
 * read the language before calling Load, because Load picks the localized columns from it. Every
 * lookup scans the whole list. The Find_ versions return the first match or null, and the FindAll_
 * versions return a new, possibly empty, list.
 */
using UnityEngine;
using System.Collections.Generic;


public class RowCard
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gr;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ui;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString theme;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString gen;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString pg;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString att;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString file;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString EN;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString atk;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt con;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Mlv;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GG;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool Mt;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool re;

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Start;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt End;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt count;
}

public class RowCard_Copy
{
	public int id;
	public string name;
	public int gr;
	public int ui;
	public string theme;
	public string gen;
	public string pg;
	public string att;
	public string file;
	public string EN;
	public string atk;
	public int con;
	public int lv;
	public int Mlv;
	public int GG;
	public bool Mt;
	public bool re;

	public int Start;
	public int End;
	public int count;
}

public class cardtable : MonoBehaviour 
{
	public TextAsset tx;

	private bool isLoaded;
	private List<RowCard> rowList = new List<RowCard>();

	public Dictionary<int,DefaultData> Dialouge = new Dictionary<int, DefaultData>();
	string local;
	public void Start()
	{
		// Read first, because Load chooses columns 9, 11 and 14 for Korean, or 10, 12 and 15 for
		// English, from this value.
		local = GameObject.Find ("I2Languages").GetComponent<Setting> ().LocalText;
		Load (tx);
	}

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public List<RowCard> GetRowList()
	{
		return rowList;
	}
	public void Load (TextAsset csv)
	{
		// Clears both collections so that a repeated Load replaces the table instead of appending
		// to it.
		Dialouge.Clear ();
		rowList.Clear();
		var grid = CsvParser2.Parse(csv.text);
		// Row 0 is the header line and is skipped.
		for(int z = 1; z < grid.Length; ++z)
		{
			RowCard row = new RowCard();
			// Convert.ToInt32 throws on a non-numeric cell, which ends the load before isLoaded is
			// set.
			row.id = System.Convert.ToInt32(grid[z][0]);
			row.name = grid[z][1];
			row.gr = System.Convert.ToInt32(grid[z][2]);
			row.ui = System.Convert.ToInt32(grid[z][3]);
			row.theme = grid[z][4];
			row.gen = grid[z][5];
			row.pg = (grid[z][6]);
			row.att = (grid[z][7]);
			row.file = grid[z][8];
			row.EN = grid[z][10];
			row.atk = grid[z][13];;

			// Fields not read from the CSV get fixed starting values: con 0, lv 1, Mlv 30, count
			// 1, and both flags false.
			row.con = 0;
			row.lv = 1;
			row.Mlv = 30;
			row.GG = 0;
			row.Mt = false;
			row.re = false;

			row.Start = 0;
			row.End = 0;
			row.count = 1;
			DefaultData data = new DefaultData();
			// With any language other than these two, the DefaultData fields are left unset.
			if (local == "English") {				
				data.name = grid[z][10];
				data.theme = grid[z][12];
				data.dialogue = grid[z][15];
			}
			if (local == "Korean") {				
				data.name = grid[z][9];
				data.theme = grid[z][11];
				data.dialogue = grid[z][14];
			}
            
			// Dictionary.Add throws on a repeated id, so every id in the CSV must be unique.
			Dialouge.Add (row.id, data);
			rowList.Add(row);
		}
		isLoaded = true;

	}

	public int NumRows()
	{
		return rowList.Count;
	}

	public RowCard GetAt(int i)
	{
		// An index at or past the end gives null. A negative index is not checked here and goes
		// straight to the list indexer.
		if(rowList.Count <= i)
		{
			return null;
		}
		
		return rowList[i];
	}
	
	public RowCard Find_id(int find)
	{
		return rowList.Find(x => x.id == find);
	}
	
	public List<RowCard> FindAll_id(int find)
	{
		return rowList.FindAll(x => x.id == find);
	}

	public RowCard Find_name(string find)
	{
		return rowList.Find(x => x.name == find);
	}
	
	public List<RowCard> FindAll_name(string find)
	{
		return rowList.FindAll(x => x.name == find);
	}

	public RowCard Find_theme(string find)
	{
		return rowList.Find(x => x.theme == find);
	}
	
	public List<RowCard> FindAll_theme(string find)
	{
		return rowList.FindAll(x => x.theme == find);
	}


	public RowCard Find_pick_grade(string find)
	{
		return rowList.Find(x => x.pg == find);
	}
	
	public List<RowCard> FindAll_pick_grade(string find)
	{
		return rowList.FindAll(x => x.pg == find);
	}


	
	public RowCard Find_attributte(string find)
	{
		return rowList.Find(x => x.att == find);
	}
	
	public List<RowCard> FindAll_attributte(string find)
	{
		return rowList.FindAll(x => x.att == find);
	}

	public RowCard Find_file(string find)
	{
		return rowList.Find(x => x.file == find);
	}
	
	public List<RowCard> FindAll_file(string find)
	{
		return rowList.FindAll(x => x.file == find);
	}
}
