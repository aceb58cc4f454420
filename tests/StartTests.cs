using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunPlaysTheIntroAndOpensTheGachaInTutorialMode()
	{
		var run = new GameRun();
		// 250 frames play the intro through to the tap prompt.
		run.Frames(250);
		Assert.True(run.Obj("StartGame/Intro/TapToStart").activeSelf);

		run.Call("StartGame", "StartGamePage", "OnClick");
		// The tap sets tutorial step 1 at once, and the gamble screen needs 50 more frames.
		Assert.Equal(1, run.TutorialStep);
		run.Frames(50);

		Assert.True(run.Obj("GameRoot/RootScale/Gamble").activeSelf);
		Assert.False(run.Obj("GameRoot/RootScale/Unit").activeSelf);
		Assert.True(run.Get<MasterUnit>("GameRoot").GetLoginTime() > 0);
		Assert.Equal("20", run.Label("GameRoot/RootScale/Top/Resources/Back/Ticket"));
	}

	[Fact]
	public void TimeServerErrorShowsTheErrorAndTheTapStartsNothing()
	{
		var run = new GameRun();
		// ServerBase is static, so every later request goes to the server's down path; the error
		// popup appears, and a tap then creates no GameRoot.
		WWW.ServerBase = GameRun.Server.Url + "down/";
		run.Frames(250);
		Assert.True(run.Obj("StartGame/ErrorPopup_en").activeSelf);

		run.Call("StartGame", "StartGamePage", "OnClick");
		run.Frames(50);
		Assert.Null(Engine.FindAny("GameRoot"));
	}

	[Fact]
	public void ResumeWithTheTimeServerDownKeepsTheGameRunning()
	{
		var run = new GameRun().ToMain();
		WWW.ServerBase = GameRun.Server.Url + "down/";
		// More than a second of wall-clock time passes before the frames run; with the server
		// down, timeScale must stay at 1.
		System.Threading.Thread.Sleep(1100);
		run.Frames(5);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ReturningPlayerGoesStraightToTheMainScreenWithTheSavedData()
	{
		var first = new GameRun().ToMain();
		first.Mgr.uidata.Gold = 1234;
		first.Mgr.SaveUserInfo();
		// The card save is written as the JSON string the loader reads, with count 3.
		ES2.Save("[{\"id\":1001,\"gr\":1,\"ui\":1,\"count\":3,\"lv\":1,\"Mlv\":30,\"name\":\"flame_squire\",\"file\":\"card_1001\"}]", "myCard.txt?tag=myCard");

		var again = first.Restart();
		again.Frames(250);
		// A returning player's tap skips the gamble: Unit opens and the StartGame object is gone.
		again.Call("StartGame", "StartGamePage", "OnClick");
		again.Frames(10);

		Assert.True(again.Obj("GameRoot/RootScale/Unit").activeSelf);
		Assert.Null(Engine.FindAny("StartGame"));
		// Gold of 1234 is shown with a thousands separator.
		Assert.Equal("1,234", again.Label("GameRoot/RootScale/Top/Resources/Back/Gold"));
		Assert.Equal(3, (int)again.Mgr.GetMyCard().Find(c => (int)c.id == 1001).count);
	}

	[Fact]
	public void BottomBarSwitchesBetweenThePanels()
	{
		var run = new GameRun().ToMain();
		var ui = run.Get<UIManager>("GameRoot");
		// After each switch, the panel passed in is the one active among the five.
		foreach (var panel in new[] { ui.UI_Unit, ui.UI_Battle, ui.UI_Menu, ui.UI_Function, ui.UI_Gamble })
		{
			ui.ChangeUI(panel);
			run.Frames(2);
			foreach (var other in new[] { ui.UI_Unit, ui.UI_Gamble, ui.UI_Battle, ui.UI_Menu, ui.UI_Function })
				Assert.Equal(other == panel, other.activeSelf);
		}
		Assert.True(run.Get<UIToggle>("GameRoot/RootScale/Bottom/Gemble") != null);
	}
}
