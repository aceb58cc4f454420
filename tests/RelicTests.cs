/*
 * Drives the relic panel of a returning player through GameRun and checks it through labels, saved
 * data and manager fields. RelicPanel builds a save with one card and two relics, opens Battle and
 * then its Relic child, and waits ten frames so the list exists before any label is read. The
 * tests then cover listing and grade filtering, the copy-or-gem upgrade of the first relic, and
 * the shorter ticket charge time.
 */
using UnityEngine;
using Xunit;

public class RelicTests
{
	const string Relic = "GameRoot/RootScale/Battle/Relic";
	const string Popup = Relic + "/UpgradePopup";

	static GameRun RelicPanel(int gem = 0)
	{
		// Relic 101 carries three copies and 102 starts at enchant 2; the gem argument lets the
		// upgrade test pay for one gem upgrade of 20.
		var run = GameRun.Returning(new[] { GameRun.Card(1001) }, gem: gem,
			relics: new[] { GameRun.Relic(101, count: 3), GameRun.Relic(102, enchant: 2) });
		// Battle must be shown through UIManager before BattleUI can switch to its Relic child.
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Battle");
		run.Call("GameRoot/RootScale/Battle", "BattleUI", "ChangeUI", Relic);
		run.Frames(10);
		return run;
	}

	[Fact]
	public void OwnedRelicsAreListedWithTheirPointsAndFilteredByGrade()
	{
		var run = RelicPanel();
		// Rows are numbered from 100, so RelicItem_100 is relic 101, which has the x3 count, and
		// RelicItem_101 is the second relic.
		Assert.Equal("Hourglass Lv 1", run.Label(Relic + "/Scroll/Table/RelicItem_100/Sprite/Name"));
		Assert.Equal("Battle gold up 20%", run.Label(Relic + "/Scroll/Table/RelicItem_101/Sprite/Text"));
		Assert.Equal("x3", run.Label(Relic + "/Scroll/Table/RelicItem_100/Sprite/Count"));
		Assert.Equal("50", run.Label(Relic + "/RelicPoint"));

		// Grade 0 and then grade 1 are chosen with a frame between; the table must end with the
		// single grade-1 row, and the point label drops from 50 to 10.
		run.Call(Relic, "RelicData", "StartGrade", Relic + "/Grades/0");
		run.Frames(1);
		run.Call(Relic, "RelicData", "StartGrade", Relic + "/Grades/1");
		run.Frames(10);
		Assert.Equal(1, run.Obj(Relic + "/Scroll/Table").transform.childCount);
		Assert.Equal("10", run.Label(Relic + "/RelicPoint"));
	}

	[Fact]
	public void UpgradeSpendsACopyOnTheRollOrGemsForASureLevel()
	{
		var run = RelicPanel(gem: 20);
		run.Call(Relic + "/Scroll/Table/RelicItem_100", "relicitem", "UpgradeRelic");
		run.Frames(2);
		Assert.Equal("93.2%", run.Label(Popup + "/Window/Raito"));

		// Seeding Unity's Random makes the success roll repeatable; the asserts expect this seed
		// to succeed, so count goes 3 to 2 and level goes to 2.
		Random.InitState(1);
		run.Call(Popup, "Popupwindows", "Enchant");
		RowRelic hourglass = run.Mgr.GetMyRelic().Find(r => (int)r.relic_index == 101);
		Assert.Equal(2, (int)hourglass.count);
		Assert.Equal(2, (int)hourglass.enchant);

		// The gem upgrade also spends a copy (2 to 1) and all 20 gems, and raises the level to 3
		// without a roll; the popup then shows the next odds and a price of 30.
		run.Call(Popup, "Popupwindows", "EnchantGem");
		Assert.Equal(1, (int)hourglass.count);
		Assert.Equal(3, (int)hourglass.enchant);
		Assert.Equal(0, (int)run.Mgr.uidata.Gem);
		Assert.Equal("89.6%", run.Label(Popup + "/Window/Raito"));
		Assert.Equal("30", run.Label(Popup + "/Window/GemValue"));
		Assert.Contains("\"enchant\":3", ES2.Load<string>("myrelic.txt?tag=myrelic"));

		// With one copy left, Enchant opens LessCountpopup and the level stays at 3.
		run.Call(Popup, "Popupwindows", "Enchant");
		Assert.True(run.Obj("GameRoot/RootScale/Battle/LessCountpopup").activeSelf);
		Assert.Equal(3, (int)hourglass.enchant);
	}

	[Fact]
	public void TicketRelicShortensTheTicketTime()
	{
		var run = RelicPanel();
		Assert.Equal(5f, (float)run.Mgr.relic_point.ticket_charge_time_down);
		Assert.StartsWith("20(55)", run.Label("GameRoot/RootScale/Top/TicketLabel"));
		// The ticket must still read 20 after 2500 frames and 21 after 2800, which pins the charge
		// inside that 300-frame window.
		run.Frames(50 * 50);
		Assert.Equal(20, (int)run.Mgr.uidata.Ticket);
		run.Frames(50 * 6);
		Assert.Equal(21, (int)run.Mgr.uidata.Ticket);
	}
}
