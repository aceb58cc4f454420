/*
 * Runs each card upgrade screen (enchant, evolution, over-enchant, limit break, awaken and
 * rebirth) against a prepared save. Open builds a returning player with plenty of gold and gems
 * plus optional awaken and rebirth items, selects the target card and then opens the screen. Each
 * test checks the resulting card rows, material counts and gold, or that refused upgrades leave
 * them as they were.
 */
using UnityEngine;
using Xunit;

public class UpgradeTests
{
	static GameRun Open(RowCard_Copy[] cards, int id, string screen, long gold = 100000000, int awaken = 0, int reborn = 0)
	{
		// The defaults of 100,000,000 gold and 1000 gems keep costs from blocking a test unless it
		// passes less gold.
		var run = GameRun.Returning(cards, gold: gold, gem: 1000, awaken: awaken, reborn: reborn);
		// The card is selected before the screen opens, so it is the selected card on arrival.
		run.SelectCard(id);
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/" + screen);
		run.Frames(20);
		return run;
	}

	[Fact]
	public void EnchantSpendsGoldAndTheMaterialAndRaisesTheCard()
	{
		var run = Open(new[] { GameRun.Card(1001, mastered: true), GameRun.Card(1002, count: 3) }, 1001, "Training");
		// Pick taps the 1002 entry of the list through SelectMat.
		run.Pick("GameRoot/RootScale/Training/Scroll/Tablecard", 1002, "SelectMat");
		Assert.Equal("100%", run.Label("GameRoot/RootScale/Training/info/Success"));
		run.Call("GameRoot/RootScale/Training", "TrainingUnit", "Enchant");
		// The enchant costs 10,000 gold and one material copy (3 to 2), raises con from 0 to 1,
		// and the card save then holds con 1.
		run.Frames(100);

		Assert.Equal(1, (int)run.MyCard(1001).con);
		Assert.Equal(2, (int)run.MyCard(1002).count);
		Assert.Equal(100000000 - 10000, (long)run.Mgr.uidata.Gold);
		Assert.Contains("\"con\":1", ES2.Load<string>("myCard.txt?tag=myCard"));
	}

	[Fact]
	public void MaterialListShowsOnlyTheLastGradeChosen()
	{
		const string screen = "GameRoot/RootScale/Training";
		var run = Open(new[] { GameRun.Card(2001, mastered: true), GameRun.Card(1002, count: 3), GameRun.Card(1003, count: 3), GameRun.Card(2002, count: 2) }, 2001, "Training");
		// 1Star and then 2Star are chosen with one frame between; the list must end with 2002
		// alone and keep no rows from the 1-star build.
		run.Call(screen, "TrainingUnit", "CardGenLabel", screen + "/GradePopup/Grades/1Star");
		run.Frames(1);
		run.Call(screen, "TrainingUnit", "CardGenLabel", screen + "/GradePopup/Grades/2Star");
		run.Frames(30);

		Transform list = run.Obj(screen + "/Scroll/Tablecard").transform;
		Assert.Equal(1, list.childCount);
		Assert.Equal(2002, (int)list.GetChild(0).GetComponent<Cardinfo>().rc.id);
		Assert.Equal("100%", run.Label(screen + "/info/Success"));
	}

	[Fact]
	public void EnchantWithoutEnoughGoldShowsThePopupAndChangesNothing()
	{
		// With 100 gold the same enchant opens GoldLesspopup and leaves con, material count and
		// gold unchanged.
		var run = Open(new[] { GameRun.Card(1001, mastered: true), GameRun.Card(1002, count: 3) }, 1001, "Training", gold: 100);
		run.Pick("GameRoot/RootScale/Training/Scroll/Tablecard", 1002, "SelectMat");
		run.Call("GameRoot/RootScale/Training", "TrainingUnit", "Enchant");
		run.Frames(100);

		Assert.True(run.Obj("GameRoot/RootScale/GoldLesspopup").activeSelf);
		Assert.Equal(0, (int)run.MyCard(1001).con);
		Assert.Equal(3, (int)run.MyCard(1002).count);
		Assert.Equal(100, (long)run.Mgr.uidata.Gold);
	}

	[Fact]
	public void EvolutionTurnsCardAndMaterialIntoTheNextGrade()
	{
		// Two mastered +5 cards: 1001 with material 1002 becomes 2001 for 150,000 gold, and 1001
		// is either removed or left at count 0.
		var run = Open(new[] { GameRun.Card(1001, con: 5, mastered: true), GameRun.Card(1002, con: 5, mastered: true) }, 1001, "Evolution");
		run.Pick("GameRoot/RootScale/Evolution/Scroll/Tablecard", 1002, "SelectMatEvo");
		run.Call("GameRoot/RootScale/Evolution", "EvolutionUnit", "Enchant");
		run.Frames(200);

		Assert.NotNull(run.MyCard(2001));
		Assert.True(run.MyCard(1001) == null || (int)run.MyCard(1001).count == 0);
		// The right image switches to the new card's texture, and its question mark is hidden.
		Assert.Equal("Unit/card_2001", run.Get<UITexture>("GameRoot/RootScale/Evolution/Right/Unitimage").mainTexture.name);
		Assert.False(run.Obj("GameRoot/RootScale/Evolution/Right/Unitimage/question").activeSelf);
		Assert.Equal(100000000 - 150000, (long)run.Mgr.uidata.Gold);
	}

	[Fact]
	public void OverEnchantRaisesALegendCardPastFive()
	{
		// Card 6001 at con 5 with one 6002 copy reaches con 6 on the over-training screen.
		var run = Open(new[] { GameRun.Card(6001, con: 5, mastered: true), GameRun.Card(6002) }, 6001, "OverTraining");
		run.Pick("GameRoot/RootScale/OverTraining/Scroll/Tablecard", 6002, "SelectMat");
		run.Call("GameRoot/RootScale/OverTraining", "OverTrainingUnit", "Enchant");
		run.Frames(200);

		Assert.Equal(6, (int)run.MyCard(6001).con);
	}

	[Fact]
	public void LimitBreakUsesSpareCopiesToRaiseTheMaxLevel()
	{
		const string screen = "GameRoot/RootScale/OverCharge";
		var run = Open(new[] { GameRun.Card(7001, con: 10, mastered: true), GameRun.Card(6001, count: 3), GameRun.Card(5001, count: 3) }, 7001, "OverCharge");
		// The first break takes one copy from the list shown at first: 6001 goes from 3 to 2, Mlv
		// reaches 31, and 10,000,000 gold is spent.
		Assert.Equal("1/1", run.Label(screen + "/MtlCount"));
		run.Call(screen, "OverChargeUnit", "Enchant");
		run.Frames(200);

		Assert.Equal(31, (int)run.MyCard(7001).Mlv);
		Assert.Equal(2, (int)run.MyCard(6001).count);
		Assert.Equal(100000000 - 10000000, (long)run.Mgr.uidata.Gold);

		// The second break needs two copies, so MtlCount reads 2/2 on the 5-star list; 5001 drops
		// from 3 to 1 and Mlv reaches 32.
		run.Call(screen, "OverChargeUnit", "CardGenLabel", screen + "/GradePopup/Grades/5Star");
		run.Frames(20);
		Assert.Equal("2/2", run.Label(screen + "/MtlCount"));
		run.Call(screen, "OverChargeUnit", "Enchant");
		run.Frames(200);
		Assert.Equal(32, (int)run.MyCard(7001).Mlv);
		Assert.Equal(1, (int)run.MyCard(5001).count);
	}

	[Fact]
	public void AwakenWithAnItemTurnsTheLegendIntoItsMyth()
	{
		// Card 6001 at +10 with one awaken item becomes 7001, and the item count drops to 0.
		var run = Open(new[] { GameRun.Card(6001, con: 10, mastered: true) }, 6001, "Awaken", awaken: 1);
		run.Call("GameRoot/RootScale/Awaken", "AwakenUnit", "Enchant");
		run.Frames(200);

		Assert.NotNull(run.MyCard(7001));
		Assert.Equal(0, (int)run.Mgr.uidata.Awaken);
	}

	[Fact]
	public void RebirthWithATicketStartsTheCardsLineAgain()
	{
		// Rebirth of a +10 card 6001 with one ticket yields 1001 and uses up the ticket.
		var run = Open(new[] { GameRun.Card(6001, con: 10, mastered: true) }, 6001, "Reborn", reborn: 1);
		run.Call("GameRoot/RootScale/Reborn", "RebornUnit", "Enchant");
		run.Frames(200);

		Assert.NotNull(run.MyCard(1001));
		Assert.Equal(0, (int)run.Mgr.uidata.Reborn);
	}

	[Fact]
	public void AwakenAndRebirthKeepTheirItemForACardBelowPlusTen()
	{
		// At +5 both screens refuse: neither 7001 nor 1001 appears, and both item counts stay at
		// 1.
		var run = Open(new[] { GameRun.Card(6001, con: 5, mastered: true) }, 6001, "Awaken", awaken: 1, reborn: 1);
		run.Call("GameRoot/RootScale/Awaken", "AwakenUnit", "Enchant");
		run.Frames(100);
		run.Call("GameRoot", "UIManager", "ChangeUI", "GameRoot/RootScale/Reborn");
		run.Frames(20);
		run.Call("GameRoot/RootScale/Reborn", "RebornUnit", "Enchant");
		run.Frames(100);

		Assert.Null(run.MyCard(7001));
		Assert.Null(run.MyCard(1001));
		Assert.Equal(1, (int)run.Mgr.uidata.Awaken);
		Assert.Equal(1, (int)run.Mgr.uidata.Reborn);
	}
}
