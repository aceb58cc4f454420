/*
 * Drives the battle (mission) panel of a returning player through GameRun. Each test opens the
 * panel, starts or automates rows by calling their BattleInfo handlers, and advances frames. It
 * then checks gold, mission count and state, labels, and the myBattle save that ES2 reads back.
 */
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Parent of the mission rows; each row is a child named BattleItem_ plus a two-digit number,
	/// and a row that is not yet unlocked has no child there.
	/// </summary>
	const string Rows = "GameRoot/RootScale/Battle/Battle/Scroll/Tabledata";

	/// <summary>
	/// Every battle test starts from a save holding only card 1001 with the given gold and
	/// cumulative gold, then switches the UI to the battle panel.
	/// </summary>
	static GameRun BattlePanel(long gold = 0, long totalGold = 0)
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001) }, gold: gold, totalGold: totalGold);
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Battle");
		run.Frames(5);
		return run;
	}

	/// <summary>
	/// Starts the row's run and waits 160 frames (50 * 3 + 10); the first test shows one such call
	/// finishes a run and pays it.
	/// </summary>
	static void RunOnce(GameRun run, string row)
	{
		run.Call(Rows + "/" + row, "BattleInfo", "Startprogress");
		run.Frames(50 * 3 + 10);
	}

	/// <summary>
	/// List.Find gives null when no mission has that index, so an assert reading Count or State
	/// from it would then throw.
	/// </summary>
	static BattleData Mission(GameRun run, int index) { return run.Get<BattleMgr>("GameRoot").dub.bd.Find(b => b.index == index); }

	[Fact]
	public void FinishedRunPaysTheRowsGoldAndIsSaved()
	{
		var run = BattlePanel();
		RunOnce(run, "BattleItem_01");

		Assert.Equal(10, (long)run.Mgr.uidata.Gold);
		Assert.Equal(1, Mission(run, 1).Count);
		Assert.Equal("10", run.Label("GameRoot/RootScale/Top/Resources/Back/Gold"));
		Assert.Contains("\"Count\":1,", ES2.Load<string>("myBattle.txt?tag=myBattle"));
		Assert.Equal(10, (long)run.Mgr.gddata.Total_Cumulative_Gold);
	}

	[Fact]
	public void AutomationNeedsGoldAndThenRepeatsByItself()
	{
		var run = BattlePanel(gold: 400);
		run.Call(Rows + "/BattleItem_01", "BattleInfo", "GoldUp");
		Assert.True(run.Obj("GameRoot/RootScale/GoldLesspopup").activeSelf);
		Assert.Equal(0, Mission(run, 1).State);

		for (int i = 0; i < 10; i++)
			RunOnce(run, "BattleItem_01");
		run.Call(Rows + "/BattleItem_01", "BattleInfo", "GoldUp");
		Assert.Equal(2, Mission(run, 1).State);
		Assert.Equal(1, run.Get<BattleMgr>("GameRoot").dub.BattleAutoStep);
		Assert.Equal(0, (long)run.Mgr.uidata.Gold);

		// Startprogress is not called again, so any gold that arrives over these 350 frames comes
		// from the automated row repeating by itself.
		run.Frames(50 * 7);
		Assert.True((long)run.Mgr.uidata.Gold >= 20);
	}

	[Fact]
	public void EnoughCumulativeGoldUnlocksTheNextStage()
	{
		var run = BattlePanel(totalGold: 4000);
		Assert.Null(run.Obj(Rows).transform.FindChild("BattleItem_02"));
		Assert.True(run.Get<UIButton>("GameRoot/RootScale/Battle/Battle/zButton").isEnabled);
		Assert.Equal("4,000/4,000", run.Label("GameRoot/RootScale/Battle/Battle/zButton/Value"));

		run.Call("GameRoot/RootScale/Battle/Battle/zButton", "BattleSlotAdd", "BattleAdd");
		run.Frames(5);
		Assert.Equal("Wolf Hunt 1", run.Label(Rows + "/BattleItem_02/Title"));
		Assert.Contains("\"BattleStep\":2", ES2.Load<string>("myBattle.txt?tag=myBattle"));
	}

	[Fact]
	public void AutomatedRowsEarnWhileTheGameIsClosed()
	{
		var run = BattlePanel(gold: 500);
		for (int i = 0; i < 10; i++)
			RunOnce(run, "BattleItem_01");
		run.Call(Rows + "/BattleItem_01", "BattleInfo", "GoldUp");
		run.Frames(50);

		// Restart builds a new GameRun on the same SaveDir, and that constructor resets
		// Server.ClockOffset to 0. The one-hour offset must therefore be set after Restart, or the
		// server would report no time passed.
		var later = run.Restart();
		GameRun.Server.ClockOffset = 3600;
		later.Frames(250);
		later.Call("StartGame", "StartGamePage", "OnClick");
		later.Frames(10);
		Assert.True(later.Obj("GameRoot/RootScale/Battle/StackgoldView").activeSelf);
		long before = (long)later.Mgr.uidata.Gold;
		later.Call("GameRoot", "BattleMgr", "GetGoldStack");
		Assert.Equal(before + 3400, (long)later.Mgr.uidata.Gold);
	}

	[Fact]
	public void DetailsViewShowsTheStageAndMovesItOnToRepeat()
	{
		var run = BattlePanel(gold: 500);
		for (int i = 0; i < 10; i++)
			RunOnce(run, "BattleItem_01");
		run.Call(Rows + "/BattleItem_01", "BattleInfoClick", "OnClick");
		run.Frames(2);
		const string View = "GameRoot/RootScale/Battle/BattleInfoView";
		Assert.False(run.Obj("GameRoot/RootScale/Battle/Battle").activeSelf);
		Assert.Equal(Mission(run, 1).name, run.Label(View + "/Name"));
		Assert.Equal("10 / " + Mission(run, 1).RepeatCount, run.Label(View + "/Counter"));
		Assert.Equal("10", run.Label(View + "/GetGold"));
		Assert.Equal(((int)Mission(run, 1).Limittime).ToString(), run.Label(View + "/Time"));

		run.Call(View, "BattleInfoView", "RepeatBattle");
		run.Frames(2);
		Assert.Equal(2, Mission(run, 1).State);
		Assert.Equal("10 / " + Mission(run, 1).AutoCount, run.Label(View + "/Counter"));
		Assert.Contains("\"State\":2", ES2.Load<string>("myBattle.txt?tag=myBattle"));

		run.Call("GameRoot/RootScale/Battle", "BattleUI", "BackBattle");
		Assert.True(run.Obj("GameRoot/RootScale/Battle/Battle").activeSelf);
		Assert.False(run.Obj(View).activeSelf);
	}
}
