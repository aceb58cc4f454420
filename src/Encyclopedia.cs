/*
 * Reads a CSV text asset into rows of theme, title and reward when the component starts, picking
 * the title column by the language name taken from the I2Languages object's Setting, then serves
 * the rows by index or as a whole list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Encyclopedia : MonoBehaviour
{
	
	public class Row
	{
		public string theme;
		public string title;
        public string reward;
	}
    public TextAsset tx;
    /// <summary>
    /// Set in Start before Load runs, so a Load call made before Start leaves every title null.
    /// </summary>
    string local;
    // ▒▒ CSVデータ読み込みフラグ
    private bool isLoaded = false;
    private List<Row> rowList = new List<Row>();

    public void Start()
    {
        local = GameObject.Find("I2Languages").GetComponent<Setting>().LocalText;
        Load(tx);
    }

    // ▒▒ 読み込みフラグのゲッター
    public bool IsLoaded()
    {
		return isLoaded;
    }

    // ▒▒ データリストを渡す関数
    public List<Row> GetRowList()
    {
        return rowList;
    }

    // ▒▒ 外部CSVファイルを読み込む
    public void Load(TextAsset csv)
    {
        rowList.Clear();
        string[][] data = CsvParser2.Parse(csv.text);

        // ▒▒ CSVファイルから値を読み込んでリストへ入れる処理
        for (int i = 1; i < data.Length; i++)
        {
            Row data2 = new Row();
            data2.theme = data[i][0];
            if(local == "English")
            {
				data2.title = data[i][2];
            }
            if(local == "Korean")
            {
                data2.title = data[i][1];
            }
			
            data2.reward = data[i][3];
            rowList.Add(data2);
        }
        // ▒▒ 読み込みフラグをオンにする
        isLoaded = true;
    }


    // ▒▒ 外部CSVの要素数を渡す関数
    public int NumRows()
    {
        return rowList.Count;
    }

    // ▒▒ リストの中の任意の要素を渡す
    public Row GetAt(int i)
    {

		// An index equal to or past the count returns null instead of throwing.
		if (rowList.Count <= i)
			return null;
		

        return rowList[i];
    }
}
