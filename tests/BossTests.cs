/*
 * Sets up a returning player with four cards and a saved boss level, then opens and starts the
 * first boss fight. The tests check the outcome of a win, a timeout and a pause through labels,
 * the energy slider, rewards, analytics log lines and the myBoss save.
 */
using UnityEngine;
using Xunit;

public class BossTests
{
	const string Fight = "GameRoot/RootScale/Battle/Boss_battle";

	/// <summary>
	/// The boss level is saved into the new run's folder first. Returning then reuses that run
	/// through existing, instead of making a fresh folder, and writes the other saves before the
	/// game starts and reads them all.
	/// </summary>
	static GameRun Boss(int level)
	{
		var run = new GameRun();
		ES2.Save("{\"Viewlevel\":1,\"level\":{\"1\":" + level + "}}", "myBoss.txt?tag=myBoss");
		run = GameRun.Returning(new[] { GameRun.Card(1001), GameRun.Card(2002), GameRun.Card(3003), GameRun.Card(1004) }, existing: run);
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Battle");
		run.Call("GameRoot/RootScale/Battle", "BattleUI", "ChangeUI", "GameRoot/RootScale/Battle/Boss");
		run.Call("GameRoot", "BossRaidMgr", "Fight", "GameRoot/RootScale/Battle/Boss/Boss_1");
		run.Frames(5);
		run.Call(Fight, "BossBattle", "StartBattle");
		return run;
	}

	[Fact]
	public void BeatenBossGivesAReward()
	{
		// Seeds the stub's Random so that this fight draws the same numbers on every run.
		Random.InitState(3);
		var run = Boss(1);
		Assert.Equal("Fire Lord", run.Label(Fight + "/Energy/Label"));
		run.Frames(50 * 40);

		Assert.True(run.Obj(Fight + "/ItemPopup").activeSelf);
		// Exactly one reward is expected: the sum is 1 when one awaken, one reborn or one relic
		// was given and the others are zero.
		Assert.Equal(1, (int)run.Mgr.uidata.Awaken + (int)run.Mgr.uidata.Reborn + run.Mgr.GetMyRelic().Count);
		Assert.Equal(2, run.Get<BossRaidMgr>("GameRoot").GetLevel(1));
		Assert.Contains("\"1\":2", ES2.Load<string>("myBoss.txt?tag=myBoss"));
		run.Call(Fight + "/ItemPopup", "SimplePopup", "CloseThisPopup");
		Assert.False(run.Obj(Fight + "/ItemPopup").activeSelf);
		run.Call("GameRoot/RootScale/Battle", "BattleUI", "BackBoss");
		Assert.True(run.Obj("GameRoot/RootScale/Battle/Boss").activeSelf);
	}

	[Fact]
	public void BossStillStandingWhenTheTimeRunsOutGivesNothing()
	{
		var run = Boss(10);
		// At level 10 the boss outlasts the 50 * 65 frames, so the clock reads 00:00, the energy
		// slider is still above 0, and the logged bossResult carries result=0.
		run.Frames(50 * 65);

		Assert.Equal("00:00", run.Label(Fight + "/Time"));
		Assert.Contains(run.Log, l => l.StartsWith("Analytics bossResult") && l.Contains("result=0"));
		Assert.True(run.Get<UISlider>(Fight + "/Energy").value > 0);
		Assert.False(run.Obj(Fight + "/ItemPopup").activeSelf);
		Assert.Equal(0, (int)run.Mgr.uidata.Awaken + (int)run.Mgr.uidata.Reborn + run.Mgr.GetMyRelic().Count);
		Assert.Equal(10, run.Get<BossRaidMgr>("GameRoot").GetLevel(1));
	}

	[Fact]
	public void PauseStopsTheClockAndTheFightUntilThePopupCloses()
	{
		// GameisStop opens the pause popup. While it is open, 500 frames change neither the clock
		// label nor the energy; closing it lets both move again.
		var run = Boss(10);
		run.Frames(50 * 5);
		run.Call(Fight, "BossBattle", "GameisStop");
		string time = run.Label(Fight + "/Time");
		float energy = run.Get<UISlider>(Fight + "/Energy").value;
		run.Frames(50 * 10);
		Assert.True(run.Obj(Fight + "/PausePopup").activeSelf);
		Assert.Equal(time, run.Label(Fight + "/Time"));
		Assert.Equal(energy, run.Get<UISlider>(Fight + "/Energy").value);

		run.Call(Fight + "/PausePopup", "SimplePopup", "CloseThisPopup");
		run.Frames(50 * 5);
		Assert.NotEqual(time, run.Label(Fight + "/Time"));
		Assert.True(run.Get<UISlider>(Fight + "/Energy").value < energy);
	}
}
