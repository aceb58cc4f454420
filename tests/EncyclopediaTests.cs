/*
 * Gives a returning player full grade sets of cards and opens one encyclopedia theme through
 * EncMgr.GenLabel. The tests check the set rows, greyed unowned cards, the info view, set rewards
 * in gems, the theme's final relic, and a theme opened after a language switch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EncyclopediaTests
{
	const string Enc = "GameRoot/RootScale/Unit/Encyclopedia";
	const string Table = Enc + "/Main/Scroll/Table";

	static GameRun Browse(int sets)
	{
		// Card ids are grade * 1000 + set, so Browse(1) owns 1001, 2001 up to 6001, and Browse(5)
		// also owns sets 2 to 5 of every grade.
		var cards = new List<RowCard_Copy>();
		for (int set = 1; set <= sets; set++)
			for (int grade = 1; grade <= 6; grade++)
				cards.Add(GameRun.Card(grade * 1000 + set));
		var run = GameRun.Returning(cards.ToArray());
		run.Call("GameRoot/RootScale/Unit", "UnitUI", "ChangeUI", Enc);
		run.Call(Enc, "EncMgr", "GenLabel", Enc + "/Main/Popup/Items/knights");
		run.Frames(20);
		return run;
	}

	[Fact]
	public void ThemeListsItsSetsWithUnownedCardsGreyed()
	{
		var run = Browse(1);
		Assert.Equal("Knights", run.Label(Enc + "/Main/Popup/Label"));
		Assert.Equal("Flame Squire", run.Label(Table + "/00flame_squire/Name"));
		Assert.False(run.Get<UISprite>(Table + "/00flame_squire/EncItem_6/disable").enabled);
		Assert.True(run.Get<UISprite>(Table + "/01wave_squire/EncItem_1/disable").enabled);
		Assert.Equal("Knights' Crest", run.Label(Table + "/99Last/Name"));

		run.Call(Table + "/01wave_squire/EncItem_2", "Cardinfo", "SelectEnc");
		Assert.True(run.Obj(Enc + "/Info").activeSelf);
		Assert.Equal("Wave Soldier", run.Label(Enc + "/Info/card_Main/Name"));
		run.Call(Enc, "EncMgr", "ChangeInfo_Back");
		Assert.True(run.Obj(Enc + "/Main").activeSelf);
	}

	[Fact]
	public void CompleteSetGivesItsGemsOnceAndAnIncompleteSetNothing()
	{
		// The 01wave_squire set is not owned under Browse(1), so its GetReword leaves gems at 0.
		// Calling it twice on the complete set still leaves 100, which shows the reward is paid
		// once.
		var run = Browse(1);
		run.Call(Table + "/01wave_squire", "EncItem", "GetReword");
		Assert.Equal(0, (int)run.Mgr.uidata.Gem);

		run.Call(Table + "/00flame_squire", "EncItem", "GetReword");
		run.Call(Table + "/00flame_squire", "EncItem", "GetReword");
		Assert.Equal(100, (int)run.Mgr.uidata.Gem);
		Assert.True(run.Obj(Table + "/00flame_squire/Button/Complete").activeSelf);
		Assert.Contains("\"id\":1", ES2.Load<string>("myEncyclopedia.txt?tag=myEncyclopedia"));
	}

	[Fact]
	public void AllSetsClaimedGrantTheThemesRelicOnce()
	{
		// All five sets of the theme are owned and claimed, which enables the 99Last button; its
		// GetCard is called twice, yet the relic count stays 1.
		var run = Browse(5);
		foreach (string set in new[] { "00flame_squire", "01wave_squire", "02gale_squire", "03stone_squire", "04storm_squire" })
			run.Call(Table + "/" + set, "EncItem", "GetReword");
		run.Frames(5);
		Assert.True(run.Get<UIButton>(Table + "/99Last/Button").isEnabled);

		run.Call(Table + "/99Last", "EncLastItem", "GetCard");
		run.Call(Table + "/99Last", "EncLastItem", "GetCard");
		Assert.Equal(1, (int)run.Mgr.GetMyRelic().Find(r => (int)r.relic_index == 107).count);
		Assert.Contains("\"relic_index\":107", ES2.Load<string>("myrelic.txt?tag=myrelic"));
	}

	[Fact]
	public void ThemesOpenAfterALanguageSwitch()
	{
		var run = Browse(1);
		// Switching to Korean and reopening knights must not stop the spirits theme from opening;
		// both the popup title and the item label then show the Korean text.
		run.Call("GameRoot/RootScale/Menu/Option", "SettingView", "Korean");
		run.Call(Enc, "EncMgr", "GenLabel", Enc + "/Main/Popup/Items/knights");
		run.Frames(20);
		run.Call(Enc, "EncMgr", "GenLabel", Enc + "/Main/Popup/Items/spirits");
		run.Frames(20);
		Assert.Equal("정령", run.Label(Enc + "/Main/Popup/Label"));
		Assert.Equal("정령", run.Label(Enc + "/Main/Popup/Items/spirits"));
	}
}
