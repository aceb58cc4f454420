using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads the upgrade table from a CSV asset: level, fail chance, price and fixed fail chance per
/// row.
/// </summary>
public class RelicValue : MonoBehaviour {
	
	public  TextAsset tx;
	private bool isLoaded = false;                                  // 파일아 로드 되었는가?
	private List<Row> rowList = new List<Row>();                    // 하나의 Row를 RowList에 추가할 것이다. 
	
	public class Row
	{																// 하나의 Row는 다수개의 칼럼으로 구성 된다.
		public int level;
		public float fail;
		public int price;
		public float fixfail;
	}
	
	# region MONO
	void Start () 
	{
		Load(tx);
	}

	# endregion
	# region PUBLIC
	public bool IsLoaded()
	{
		return isLoaded;
	}
	
	public List<Row> GetRowList()
	{
		return rowList;
	}
	
	public void Load(TextAsset csv)
	{												// 지정한 경로의 파일을 로드 한다.
		rowList.Clear(); 										// row list를 비운다.
		
		// Every data row needs at least four columns; a short row or a value that won't convert
		// throws and leaves isLoaded false.
		string[][] grid = CsvParser2.Parse (csv.text);           // CSV 데이타 파일을 그리드로 파싱한다.
		// Starts at 1 because row 0 holds the column names.
		for(int i = 1; i < grid.Length;i++) 					// 2번째 없 부터 파싱한다. 첫 행은 변수 명이다. 
		{
			Row row = new Row ();                // row(인덱스 상수) 오브젝트를 생성 한다.
			row.level = System.Convert.ToInt32(grid[i][0]);	// grid에서 Row단위로 int(또는 다른 타입으로) 변경 하여 row에 담는다.
			row.fail = (float)System.Convert.ToDouble(grid[i][1], System.Globalization.CultureInfo.InvariantCulture);		
			row.price = System.Convert.ToInt32(grid[i][2]);
			row.fixfail = (float)System.Convert.ToDouble(grid[i][3], System.Globalization.CultureInfo.InvariantCulture);
			rowList.Add (row);                                  //  _row list에 row를 담는다.
		}
		isLoaded = true;                                      // 로드 표시, 로드 플래그     
	}
	
	public int NumRows()
	{
		return rowList.Count;                                // row 리스트의 수
	}
	
	public Row GetAt(int i)
	{														// i 인덱스에 대응 하는 row를 리턴
		// Returns null when the index is past the end instead of throwing; a negative index still
		// throws.
		if(rowList.Count <= i) return null;                  // i인덱스가 row list 사이즈보다 크면 null
		return rowList[i];                                  // i인덱스 대응 되는 row를 리턴
	}
	# endregion
	# region DELEGATE
	# endregion
	# region EVENT

	# endregion
}
