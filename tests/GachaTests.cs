/*
 * Runs gacha draws through the gamble screen and checks what follows. This covers tickets spent
 * and restored, cards saved to myCard and reloaded after a restart, the grade totals on the result
 * view, the best score posted to the rank server and Social leaderboard, compress draws, and the
 * second pool of a thousand-card draw.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class GachaTests
{
	const string Gamble = "GameRoot/RootScale/Gamble";
	const string Final = Gamble + "/Graderesult/resultfinal";

	/// <summary>
	/// The draw is started by gamemgr.Gamble and the result UI is opened; only a compress draw
	/// passes its button to GradeResultUI. The lever is then pressed for 50 frames and released,
	/// and 600 frames let the result finish.
	/// </summary>
	static void Draw(GameRun run, string button, bool compress = false)
	{
		run.Call("GameRoot", "gamemgr", "Gamble", Gamble + "/" + button);
		run.Call(Gamble, "GambleUI", "GradeResultUI", compress ? Gamble + "/" + button : null);
		run.Frames(20);
		var lever = run.Get<PressGacha>(Gamble + "/Graderesult/resultview/NextButton");
		lever.OnPress(true);
		run.Frames(50);
		lever.OnPress(false);
		run.Frames(600);
	}

	/// <summary>
	/// Sums the count of every card in the myCard save, so it measures what reached disk rather
	/// than what is in memory.
	/// </summary>
	static int Saved(GameRun run) { return JsonConvert.DeserializeObject<RowCard_Copy[]>(ES2.Load<string>("myCard.txt?tag=myCard")).Sum(c => c.count); }

	[Fact]
	public void NormalDrawTakesTicketsSavesTheCardsAndShowsTheResult()
	{
		var run = new GameRun().ToMain();
		Random.InitState(7);
		Draw(run, "Basic/Continue_10");

		Assert.Equal(10, (int)run.Mgr.uidata.Ticket);
		Assert.Equal(10, Saved(run));
		// Each grade label reads like x3; dropping the x and summing grades 1 to 6 must give the
		// 10 cards drawn.
		int shown = Enumerable.Range(1, 6).Sum(g => int.Parse(run.Label(Final + "/Grade" + g).TrimStart('x')));
		Assert.Equal(10, shown);
		Assert.Equal(run.Mgr.gachapoint.ToString("n0"), run.Label(Final + "/Score/Point"));
		Assert.True(run.Get<UIButton>(Final + "/BackButton").isEnabled);
		Assert.True(run.Get<UnitSelect>("GameRoot/RootScale/Unit/UnitMain").reflash);

		run.Call(Gamble, "GambleUI", "ReturnBasicUI");
		// TutorialStep reads file.es, so 2 means the draw and the return to the basic UI moved the
		// tutorial on.
		Assert.Equal(2, run.TutorialStep);
		Assert.True(run.Obj("GameRoot/RootScale/Unit").activeSelf);

		var again = run.Restart();
		again.Frames(250);
		again.Call("StartGame", "StartGamePage", "OnClick");
		again.Frames(10);
		Assert.Equal(10, again.Mgr.GetMyCard().Sum(c => (int)c.count));
	}

	[Fact]
	public void NewBestScoreIsPostedToTheRankServerAndReported()
	{
		var run = new GameRun().ToMain();
		Draw(run, "Basic/Continue_10");

		UserRankData best = run.Mgr.urdata.gdata[0];
		Assert.Equal(run.Mgr.gachapoint, best.score);
		Assert.True(best.ranking >= 1);
		Assert.Equal(best.ranking.ToString(), run.Label(Final + "/BestRanking/Text"));
		Assert.Contains((long)best.score, Social.Scores[GameAchievement.LeaderboardGacha]);
		Assert.Contains("\"ranking\":" + best.ranking, ES2.Load<string>("myUserRank.txt?tag=myUserRank"));
	}

	[Fact]
	public void CompressDrawGivesLegendCardsFromTheCompressPools()
	{
		var run = new GameRun().ToMain();
		run.Call(Gamble, "GambleUI", "ChangeUI", Gamble + "/Compress");
		Draw(run, "Compress/Compress_entity3", compress: true);

		Assert.Equal("x10", run.Label(Final + "/Grade6"));
		Assert.Equal(20, (int)run.Mgr.uidata.Ticket);
		Assert.True(run.Mgr.GetMyCard().All(c => (int)c.gr == 6));
		Assert.Equal(10, Saved(run));
	}

	[Fact]
	public void TicketsComeBackWithTheLoginClockAndUnlockTheDrawButtons()
	{
		var run = new GameRun().ToMain();
		run.Mgr.SaveUserInfo();
		Assert.False(run.Get<UIButton>(Gamble + "/Basic/Continue_100").isEnabled);

		// Waits 3050 frames (50 * 61); this is expected to add one ticket, so the count reaches 21
		// and the top label begins 21(.
		run.Frames(50 * 61);
		Assert.Equal(21, (int)run.Mgr.uidata.Ticket);
		Assert.StartsWith("21(", run.Label("GameRoot/RootScale/Top/TicketLabel"));

		// Button state follows the ticket count only after SaveUserInfo. At 100 tickets the
		// hundred-draw button enables, while the thousand-draw button stays off.
		run.Mgr.uidata.Ticket = 100;
		run.Mgr.SaveUserInfo();
		Assert.True(run.Get<UIButton>(Gamble + "/Basic/Continue_100").isEnabled);
		Assert.False(run.Get<UIButton>(Gamble + "/Basic/Continue_1K").isEnabled);
	}

	[Fact]
	public void ThousandDrawOpensTheSecondPoolOfAnotherElement()
	{
		Random.InitState(5);
		// The player starts with 1000 tickets and card 1001. After the thousand draw and
		// Finalview, pickgrade is 2, and the card total minus that one starting card must equal
		// the 1000 drawn.
		var run = GameRun.Returning(new[] { GameRun.Card(1001) }, tickets: 1000);
		run.Call("GameRoot", "UIManager", "ChangeUI", Gamble);
		Draw(run, "Basic/Continue_1K");
		run.Call(Gamble + "/Graderesult", "Graderesult", "Finalview");
		run.Frames(100);

		Assert.Equal(2, (int)run.Mgr.uidata.pickgrade);
		Assert.True(run.MyCard(1002).count > 0);
		Assert.Equal("water", (string)run.MyCard(1002).att);
		Assert.True(run.MyCard(1007).count > 0);
		Assert.Equal(1000, run.Mgr.GetMyCard().Sum(c => (int)c.count) - 1);
	}
}
