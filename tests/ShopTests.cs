/*
 * Exercises the gem sources on the menu: the free claim, the rewarded ad, store purchases and
 * coupons, plus the outgoing links. MenuRun starts a new player and switches to Menu by calling
 * UIManager directly. Each test reads gems from the manager's uidata and reads button state and
 * labels from the menu. The purchase and coupon tests check that gems stay at zero or do not grow
 * when a request is refused.
 */
using UnionAssets.FLE;
using UnityEngine;
using Xunit;

public class ShopTests
{
	const string Menu = "GameRoot/RootScale/Menu";

	static GameRun MenuRun()
	{
		var run = new GameRun().ToMain();
		// ChangeUI is called directly with the Menu object here, not through run.Call.
		run.Get<UIManager>("GameRoot").ChangeUI(run.Obj(Menu));
		run.Frames(2);
		return run;
	}

	[Fact]
	public void FreeGemsStartTheCooldownAndTheCountSurvivesARestart()
	{
		var run = MenuRun();
		// 50 frames after the claim, gems read 50 and the button counts down from 00:02:59; after
		// 50*180 more frames it is enabled again.
		run.Call("GameRoot", "gamemgr", "ClickFreeButton");
		run.Frames(50);

		Assert.Equal(50, (int)run.Mgr.uidata.Gem);
		Assert.False(run.Get<UIButton>(Menu + "/Default/FreeButton").isEnabled);
		Assert.Equal("00:02:59", run.Label(Menu + "/Default/FreeButton/Label"));
		run.Frames(50 * 180);
		Assert.True(run.Get<UIButton>(Menu + "/Default/FreeButton").isEnabled);

		// The claim count and the gems both come back after a restart, so both were saved.
		var again = run.Restart().ToMain();
		Assert.Equal(1, (int)again.Mgr.rewarddata.Count);
		Assert.Equal(50, (int)again.Mgr.uidata.Gem);
	}

	[Fact]
	public void FinishedRewardAdGivesGemsWithAHalfHourCooldown()
	{
		var run = MenuRun();
		// The ad call is expected to finish and pay 50 gems within two frames, open GemPopup and
		// start a countdown whose label begins 00:29:.
		run.Call("UnityAdsHelper", "UnityAdsHelper", "ShowAdvertisement");
		run.Frames(2);

		Assert.Equal(50, (int)run.Mgr.uidata.Gem);
		Assert.True(run.Obj("GameRoot/RootScale/GemPopup").activeSelf);
		Assert.False(run.Get<UIButton>(Menu + "/Default/RewardButton").isEnabled);
		Assert.StartsWith("00:29:", run.Label(Menu + "/Default/RewardButton/Label"));
	}

	[Fact]
	public void PurchasesAnsweredUnpaidOrWithAForeignOrderIdCreditNothing()
	{
		var run = MenuRun();
		// A purchase with no paid answer from the store credits no gems.
		run.Call("GameRoot", "gamemgr", "AddGem600");
		Assert.Equal(0, (int)run.Mgr.uidata.Gem);

		var store = SA_Singleton<AndroidInAppPurchaseManager>.instance;
		// Even with the store set to answer paid with ORDER.1, AddGem2000 marks nothing as
		// purchased and credits no gems.
		store.AnswerPaid("ORDER.1");
		run.Call("GameRoot", "gamemgr", "AddGem2000");
		Assert.False(store.inventory.IsProductPurchased(Gamepurchase.GEM_2000));
		Assert.Equal(0, (int)run.Mgr.uidata.Gem);
	}

	[Fact]
	public void CouponGivesItsGemsOnceAndAnUnknownCodeNothing()
	{
		var run = MenuRun();
		run.Call(Menu, "MenuSystem", "OnKeyboard");
		// The keys type WELX, Backspace removes the X, and COME follows, giving WELCOME; each key
		// is its own button under Keys.
		foreach (string key in new[] { "W", "E", "L", "X", "Backspace", "C", "O", "M", "E" })
			run.Call(Menu + "/Keyboard", "KeyboardPopup", "PressKey", Menu + "/Keyboard/Keys/" + key);
		run.Call(Menu + "/Keyboard", "KeyboardPopup", "Sendcoupon");
		run.Frames(2);
		Assert.Equal(100, (int)run.Mgr.uidata.Gem);
		Assert.Equal("100", run.Label(Menu + "/RewardPopup/Window/Gem"));

		// A second WELCOME, sent straight to MenuSystem, opens UsedPopup instead of paying again.
		run.Get<MenuSystem>(Menu).Sendcoupon("WELCOME");
		run.Frames(2);
		Assert.True(run.Obj(Menu + "/UsedPopup").activeSelf);

		// After an unknown code and an empty one, NonePopup is up and gems stay at the 100 from
		// the first use.
		run.Get<MenuSystem>(Menu).Sendcoupon("NOSUCHCODE");
		run.Get<MenuSystem>(Menu).Sendcoupon("");
		run.Frames(2);
		Assert.True(run.Obj(Menu + "/NonePopup").activeSelf);
		Assert.Equal(100, (int)run.Mgr.uidata.Gem);
	}

	[Fact]
	public void MenuAndReviewLinksOpenTheirAddresses()
	{
		var run = GameRun.Returning(new[] { GameRun.Card(1001) });
		foreach (string link in new[] { "FaceBook", "PlayStore", "Email" })
			run.Call(Menu, "MenuSystem", link);
		// Each of the four calls must write one OpenURL line to the log, and FindAll compares them
		// in call order.
		run.Call("GameRoot/RootScale/Battle/Battle/zButton", "BattleSlotAdd", "GoGoogle", "GameRoot/RootScale/Battle/Reviewpopup");

		Assert.Equal(new[] { "OpenURL https://social.example/gamepage", "OpenURL https://play.google.com/store/apps/details?id=com.example.cardgame",
			"OpenURL mailto:support@studio.example?subject=Email&body=Unity",
			"OpenURL https://play.google.com/store/apps/details?id=com.example.infinitesummon" }, run.Log.FindAll(l => l.StartsWith("OpenURL")));
	}
}
