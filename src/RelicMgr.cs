/*
 * Loads relic definitions from a CSV text asset into a list of rows and a table of localised name
 * and effect text keyed by relic index. The language is read from the I2Languages Setting
 * component in Start and chooses which CSV text columns are used.
 */
using UnityEngine;
using System.Collections.Generic;


public class DefaultRelicData
{
	public string name;
	public string effect_text;

}




public class relicmgr : MonoBehaviour {

	public TextAsset tx;
	private List<RowRelic> rowList = new List<RowRelic>();
	private bool isLoaded=false;
	public Dictionary<int,DefaultRelicData> RelicDialouge= new Dictionary<int, DefaultRelicData>();
	private DefaultRelicData drd = new DefaultRelicData();
	private string local;
	
	public void Start()
	{
		// The language must be set before Load runs, because Load chooses its text columns from
		// it.
		local = GameObject.Find ("I2Languages").GetComponent<Setting> ().LocalText;

		Load (tx);
	}
	
	public bool IsLoaded() {
		return isLoaded;
	}
	
	public List <RowRelic> GetRowList() {
		return rowList;
	}

	public DefaultRelicData GetRelicData(int index)
	{	
		// On a miss, TryGetValue writes null into drd, so an unknown index returns null rather
		// than the previous result.
		RelicDialouge.TryGetValue (index, out drd);
		return drd;
	}
	
	public void Load(TextAsset csv) {
		RelicDialouge.Clear ();
		rowList.Clear ();
		
		string[][] grid = CsvParser2.Parse (csv.text);

		// Row 0 is the header and is skipped; column 1 is never read.
		for(int i = 1; i <grid.Length; i++) 
		{
			RowRelic row = new RowRelic();	
				
			row.relic_index = System.Convert.ToInt32 (grid[i][0]);
			row.relic_grade = System.Convert.ToInt32 (grid[i][2]);
			row.relic_score =System.Convert.ToInt32 (grid[i][3]);
			row.effect= (grid[i][4]);		
			row.target = (grid[i][5]);		
			// InvariantCulture makes a value such as 1.5 parse the same on devices whose locale
			// uses a decimal comma.
			row.value= (float)System.Convert.ToDouble(grid[i][6], System.Globalization.CultureInfo.InvariantCulture);
			row.type= (grid[i][7]);
			row.file = (grid[i][8]);
		 	row.count=1;	
			row.enchant =1;
			
			DefaultRelicData bbb = new DefaultRelicData();

			// Only English and Korean fill the text; any other language leaves name and
			// effect_text null.
			if (local=="English")
			{
				bbb.name=grid[i][10];
				bbb.effect_text=grid[i][12];
			}
			
			if (local=="Korean")
			{
				bbb.name=grid[i][9];
				bbb.effect_text=grid[i][11];
			}
			
			// Dictionary.Add throws on a repeated relic_index, so each index must appear only once
			// in the CSV.
			RelicDialouge.Add(row.relic_index,bbb);
			// Add the new row.
			rowList.Add(row);

			


		}
		
		isLoaded = true;
	}
	
	public int NumRows() {
		return rowList.Count;
	}
	public RowRelic GetAt(int i) {
		// An index at or past the end returns null; a negative index still throws.
		if(rowList.Count <= i)
			return null;
		return rowList[i];
	}

}
