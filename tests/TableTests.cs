/*
 * Loads the card and relic tables straight from CSV text, outside a full GameRun, after resetting
 * Engine. The card test covers quoting rules, and the relic test covers decimal parsing under a
 * culture that writes decimals with a comma.
 */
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

	[Fact]
	public void RelicTablesReadDotDecimalsOnACommaLocale()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so culture-based parsing would misread 98.5; the
		// finally block restores the old culture for the other tests.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Engine.Reset();
			var root = new GameObject("GameRoot");
			var values = root.AddComponent<RelicValue>();
			values.Load(new TextAsset("level,fail,price,fixfail\n1,98.5,10,93.2\n"));
			var relics = root.AddComponent<relicmgr>();
			relics.Load(new TextAsset("relic_index,-,relic_grade,relic_score,effect,target,value,type,file\n101,-,1,10,ticket_charge_time_down,0,2.5,second,relic_101\n"));

			Assert.Equal(93.2f, values.GetRowList()[0].fixfail);
			Assert.Equal(2.5f, (float)relics.GetRowList()[0].value);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
