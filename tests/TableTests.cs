using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
	[Fact]
	public void CardTableReadsQuotedFieldsAndCrlfLines()
	{
		Engine.Reset();
		var table = new GameObject("GameRoot").AddComponent<cardtable>();
		string csv = "id,name,gr,ui,theme,gen,pg,att,file,kr,en,krtheme,entheme,atk,krdia,endia\r\n"
			+ "1001,Slime,1,1,T,1,1,fire,c1,슬라임,\"Slime, the \"\"Green\"\"\",테마,Theme,10,대사,\"Hi,\r\nthere\"\r\n"
			+ "1002,Bat,1,1,T,1,1,wind,c2,박쥐,Bat,테마,Theme,12,대사,Hey\r\n";
		table.Load(new TextAsset(csv));

		Assert.Equal(2, table.GetRowList().Count);
		Assert.Equal("Slime, the \"Green\"", (string)table.GetRowList()[0].EN);
		Assert.Equal("12", (string)table.GetRowList()[1].atk);
		Assert.Equal(1002, (int)table.GetRowList()[1].id);
	}
}
