/*
 * Covers the unit screen and the training slots: selecting a card, clock and gem master training,
 * and slot reward and cancel. Select filters a screen's card list by star grade through its popup
 * and then picks the first card of the rebuilt list, so later calls act on that selected card.
 * Results are read from the manager's card rows, uidata gems, labels and saved data, and time
 * passes through frame counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UnitTests
{
	const string Main = "GameRoot/RootScale/Unit/UnitMain";
	const string Training = "GameRoot/RootScale/Unit/Training";

	static void Select(GameRun run, string screen, int grade)
	{
		// Training screens use TrainingTask and the others use UnitSelect; the grade button is the
		// GradePopup child named like 2Star.
		run.Call(screen, screen.EndsWith("Training") ? "TrainingTask" : "UnitSelect", "CardGenLabel", screen + "/GradePopup/Grades/" + grade + "Star");
		run.Frames(10);
		// Ten frames let the filtered list build before the first card_unit(Clone) under Tablecard
		// is selected.
		run.Call(screen + "/Scroll/Tablecard/card_unit(Clone)", "Cardinfo", "SelectCard");
	}

	[Fact]
	public void SelectedCardIsShownWithItsActions()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001, count: 3), GameRun.Card(2001, count: 2, mastered: true) });
		// With 1001 and 2001 owned, the 2-star filter leaves 2001, which rc then holds.
		Select(run, Main, 2);

		Assert.Equal("Flame Soldier", run.Label(Main + "/card_Main/Name"));
		Assert.Equal("x2", run.Label(Main + "/card_Main/Value"));
		Assert.True(run.Get<UISprite>(Main + "/card_Main/Star2").enabled);
		Assert.False(run.Get<UISprite>(Main + "/card_Main/Star3").enabled);
		Assert.Equal(2001, (int)run.Mgr.rc.id);
		// For this card, Enchant and Master are shown and Evolution is hidden.
		Assert.True(run.Obj(Main + "/Buttons/Enchant").activeSelf);
		Assert.True(run.Obj(Main + "/Buttons/Master").activeSelf);
		Assert.False(run.Obj(Main + "/Buttons/Evolution").activeSelf);

		// Pressing the card shows its line in the Talk text.
		run.Call(Main + "/card_Main", "MainCard", "OnPress");
		Assert.Equal("I am Flame Soldier, at your service.", run.Label(Main + "/card_Main/Talk/Text"));
	}

	[Fact]
	public void MasterTrainingCompletesWithTheClockAndItsGemsAreClaimed()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001), GameRun.Card(2001) });
		Select(run, Main, 1);
		// Starting training stores a Start time above zero on the card.
		run.Call("GameRoot", "MasterUnit", "MasterTraining");
		Assert.True((int)run.Mgr.GetMyCard()[0].Start > 0);

		// After 22*50 frames, clock training is done: level 30, Mt set, and 10 gems waiting in GG.
		run.Frames(50 * 22);
		RowCard card = run.Mgr.GetMyCard().Find(c => (int)c.id == 1001);
		Assert.Equal(30, (int)card.lv);
		Assert.True((bool)card.Mt);
		Assert.Equal(10, (int)card.GG);

		// A second call on a finished card moves GG into the gems, clears GG and saves user info.
		run.Call("GameRoot", "MasterUnit", "MasterTraining");
		Assert.Equal(10, (int)run.Mgr.uidata.Gem);
		Assert.Equal(0, (int)card.GG);
		Assert.Contains("\"Gem\":10", ES2.Load<string>("myUserInfo.txt?tag=myUserInfo"));
	}

	[Fact]
	public void GemTrainingWithoutEnoughGemsChangesNothing()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(2001) }, gem: 5);
		Select(run, Main, 2);
		run.Call("GameRoot", "MasterUnit", "MasterTraining");
		// GemTraining with 5 gems opens Gemlesspopup and takes nothing; the clock training started
		// just before keeps running and finishes within 62*50 frames.
		run.Call("GameRoot", "MasterUnit", "GemTraining");

		Assert.True(run.Obj("GameRoot/RootScale/Unit/Gemlesspopup").activeSelf);
		Assert.Equal(5, (int)run.Mgr.uidata.Gem);
		run.Frames(50 * 62);
		Assert.True((bool)run.Mgr.GetMyCard()[0].Mt);
	}

	[Fact]
	public void TrainingSlotRunsToTheEndAndItsGemsAreCollected()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(2001) });
		run.Call("GameRoot/RootScale/Unit", "UnitUI", "ChangeUI", Training);
		run.Frames(5);
		// Selecting a card on the Training screen puts it into the first slot, TrItem_01.
		Select(run, Training, 2);
		run.Frames(10);
		Assert.Equal("Flame Soldier", run.Label(Training + "/TableTraining/TrItem_01/Name/Label"));

		// After 61*50 frames the slot shows its reward button for 20 gems; collecting the reward
		// clears the slot name.
		run.Frames(50 * 61);
		Assert.True(run.Obj(Training + "/TableTraining/TrItem_01/Button").activeSelf);
		Assert.Equal("x 20", run.Label(Training + "/TableTraining/TrItem_01/Button/Label"));

		run.Call(Training, "TrainingTask", "GetGemUnit", Training + "/TableTraining/TrItem_01");
		run.Frames(50);
		Assert.Equal(20, (int)run.Mgr.uidata.Gem);
		Assert.Equal("", run.Label(Training + "/TableTraining/TrItem_01/Name/Label"));
	}

	[Fact]
	public void CancelledSlotIsEmptiedAndItsCardFreed()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(2001) }, gem: 100);
		run.Call("GameRoot/RootScale/Unit", "UnitUI", "ChangeUI", Training);
		run.Frames(5);
		Select(run, Training, 2);
		run.Frames(10);

		// The popup shows a cancel cost of -10 gems; cancelling and closing must empty the slot,
		// reset Start to 0 and leave timeScale at 1.
		run.Call(Training, "TrainingTask", "OpenPopup", Training + "/TableTraining/TrItem_01");
		Assert.Equal("-10", run.Label("GameRoot/RootScale/Unit/TrainingPopup/Window/Now/Gem"));
		run.Call(Training, "TrainingTask", "CancelTraining");
		run.Call("GameRoot/RootScale/Unit/TrainingPopup", "GemTraining", "CloseThisPopup");
		run.Frames(10);

		Assert.Equal("", run.Label(Training + "/TableTraining/TrItem_01/Name/Label"));
		Assert.Equal(0, (int)run.MyCard(2001).Start);
		Assert.Equal(1f, Time.timeScale);
	}
}
