/*
 * Checks the option panel, help screens, back key and the first-run tutorial through GameRun,
 * reading results from labels, components and Unity globals. Options builds a returning player,
 * moves to Menu and opens the option panel. Several tests call Restart to show that a choice was
 * saved and is applied again on the next run. The tutorial test walks one new player through steps
 * 1 to 8 in order, and each step depends on the one before it.
 */
using I2.Loc;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	const string Option = "GameRoot/RootScale/Menu/Option";

	static GameRun Options()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001) });
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Menu");
		run.Call("GameRoot/RootScale/Menu", "MenuSystem", "OpenOption");
		run.Frames(2);
		return run;
	}

	[Fact]
	public void KoreanReloadsTheTablesInKoreanAndIsKeptForTheNextRun()
	{
		var run = Options();
		// Five frames give the language switch time to reload tables and labels.
		run.Call(Option, "SettingView", "Korean");
		run.Frames(5);

		Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
		// The cardtable data is reloaded, not just the labels, so Dialouge holds the Korean name
		// after the switch.
		Assert.Equal("불꽃 견습", run.Get<cardtable>("GameRoot").Dialouge[1001].name);
		Assert.Equal("고블린 습격 1", run.Label("GameRoot/RootScale/Battle/Battle/Scroll/Tabledata/BattleItem_01/Title"));
		// The Korean button is disabled while Korean is the active language.
		Assert.False(run.Get<UIButton>(Option + "/Korean").isEnabled);

		// After Restart, the Setting on I2Languages reads the saved language back.
		var again = run.Restart();
		Assert.Equal("Korean", again.Get<Setting>("I2Languages").LocalText);
	}

	[Fact]
	public void SoundAndEcoSwitchesAreSavedAndApplied()
	{
		var run = Options();
		// Each switch is flipped once from its default; together they mute the music, mute the
		// effects and set 60 frames per second.
		run.Call(Option, "SettingView", "BgmMode");
		run.Call(Option, "SettingView", "SfxMode");
		run.Call(Option, "SettingView", "EcoMode");

		Assert.True(run.Get<AudioSource>("I2Languages/BGM").mute);
		Assert.True(run.Get<AudioSource>("I2Languages/SFXButton").mute);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.True(run.Obj(Option + "/Bgm/Off").activeSelf);

		var again = run.Restart();
		Assert.True(again.Get<AudioSource>("I2Languages/BGM").mute);
		Assert.Equal(60, Application.targetFrameRate);
		// 250 frames cover the intro before the tap, as in StartTests; the battle row's
		// AudioSource is created after the restart and must still come up muted.
		again.Frames(250);
		again.Call("StartGame", "StartGamePage", "OnClick");
		again.Frames(10);
		Assert.True(again.Get<AudioSource>("GameRoot/RootScale/Battle/Battle/Scroll/Tabledata/BattleItem_01").mute);
	}

	[Fact]
	public void HelpShowsThePageOfTheOpenScreen()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001) });
		// A returning player lands on Unit, so HelpOn opens the paged help at its unit page.
		run.Call("GameRoot", "UIManager", "HelpOn");
		Assert.True(run.Obj("GameRoot/RootScale/Help/Pages/unit").activeSelf);
		run.Call("GameRoot/RootScale/Help", "HelpMgr", "CloseHelp");
		Assert.False(run.Obj("GameRoot/RootScale/Help").activeSelf);

		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Menu");
		// On Menu, HelpOn opens the separate Etchelp panel instead.
		run.Call("GameRoot", "UIManager", "HelpOn");
		Assert.True(run.Obj("GameRoot/RootScale/Etchelp").activeSelf);
	}

	[Fact]
	public void BackKeyClosesTheHelpThenAsksToExit()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001) });
		run.Call("GameRoot", "UIManager", "HelpOn");
		// Each key press is followed by one frame so an update can read it; the first Escape
		// closes the help, and the second, with nothing open, shows the exit popup.
		Engine.PressKey(KeyCode.Escape);
		run.Frames(1);
		Assert.False(run.Obj("GameRoot/RootScale/Help").activeSelf);

		Engine.PressKey(KeyCode.Escape);
		run.Frames(1);
		Assert.True(run.Obj("GameRoot/RootScale/Unit/ExitPopup").activeSelf);
		run.Call("GameRoot/RootScale/Unit/ExitPopup", "ExitPopup", "GameExit");
		// GameExit ends in a quit request recorded by Engine.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void NewPlayerWalksTheTutorialStepsToTheEnd()
	{
		// ToMain on a fresh GameRun places a new player at tutorial step 1.
		var run = new GameRun().ToMain();
		Assert.Equal(1, run.TutorialStep);

		// Step 1 is a ten-pull gamble: pull, grade result, its effect with 600 frames, then back
		// to the basic screen, which moves the tutorial to step 2.
		run.Call("GameRoot", "gamemgr", "Gamble", "GameRoot/RootScale/Gamble/Basic/Continue_10");
		run.Call("GameRoot/RootScale/Gamble", "GambleUI", "GradeResultUI");
		run.Frames(20);
		run.Call("GameRoot/RootScale/Gamble/Graderesult", "Graderesult", "PlayEffect");
		run.Frames(600);
		run.Call("GameRoot/RootScale/Gamble", "GambleUI", "ReturnBasicUI");
		run.Frames(20);
		Assert.Equal(2, run.TutorialStep);
		Assert.True(run.Obj("GameRoot/RootScale/Unit/TutorialPan").activeSelf);

		run.SelectCard(1001);
		// In step 2 the first call starts master training, 22*50 frames let it finish, and the
		// second call claims it, which reaches step 3.
		run.Call("GameRoot", "MasterUnit", "MasterTraining");
		run.Frames(50 * 22);
		run.Call("GameRoot", "MasterUnit", "MasterTraining");
		Assert.Equal(3, run.TutorialStep);
		Assert.True(run.Obj("GameRoot/RootScale/Unit/TutorialPan2").activeSelf);

		// Opening Battle is enough to reach step 4.
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Battle");
		Assert.Equal(4, run.TutorialStep);
		run.Frames(2);
		Assert.True(run.Obj("GameRoot/RootScale/Battle/Battle/TutorialTouch").activeSelf);

		// Each Startprogress on the first battle row, given 200 frames, advances one step, from 5
		// through 7.
		for (int step = 5; step <= 7; step++)
		{
			run.Call("GameRoot/RootScale/Battle/Battle/Scroll/Tabledata/BattleItem_01", "BattleInfo", "Startprogress");
			run.Frames(50 * 4);
			Assert.Equal(step, run.TutorialStep);
		}
		Assert.True(run.Obj("GameRoot/RootScale/Battle/Battle/TutorialTouch").activeSelf);

		// Total_Cumulative_Gold is set to 4000 and two frames run before BattleAdd, which must
		// reach step 8 and hide the touch hint.
		run.Mgr.gddata.Total_Cumulative_Gold = 4000;
		run.Frames(2);
		run.Call("GameRoot/RootScale/Battle/Battle/zButton", "BattleSlotAdd", "BattleAdd");
		Assert.Equal(8, run.TutorialStep);
		run.Frames(2);
		Assert.False(run.Obj("GameRoot/RootScale/Battle/Battle/TutorialTouch").activeSelf);
	}
}
