/*
 * Builds the game's object trees in code before any game script runs. LoadTitle makes the title
 * roots and registers LoadScene with Engine, which calls it with a scene index; index 1 builds
 * GameRoot and its screens. Each Build method fills one panel and links its script fields to the
 * objects it makes, and later steps find objects by paths that earlier steps made, so the order of
 * the calls matters. Add and Tree reuse existing children, so a path may be named more than once,
 * and Root and Off leave objects inactive so that Awake and Start wait for the final SetActive.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Does what the editor's scenes and prefabs do: builds scene 0 (title) and, when the game asks for
/// it, scene 1 (main), registers the prefabs for Resources.Load, hands each table loader its CSV
/// and links the inspector fields. Objects are built with their root inactive and woken at the end,
/// as a loaded scene wakes after all of it is in place.
/// </summary>
public static class GameStart
{
	/// <summary>Scene 0: the title, the intro, the language settings and the ads helper.</summary>
	public static void LoadTitle()
	{
		// Engine keeps this loader and calls it with the index of each scene the game loads.
		Engine.SceneLoader = LoadScene;

		GameObject languages = Root("I2Languages");
		Setting setting = languages.AddComponent<Setting>();
		// UIManager and SettingView later reach this object through
		// GameObject.Find("I2Languages"), so the root's name must stay as it is.
		setting.Source = languages.AddComponent<LanguageSource>();
		setting.BGM = Add(languages, "BGM", typeof(AudioSource));
		setting.SFXButton = Add(languages, "SFXButton", typeof(AudioSource));
		// SFXSound is created without an AudioSource, unlike BGM and SFXButton.
		setting.SFXSound = Add(languages, "SFXSound");

		GameObject helper = Root("UnityAdsHelper");
		helper.AddComponent<UnityAdsHelper>();
		helper.AddComponent<GameAchievement>();

		GameObject introRoot = Root("IntroRoot");
		GameObject firstIntro = Add(introRoot, "FirstIntro", typeof(MediaPlayerCtrl));
		IntroMgr intro = firstIntro.AddComponent<IntroMgr>();
		intro.scrMedia = firstIntro.GetComponent<MediaPlayerCtrl>();
		// The intro video is loaded here, while the object is still inactive.
		intro.scrMedia.Load("intro.mp4");
		intro.View = Add(firstIntro, "View");
		intro.Button = Add(firstIntro, "Skip", typeof(UIButton));
		intro.GameLoading = Off(Add(firstIntro, "GameLoading"));

		GameObject title = Root("StartGame");
		StartGamePage page = title.AddComponent<StartGamePage>();
		page.Intro = Add(title, "Intro");
		page.loadingtxt = Off(Add(page.Intro, "Loading", typeof(UILabel)));
		page.intogametxt = Off(Add(page.Intro, "TapToStart", typeof(UILabel)));
		// The title page's firstIntro is the FirstIntro object under IntroRoot, switched off here.
		page.firstIntro = Off(firstIntro);
		page.GameLoding = Off(Add(title, "GameLoading"));
		page.unityhelper = helper;
		page.ErrorPopup_kr = Off(Add(title, "ErrorPopup_kr"));
		page.ErrorPopup_en = Off(Add(title, "ErrorPopup_en"));
		page.loadingtxt.GetComponent<UILabel>().text = "Loading...";
		page.intogametxt.GetComponent<UILabel>().text = "Tap to start";

		// The roots wake in this order, so the language object's scripts wake before those of the
		// intro and the title.
		languages.SetActive(true);
		introRoot.SetActive(true);
		title.SetActive(true);
	}

	static void LoadScene(int index)
	{
		// Any index other than 1 builds nothing.
		if (index == 1)
			LoadMain();
	}

	/// <summary>Scene 1: GameRoot with its managers, screens and popups.</summary>
	static void LoadMain()
	{
		GameObject root = Root("GameRoot");
		// Most scripts find their managers through FindGameObjectWithTag("GameRoot"), so this tag
		// is needed.
		root.tag = "GameRoot";
		root.AddComponent<AudioSource>();
		// Each Table call reads the embedded resource "Data." plus the file name.
		root.AddComponent<cardtable>().tx = Table("cards.csv");
		root.AddComponent<relicmgr>().tx = Table("relics.csv");
		root.AddComponent<RelicValue>().tx = Table("relicenchant.csv");
		root.AddComponent<Encyclopedia>().tx = Table("encyclopedia.csv");
		root.AddComponent<battledata>().tx = Table("battle.csv");
		root.AddComponent<bossdata>().tx = Table("boss.csv");
		root.AddComponent<BossResultData>().tx = Table("bossresult.csv");
		// BossRaidMgr has no table; it loads its saved levels in Awake.
		root.AddComponent<BossRaidMgr>();
		gamemgr gm = root.AddComponent<gamemgr>();
		UIManager ui = root.AddComponent<UIManager>();
		MasterUnit master = root.AddComponent<MasterUnit>();
		BattleMgr battle = root.AddComponent<BattleMgr>();

		GameObject effectRoot = Root("EffectRoot");
		foreach (string level in new[] { "_1", "_2" })
			foreach (string effect in new[] { "fire", "water", "earth", "wind" })
				Off(Add(effectRoot, "e_card_" + effect + level));

		GameObject effectPos = Root("EffectPos");
		EffectMgr effects = effectPos.AddComponent<EffectMgr>();
		// Fifteen prefabs, Effect/effect_0 to effect_14; the encyclopedia reads effect[7].
		effects.effect = new GameObject[15];
		for (int i = 0; i < effects.effect.Length; i++)
			effects.effect[i] = Engine.Prefab("Effect/effect_" + i);

		// Every screen and popup goes under RootScale, and later FindChild paths start from it.
		GameObject scale = Add(root, "RootScale");
		GameObject top = Add(scale, "Top");
		GameObject resources = Add(top, "Resources");
		resources.tag = "Resources";
		// Add finds Back after its first call, so the three labels share one Back object.
		Add(resources, "Back/Gold", typeof(UILabel));
		Add(resources, "Back/Gem", typeof(UILabel));
		Add(resources, "Back/Ticket", typeof(UILabel));
		gm.TicketLabel = Add(top, "TicketLabel", typeof(UILabel));

		GameObject bottom = Add(scale, "Bottom");
		foreach (string tab in new[] { "Unit", "Gemble", "Battle", "Menu", "Function" })
			Add(bottom, tab, typeof(UIToggle));
		gm.bottomMark = Add(bottom, "Menu/Mark");

		ui.UI_Bottom = bottom;
		ui.UI_Unit = Add(scale, "Unit");
		ui.UI_Gamble = Add(scale, "Gamble");
		// Unit and Gamble start active and the other panels inactive; CloseAfterStart settles
		// Gamble after the first frame.
		ui.UI_Battle = Off(Add(scale, "Battle"));
		ui.UI_Function = Off(Add(scale, "Function"));
		ui.UI_Menu = Off(Add(scale, "Menu"));
		ui.UI_Training = Off(Add(scale, "Training"));
		ui.UI_OverTraining = Off(Add(scale, "OverTraining"));
		ui.UI_OverCharge = Off(Add(scale, "OverCharge"));
		ui.UI_Evolution = Off(Add(scale, "Evolution"));
		ui.UI_Awaken = Off(Add(scale, "Awaken"));
		ui.UI_Reborn = Off(Add(scale, "Reborn"));
		ui.Source = GameObject.Find("I2Languages").GetComponent<LanguageSource>();
		ui.BlackButton = Off(Add(scale, "BlackButton"));
		ui.ButtonPanel = Off(Add(scale, "ButtonPanel"));
		ui.HelpObj = gm.HelpObj = Off(Add(scale, "Help"));
		gm.Etchelp = Off(Add(scale, "Etchelp"));

		// Order matters: BuildGamble reads ui.UI_Bottom, set above; BuildUpgrade needs the
		// UnitMain that BuildUnit makes; BuildHelp finds screens made by all of them.
		BuildGamble(ui.UI_Gamble, gm, ui);
		BuildMenu(ui.UI_Menu, gm, ui);
		BuildUnit(ui.UI_Unit, gm, master);
		BuildBattle(ui.UI_Battle, battle, gm, ui);
		GameObject unitMain = ui.UI_Unit.transform.FindChild("UnitMain").gameObject;
		BuildUpgrade(ui.UI_Training, typeof(TrainingUnit), unitMain);
		BuildUpgrade(ui.UI_Evolution, typeof(EvolutionUnit), unitMain);
		BuildUpgrade(ui.UI_OverTraining, typeof(OverTrainingUnit), unitMain);
		BuildUpgrade(ui.UI_OverCharge, typeof(OverChargeUnit), unitMain);
		BuildUpgrade(ui.UI_Awaken, typeof(AwakenUnit), unitMain);
		BuildUpgrade(ui.UI_Reborn, typeof(RebornUnit), unitMain);

		gm.CashResult = Popup(Off(Add(scale, "CashResult")));
		gm.GemPopup = Popup(Off(Add(scale, "GemPopup")));
		gm.GoldLesspopup = Popup(Off(Add(scale, "GoldLesspopup")));
		// These paths were made by the Build calls above; a missing one makes FindChild return
		// null and the .gameObject access throw.
		foreach (string popup in new[] { "Unit/Gemlesspopup", "Unit/MaxTraining", "Menu/UsedPopup", "Menu/NonePopup", "Menu/RewardPopup",
			"Battle/LessCountpopup", "Battle/Reviewpopup", "Unit/Encyclopedia/SucPopup" })
			Popup(scale.transform.FindChild(popup).gameObject);
		GameObject trainingPopup = scale.transform.FindChild("Unit/TrainingPopup").gameObject;
		trainingPopup.AddComponent<GemTraining>().Window = Add(trainingPopup, "Window");
		GameObject exit = scale.transform.FindChild("Unit/ExitPopup").gameObject;
		exit.AddComponent<ExitPopup>().Window = Add(exit, "Window");
		BuildHelp(ui.HelpObj, scale, gm);

		// Activating the root wakes every script below it at once.
		root.SetActive(true);
		gm.StartCoroutine(CloseAfterStart(ui, ui.UI_Gamble.transform.FindChild("Graderesult").gameObject));
		// FillThemes runs only after the root is active.
		FillThemes(root);
		effectPos.SetActive(true);
		effectRoot.SetActive(true);
	}

	static void BuildGamble(GameObject gamble, gamemgr gm, UIManager ui)
	{
		GambleUI gambleUI = gamble.AddComponent<GambleUI>();
		GameObject basic = gambleUI.Basic = Add(gamble, "Basic");
		// GambleButton[0..5] are Continue_10 through Continue_1M, in this order.
		string[] sizes = { "10", "100", "1K", "10K", "100K", "1M" };
		ui.GambleButton = new GameObject[sizes.Length];
		for (int i = 0; i < sizes.Length; i++)
			ui.GambleButton[i] = Add(basic, "Continue_" + sizes[i], typeof(UIButton));
		GameObject compress = gambleUI.Compress = Off(Add(gamble, "Compress"));
		// Five buttons, Compress_entity1 to Compress_entity5, each with a GambleCompress that
		// keeps its default of 10 draws.
		for (int i = 1; i <= 5; i++)
			Add(compress, "Compress_entity" + i, typeof(UIButton), typeof(GambleCompress));
		gambleUI.Menu = Add(gamble, "Menu");
		gambleUI.BasicButton = Add(gambleUI.Menu, "BasicButton", typeof(UIToggle));
		gambleUI.BasicButton.GetComponent<UIToggle>().value = true;
		// TestToogle on BasicButton gets CompressButton in its disable list.
		gambleUI.BasicButton.AddComponent<TestToogle>().disable = new[] { Add(gambleUI.Menu, "CompressButton", typeof(UIToggle)) };
		gambleUI.BottomUI = ui.UI_Bottom;

		GameObject view = gambleUI.Graderesult = Add(gamble, "Graderesult");
		Graderesult result = view.AddComponent<Graderesult>();
		// The chained assignments give GambleUI and Graderesult the same objects, so showing or
		// hiding a view through either one affects both.
		gambleUI.sub_resultview = result.resultview = Add(view, "resultview");
		gambleUI.sub_result = result.result = Off(Add(view, "result"));
		gambleUI.sub_resultfinal = result.resultfinal = Off(Add(view, "resultfinal"));
		result.count = Add(result.resultview, "Count", typeof(UILabel));
		result.totalcardpoint = Add(result.resultview, "TotalPoint", typeof(UILabel));
		result.Rank = Off(Tree(Add(result.resultview, "Rank"), "Label:UILabel"));
		result.NextTimeText = Add(result.resultview, "NextTime", typeof(UILabel));
		result.Effect = Off(Add(result.resultview, "Effect"));
		result.ResultButton = Add(result.resultview, "ResultButton", typeof(UIButton));
		result.Video = Off(Add(result.resultview, "Video", typeof(MediaPlayerCtrl)));
		result.scrMedia = result.Video.GetComponent<MediaPlayerCtrl>();
		result.scrMedia.m_bAutoPlay = false;
		result.Gachamachin = Tree(Add(result.resultview, "Gacha"), "Lever");
		PressGacha press = (result.NextButton = Add(result.resultview, "NextButton", typeof(UIButton), typeof(AudioSource), typeof(MuteSound))).AddComponent<PressGacha>();
		press.lever = result.Gachamachin.transform.FindChild("Lever").gameObject;
		press.parent = view;
		result.UnitCard = new GameObject[10];
		result.Gachball = new GameObject[10];
		// Ten draw slots, each a Gachball and a UnitCard with a texture, a point label and seven
		// stars.
		for (int i = 0; i < 10; i++)
		{
			result.Gachball[i] = Add(result.resultview, "Gachball" + i);
			result.UnitCard[i] = Tree(Add(result.resultview, "UnitCard" + i), "background/Unitimage:UITexture", "Point:UILabel",
				"background/Star1", "background/Star2", "background/Star3", "background/Star4", "background/Star5", "background/Star6", "background/Star7");
			result.UnitCard[i].AddComponent<OpenCard>().Point = result.UnitCard[i].transform.FindChild("Point").gameObject;
		}

		GameObject final = gm.ResultItemView = result.resultfinal;
		ResultFinal resultFinal = final.AddComponent<ResultFinal>();
		// Tree makes the final view's children first, and a leading '-' leaves that child
		// inactive.
		Tree(final, "BackButton:UIButton", "RankingButton:UIButton", "Gage:UISlider", "Gage/Left:UILabel", "Gage/Right:UILabel",
			"Score/Point:UILabel", "BestScore/Point:UILabel", "BestRanking/Text:UILabel", "-ResultItem", "ResultItem/Sprite:UISprite",
			"ResultItem/Name:UILabel", "-Rank", "Rank/Label:UILabel");
		resultFinal.Grade = new GameObject[6];
		for (int i = 0; i < 6; i++)
			resultFinal.Grade[i] = Add(final, "Grade" + (i + 1), typeof(UILabel));
		// These Add calls find the children Tree made above and return them; no second object is
		// made.
		resultFinal.LeftCount = Add(final, "Gage/Left");
		resultFinal.RightCount = Add(final, "Gage/Right");
		resultFinal.Gage = Add(final, "Gage");
		resultFinal.Point = Add(final, "Score/Point");
		resultFinal.Score = Add(final, "Score");
		resultFinal.RankingButton = Add(final, "RankingButton");
		resultFinal.BestScore = Add(final, "BestScore");
		resultFinal.BestRanking = Add(final, "BestRanking");
		gm.RankObj = Add(final, "Rank");
		gm.RankObj.AddComponent<AnimationGrade>().Window = Add(final, "Rank/Label");
		gm.BestScore = Add(final, "BestScore/Point");
		gm.Ratiolabel = Add(final, "BestRanking/Text");
	}

	/// <summary>The scene holds the draw screen and its result view open, so that the result view wakes and
	/// starts with the scene (its Start hides the machine, which each opening shows again). After the first
	/// frame the result view closes, and so does the draw screen unless the loader opened it in place of the
	/// unit screen.</summary>
	static System.Collections.IEnumerator CloseAfterStart(UIManager ui, GameObject view)
	{
		yield return null;
		view.SetActive(false);
		// The draw screen stays open only if the unit screen is closed.
		ui.UI_Gamble.SetActive(!ui.UI_Unit.activeSelf);
	}

	static void BuildMenu(GameObject menu, gamemgr gm, UIManager ui)
	{
		MenuSystem system = menu.AddComponent<MenuSystem>();
		system.defautl = Add(menu, "Default");
		gm.FreeButton = Add(system.defautl, "FreeButton", typeof(UIButton));
		gm.FreeButton_Label = Add(gm.FreeButton, "Label", typeof(UILabel));
		gm.freeMark = Add(gm.FreeButton, "Mark");
		gm.RewardButton = Add(system.defautl, "RewardButton", typeof(UIButton));
		gm.RewardButton_Label = Add(gm.RewardButton, "Label", typeof(UILabel));
		gm.adsMark = Add(gm.RewardButton, "Mark");
		ui.BuyButton = new GameObject[6];
		for (int i = 0; i < ui.BuyButton.Length; i++)
			ui.BuyButton[i] = Add(system.defautl, "Buy_" + i, typeof(UIButton));
		system.Bottom = ui.UI_Bottom;
		system.UsedPopup = Off(Add(menu, "UsedPopup"));
		system.NonePopup = Off(Add(menu, "NonePopup"));
		system.RewardPopup = Off(Tree(Add(menu, "RewardPopup"), "Window/Gem:UILabel"));

		system.Keyboard = Off(Add(menu, "Keyboard"));
		KeyboardPopup keyboard = system.Keyboard.AddComponent<KeyboardPopup>();
		keyboard.Menu = menu;
		keyboard.Text = Add(system.Keyboard, "Text", typeof(UILabel));
		// Twenty-six letter keys plus Backspace, 27 buttons under Keys.
		foreach (string key in "QWERTYUIOPASDFGHJKLZXCVBNM".Select(c => c.ToString()).Concat(new[] { "Backspace" }))
			Add(system.Keyboard, "Keys/" + key, typeof(UIButton));

		system.Option = Off(Add(menu, "Option"));
		SettingView option = system.Option.AddComponent<SettingView>();
		option.SettingObj = GameObject.Find("I2Languages");
		// Local[0] is Korean and Local[1] English.
		option.Local = new[] { Add(system.Option, "Korean", typeof(UIButton)), Add(system.Option, "English", typeof(UIButton)) };
		option.Bgm = Tree(Add(system.Option, "Bgm", typeof(UIButton)), "On", "Off");
		option.Sfx = Tree(Add(system.Option, "Sfx", typeof(UIButton)), "On", "Off");
		option.Eco = Tree(Add(system.Option, "Eco", typeof(UIButton)), "On", "Off");
	}

	static void BuildUnit(GameObject unit, gamemgr gm, MasterUnit master)
	{
		// The four card prefabs share one child layout and are registered for Resources.Load by
		// Engine.Prefab.
		foreach (string prefab in new[] { "card_unit", "cardm", "carde", "cardom" })
			Tree(Engine.Prefab(prefab, typeof(Cardinfo), typeof(UIButton)), "Unitimage:UISprite", "Enchant:UILabel", "Level:UILabel",
				"master", "-Star1", "-Star2", "-Star3", "-Star4", "-Star5", "-Star6", "-Star7");

		// EncLastItem.GetCard finds UnitMain through this UnitRoot tag.
		unit.tag = "UnitRoot";
		UnitUI unitUI = unit.AddComponent<UnitUI>();
		master.UnitRoot = unit;
		GameObject unitMain = unitUI.UnitMain = master.UnitMain = Add(unit, "UnitMain");
		gm.UnitUI = unitMain;
		UnitSelect select = unitMain.AddComponent<UnitSelect>();
		select.PopupButton = Tree(Add(unitMain, "GradePopup", typeof(UIPopupList)), "Label:UILabel");
		select.ScrollBar = Add(unitMain, "ScrollBar", typeof(UIScrollBar));
		select.Tablecard = Add(unitMain, "Scroll/Tablecard", typeof(UITable));
		GradeLabels(unitMain);

		GameObject cardMain = Tree(Add(unitMain, "card_Main"), "Unitimage:UITexture,TweenPosition", "Name:UILabel", "Theme:UILabel",
			"Value:UILabel", "Enchant:UILabel", "-Talk", "Talk/Text:UILabel");
		for (int i = 1; i <= 7; i++)
			Add(cardMain, "Star" + i, typeof(UISprite));
		MainCard mainCard = cardMain.AddComponent<MainCard>();
		mainCard.Talk = Add(cardMain, "Talk");
		mainCard.TalkText = Add(cardMain, "Talk/Text");

		// A single spec list gives the normal and the tutorial progress bars the same children.
		string[] progress = { "Training", "-GetGem", "GetGem/Count:UILabel", "-TrainingTime", "TrainingTime/Label:UILabel",
			"TrainingTime/e_card_training", "-TrainingTime/tutorial", "-Master:UILabel" };
		// Progress and progressOrig are the same normal bar; progressTutorial is a separate one.
		master.Progress = master.progressOrig = Tree(Add(unitMain, "Progress", typeof(UISlider)), progress);
		master.progressTutorial = Tree(Add(unitMain, "ProgressTutorial", typeof(UISlider)), progress);
		GameObject buttons = Add(unitMain, "Buttons");
		unitUI.Enchant = Off(Add(buttons, "Enchant", typeof(UIButton)));
		unitUI.OverEnchant = Off(Add(buttons, "OverEnchant", typeof(UIButton)));
		unitUI.OverCharge = Off(Add(buttons, "OverCharge", typeof(UIButton)));
		unitUI.Evolution = Off(Add(buttons, "Evolution", typeof(UIButton)));
		unitUI.Awaken = Off(Add(buttons, "Awaken", typeof(UIButton)));
		unitUI.Reborn = Off(Add(buttons, "Reborn", typeof(UIButton)));
		unitUI.Master = Off(Add(buttons, "Master", typeof(UIButton)));
		unitUI.TutorialPan = Off(Add(unit, "TutorialPan"));
		unitUI.TutorialPan2 = Off(Add(unit, "TutorialPan2"));
		master.RewardGem = Off(Add(unit, "RewardGem"));
		master.MaxTraining = Off(Add(unit, "MaxTraining"));
		master.Gemlesspopup = Off(Add(unit, "Gemlesspopup"));
		master.TrainingPopup = Off(Tree(Add(unit, "TrainingPopup"), "Window/Now:UIButton", "Window/Now/Gem:UILabel"));

		GameObject training = unitUI.Training = master.Training = Off(Add(unit, "Training"));
		TrainingTask task = training.AddComponent<TrainingTask>();
		task.ScrollBar = Add(training, "ScrollBar", typeof(UIScrollBar));
		task.Tablecard = Add(training, "Scroll/Tablecard", typeof(UITable));
		task.TableTraining = Add(training, "TableTraining");
		GradeLabels(training);
		// Nine training slots, TrItem_01 to TrItem_09.
		for (int i = 1; i <= 9; i++)
			Tree(Add(task.TableTraining, "TrItem_0" + i), "Texture:UITexture", "Name/Label:UILabel", "-Star1", "-Star2", "-Star3", "-Star4",
				"-Star5", "-Star6", "-Star7", "Progress Bar:UISlider", "-Progress Bar/Time:UILabel", "Progress Bar/Default", "-Button:UIButton",
				"Button/Label:UILabel");
		// The training task shares master's popups rather than having its own.
		task.RewardGem = master.RewardGem;
		task.Gemlesspopup = master.Gemlesspopup;
		task.MaxTraining = master.MaxTraining;
		task.Gemtrainingpopup = master.TrainingPopup;
		// Built under Unit, which gives the Unit/Encyclopedia path that the popup list and
		// FillThemes use.
		unitUI.Encyclopedia = BuildEncyclopedia(Off(Add(unit, "Encyclopedia")), unitMain);
		Off(Add(unit, "ExitPopup"));
	}

	static void BuildBattle(GameObject panel, BattleMgr battle, gamemgr gm, UIManager ui)
	{
		// Registers the BattleItem_ prefab, whose layout is spelled out below.
		Tree(Engine.Prefab("BattleItem_", typeof(BattleInfo), typeof(BattleInfoClick), typeof(AudioSource), typeof(MuteSound)),
			"Title:UILabel", "Gold:UILabel", "Time:UILabel", "Value:UILabel", "Button:UIButton", "Button/Background:UISprite",
			"Button/Start:UILabel", "Button/Progress:UILabel", "Button/Run1:UILabel", "Button/Run2:UILabel", "Progress Bar:UISlider",
			"Progress Bar/Background:UISprite", "Progress Bar/Background/e_glow_02", "Progress Bar/Foreground:UISprite", "Sprite",
			"-Sprite/Auto", "Sprite/Count:UILabel", "Sprite/Gold:UIButton", "Sprite/Gold/Label:UILabel", "Sprite/Gem:UIButton",
			"Sprite/Gem/Label:UILabel");

		// BossRaidMgr.Fight finds this panel through the UIBattle tag.
		panel.tag = "UIBattle";
		BattleUI battleUI = panel.AddComponent<BattleUI>();
		battleUI.Menu = Add(panel, "Menu");
		battleUI.bottom = ui.UI_Bottom;
		GameObject list = battleUI.Battle = battle.BattleView = Add(panel, "Battle");
		battle.Tabledata = Add(list, "Scroll/Tabledata", typeof(UITable));
		GameObject slot = Tree(Add(list, "zButton", typeof(UIButton)), "Background:UISprite", "Value:UILabel", "Label:UILabel");
		BattleSlotAdd slotAdd = slot.AddComponent<BattleSlotAdd>();
		slotAdd.value = Add(slot, "Value");
		slotAdd.Ecthelp = gm.Etchelp;
		slotAdd.Reviewpopup = Off(Add(panel, "Reviewpopup"));
		BattleTutorial tutorial = list.AddComponent<BattleTutorial>();
		tutorial.ScrollView = Add(list, "Scroll", typeof(UIPanel));
		tutorial.touch = Add(list, "TutorialTouch");
		tutorial.Button = Add(list, "TutorialButton");

		battleUI.Boss = Off(Add(panel, "Boss"));
		// Three boss buttons; BossRaidMgr.Fight reads the number after '_' in Boss_1 to Boss_3 as
		// the boss index.
		for (int i = 1; i <= 3; i++)
			Add(battleUI.Boss, "Boss_" + i, typeof(UIButton));
		battleUI.Relic = BuildRelic(Off(Add(panel, "Relic")));
		battleUI.Boss_battle = BuildBossBattle(Off(Add(panel, "Boss_battle")));
		battleUI.BattleInfoView = Off(Tree(Add(panel, "BattleInfoView"), "Name:UILabel", "Counter:UILabel", "Grade:UILabel",
			"GetGold:UILabel", "Time:UILabel"));
		// BattleInfoView shares battle's Tabledata table.
		battleUI.BattleInfoView.AddComponent<BattleInfoView>().Tabledata = battle.Tabledata;
		battleUI.LessCountpopup = Off(Add(panel, "LessCountpopup"));
		battle.StackgoldView = Off(Tree(Add(panel, "StackgoldView"), "Value:UILabel"));
	}

	/// <summary>The help pages (English and Korean) and the screens that each page explains.</summary>
	static void BuildHelp(GameObject help, GameObject scale, gamemgr gm)
	{
		HelpMgr mgr = help.AddComponent<HelpMgr>();
		string[] pages = { "awakening", "basic_gacha", "compression", "enchant", "encyclopedia", "ever_enchant", "limit_break", "quest",
			"reborn", "relic", "unit", "upgrade" };
		// list and list_kor follow the order of pages, so index i is the same page in both
		// languages.
		mgr.list = pages.Select(page => Off(Add(help, "Pages/" + page))).ToArray();
		mgr.list_kor = pages.Select(page => Off(Add(help, "Pages_kor/" + page))).ToArray();
		mgr.SpriteTexture = Off(Add(help, "SpriteTexture"));
		mgr.Etcpopup = gm.Etchelp;
		Transform t = scale.transform;
		// Each field points at the screen its page explains; all of them must already exist under
		// RootScale.
		mgr.awakening = t.FindChild("Awaken").gameObject;
		mgr.basic_gacha = t.FindChild("Gamble/Basic").gameObject;
		mgr.compression = t.FindChild("Gamble/Compress").gameObject;
		mgr.enchant = t.FindChild("Training").gameObject;
		mgr.encyclopedia = t.FindChild("Unit/Encyclopedia").gameObject;
		mgr.ever_enchant = t.FindChild("OverTraining").gameObject;
		mgr.limit_break = t.FindChild("OverCharge").gameObject;
		mgr.quest = t.FindChild("Battle/Battle").gameObject;
		mgr.reborn = t.FindChild("Reborn").gameObject;
		mgr.relic = t.FindChild("Battle/Relic").gameObject;
		mgr.unit = t.FindChild("Unit/UnitMain").gameObject;
		mgr.upgrade = t.FindChild("Evolution").gameObject;
	}

	/// <summary>A popup that opens with its tween and closes with CloseThisPopup.</summary>
	static GameObject Popup(GameObject popup)
	{
		// The popup's Window child is created when missing and handed to SimplePopup.
		popup.AddComponent<SimplePopup>().Window = Add(popup, "Window");
		return popup;
	}

	static GameObject BuildBossBattle(GameObject screen)
	{
		BossBattle boss = screen.AddComponent<BossBattle>();
		boss.BackButton = Add(screen, "BackButton", typeof(UIButton));
		boss.Energy = Tree(Add(screen, "Energy", typeof(UISlider)), "Label:UILabel");
		boss.TimeLabel = Add(screen, "Time", typeof(UILabel));
		boss.BossImage = Add(screen, "BossImage", typeof(UITexture));
		boss.Element = Add(screen, "Element", typeof(UISprite));
		boss.UnitPower = Add(screen, "UnitPower", typeof(UILabel));
		boss.GameStartButton = Add(screen, "StartButton", typeof(UIButton));
		boss.ScriptText = Off(Tree(Add(screen, "ScriptText"), "Label:UILabel"));
		boss.ItemPopup = Popup(Off(Tree(Add(screen, "ItemPopup"), "Itemimage:UISprite", "Itemimage/Label:UILabel")));
		boss.Popup = Popup(Off(Add(screen, "PausePopup")));
		boss.DmgText = Off(Add(screen, "Damage/DmgText", typeof(UILabel)));
		// The DmgText tag lets other scripts find the damage label.
		boss.DmgText.tag = "DmgText";
		boss.RootCard = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Three inactive card roots, RootCard1 to RootCard3, each with its card_N under
			// Card_Root.
			boss.RootCard[i] = Off(Add(screen, "Cards/RootCard" + (i + 1)));
			GameObject card = Tree(Add(boss.RootCard[i], "Card_Root/card_" + (i + 1), typeof(Animator), typeof(BossBattleUnitInfo)),
				"Unitimage:UITexture", "Star1:UISprite", "Star2:UISprite", "Star3:UISprite", "Star4:UISprite", "Star5:UISprite",
				"Star6:UISprite", "Star7:UISprite");
			// The card's Animator lists Attack as the event of its Blend Tree state;
			// BossBattleUnitInfo on the same card has the Attack method that hurts the boss.
			card.GetComponent<Animator>().events["Blend Tree"] = new[] { "Attack" };
		}
		return screen;
	}

	static GameObject BuildRelic(GameObject screen)
	{
		Tree(Engine.Prefab("RelicItem", typeof(relicitem), typeof(UISprite), typeof(UIButton)), "Sprite/Name:UILabel",
			"Sprite/Text:UILabel", "Sprite/Count:UILabel");
		// Registers three enchant effects, success, fail and level, each under a folder of the
		// same name.
		foreach (string effect in new[] { "success", "fail", "level" })
			Engine.Prefab("Effect/e_relic_enchant_" + effect + "/e_relic_enchant_" + effect);

		RelicData relics = screen.AddComponent<RelicData>();
		relics.table = Add(screen, "Scroll/Table", typeof(UITable));
		relics.scrollbar = Add(screen, "ScrollBar", typeof(UIScrollBar));
		relics.RelicpointLabel = Add(screen, "RelicPoint", typeof(UILabel));
		// Grade labels 0 to 6, each labelled with its own number.
		for (int grade = 0; grade <= 6; grade++)
			Add(screen, "Grades/" + grade, typeof(UILabel)).GetComponent<UILabel>().text = grade.ToString();

		GameObject popup = relics.UpgradePopup = Off(Add(screen, "UpgradePopup"));
		Popupwindows windows = popup.AddComponent<Popupwindows>();
		windows.Window = Tree(Add(popup, "Window"), "Relic:UISprite");
		windows.RelicTable = relics.table;
		windows.Name = Add(windows.Window, "Name", typeof(UILabel));
		windows.Level = Add(windows.Window, "Level", typeof(UILabel));
		windows.Score = Add(windows.Window, "Score", typeof(UILabel));
		windows.EnchantValue = Add(windows.Window, "EnchantValue", typeof(UILabel));
		windows.GemValue = Add(windows.Window, "GemValue", typeof(UILabel));
		windows.Raito = Add(windows.Window, "Raito", typeof(UILabel));
		windows.Grade = Tree(Add(windows.Window, "Grade"), "-Grade_Normal", "-Grade_Advanced", "-Grade_Rare", "-Grade_Hero",
			"-Grade_Legend", "-Grade_Myth", "-Grade_Reward");
		return screen;
	}

	static GameObject BuildEncyclopedia(GameObject screen, GameObject unitMain)
	{
		// The EncMainItem prefab starts with Collect, Getgem and Complete inactive; EncItem.Start
		// and LoadingEncyclopedia show one of them.
		GameObject item = Tree(Engine.Prefab("EncMainItem", typeof(EncItem)), "Name:UILabel", "Button:UIButton", "-Button/Collect",
			"-Button/Getgem", "-Button/Complete");
		// Six slots, EncItem_1 to EncItem_6, each with a Cardinfo and a disable overlay, the paths
		// that GenEnc and EncItem use.
		for (int i = 1; i <= 6; i++)
			Tree(Add(item, "EncItem_" + i, typeof(Cardinfo), typeof(UIButton)), "Unitimage:UISprite", "disable:UISprite");
		// The LastItem prefab that GenEnc copies for the 99Last relic row.
		Tree(Engine.Prefab("LastItem", typeof(EncLastItem)), "Button:UIButton", "EncItem/Unitimage:UISprite", "Name:UILabel",
			"Text/Label:UILabel");

		EncMgr enc = screen.AddComponent<EncMgr>();
		enc.Main = Add(screen, "Main");
		enc.table = Add(enc.Main, "Scroll/Table", typeof(UITable));
		enc.scroll = Add(enc.Main, "ScrollBar", typeof(UIScrollBar));
		enc.popuplist = Tree(Add(enc.Main, "Popup", typeof(UIPopupList)), "Label:UILabel");
		enc.TopToggle = Add(screen, "TopToggle");
		enc.Bottom = Add(screen, "Bottom");
		// SucPopup starts inactive; Buyunit opens it.
		enc.SucPopup = Off(Add(screen, "SucPopup"));
		enc.Info = Off(Add(screen, "Info"));
		GameObject card = Tree(Add(enc.Info, "card_Main"), "Unitimage:UITexture,TweenPosition", "Name:UILabel", "Button:UIButton",
			"-Talk", "Talk/Text:UILabel", "Star1:UISprite", "Star2:UISprite", "Star3:UISprite", "Star4:UISprite", "Star5:UISprite",
			"Star6:UISprite", "Star7:UISprite");
		MainCard mainCard = card.AddComponent<MainCard>();
		mainCard.Talk = Add(card, "Talk");
		mainCard.TalkText = Add(card, "Talk/Text");
		return screen;
	}

	/// <summary>The theme popup as the scene serialized it: its items are the encyclopedia titles in the
	/// saved language, with one label per item that the popup hands to EncMgr.GenLabel.</summary>
	static void FillThemes(GameObject root)
	{
		Encyclopedia encyclopedia = root.GetComponent<Encyclopedia>();
		// Start is called here so that the rows are loaded before they are read below.
		encyclopedia.Start();
		GameObject popup = root.transform.FindChild("RootScale/Unit/Encyclopedia/Main/Popup").gameObject;
		foreach (Encyclopedia.Row row in encyclopedia.GetRowList())
		{
			popup.GetComponent<UIPopupList>().items.Add(row.title);
			// Each item's label sits under Items and is named by the row's theme, with the title
			// as its text.
			Add(popup, "Items/" + row.theme, typeof(UILabel)).GetComponent<UILabel>().text = row.title;
		}
		// The popup label shows the first title; an empty table throws here.
		popup.transform.FindChild("Label").GetComponent<UILabel>().text = encyclopedia.GetRowList()[0].title;
	}

	/// <summary>A card upgrade screen: the card before and after, the material, the cost button and the
	/// material list; the script's fields are linked by their names.</summary>
	static void BuildUpgrade(GameObject screen, Type script, GameObject unitMain)
	{
		// Builds the shared upgrade layout on the screen; a leading '-' leaves QuestionPopup and
		// ResultPopup inactive.
		Tree(screen, "Left/Unitimage:UITexture", "Left/Unitimage/EGrade:UILabel", "Left/Unitimage/Level:UILabel",
			"Left/Unitimage/Count:UILabel", "Right/Unitimage:UITexture", "Right/Unitimage/EGrade:UILabel",
			"Right/Unitimage/Level:UILabel", "Right/Unitimage/question", "card/Unitimage", "card_next/Label:UILabel",
			"card_Stuff/Unitimage:UITexture", "card_Stuff/Unitimage/Count:UILabel", "card_Stuff/Unitimage_:UISprite",
			"Button_Enchant:UIButton", "Button_Enchant/Value:UILabel", "Button_Random:UIButton", "Button_Random/Value:UILabel",
			"info/StarGrade:UILabel", "info/Success:UILabel", "info/bonus:UILabel", "Popup:UIPopupList", "Popup/Label:UILabel",
			"Scroll/Tablecard:UITable", "ScrollBar:UIScrollBar", "Value:UILabel", "Count:UILabel", "MtlCount:UILabel",
			"GradeLabel:UILabel", "Unitimage/Count:UILabel", "-QuestionPopup", "-ResultPopup");
		// Seven stars for each card view: Star1 to Star7.
		for (int i = 1; i <= 7; i++)
			Tree(screen, "card/Star" + i + ":UISprite", "Left/Star" + i, "card_next/Unitimage/Star" + i + ":UISprite",
				"card_Stuff/Unitimage/Star" + i + ":UISprite");
		GradeLabels(screen);
		Component c = screen.AddComponent(script);
		var links = new System.Collections.Generic.Dictionary<string, string> {
			{ "ScrollBar", "ScrollBar" }, { "Tablecard", "Scroll/Tablecard" }, { "Left", "Left" }, { "Right", "Right" },
			{ "popuplist", "Popup" }, { "Btn", "Button_Enchant" }, { "Btn_Random", "Button_Random" }, { "GradeLabel", "GradeLabel" },
			{ "mtlCount", "MtlCount" }, { "Value", "Value" }, { "Count", "Count" }, { "QuestionPopup", "QuestionPopup" },
			{ "ResultPopup", "ResultPopup" } };
		// GetField returns null for a field the script lacks, and ?. then skips it, so one table
		// serves every upgrade script; each target path must exist.
		foreach (var link in links)
			script.GetField(link.Key)?.SetValue(c, screen.transform.FindChild(link.Value).gameObject);
		// Unlike the links above, unitmain is required: a script without it makes GetField return
		// null and this line throw.
		script.GetField("unitmain").SetValue(c, unitMain);
	}

	// ---- building helpers ----

	/// <summary>The grade popup's entries, "1Star".."7Star", whose labels the grade handlers read.</summary>
	static void GradeLabels(GameObject screen)
	{
		// Seven labels, "1Star" to "7Star", each with its own name as text.
		for (int i = 1; i <= 7; i++)
			Add(screen, "GradePopup/Grades/" + i + "Star", typeof(UILabel)).GetComponent<UILabel>().text = i + "Star";
	}

	static GameObject Root(string name)
	{
		// Roots start inactive so that their scripts wake only when LoadTitle or LoadMain
		// activates them.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>The object at path under parent, made with the given components where missing.</summary>
	static GameObject Add(GameObject parent, string path, params Type[] components)
	{
		// Walks the path one name at a time, reusing a child of that name or making it: Add(x,
		// "Back/Gem") after Add(x, "Back/Gold") reuses Back.
		Transform t = parent.transform;
		foreach (string part in path.Split('/'))
		{
			Transform child = t.FindChild(part);
			if (child == null)
			{
				child = new GameObject(part).transform;
				child.parent = t;
			}
			t = child;
		}
		// A component is added only if the object lacks one, so repeating a call never duplicates
		// it.
		foreach (Type type in components)
			if (t.GetComponent(type) == null)
				t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	/// <summary>Adds each "path:Component,Component" under parent; a leading '-' leaves it inactive.</summary>
	static GameObject Tree(GameObject parent, params string[] specs)
	{
		foreach (string spec in specs)
		{
			string[] parts = spec.Split(':');
			// The part after ':' may name several components, split on ','; a spec with no ':'
			// makes a plain object.
			Type[] types = parts.Length > 1 ? parts[1].Split(',').Select(FindType).ToArray() : new Type[0];
			GameObject go = Add(parent, parts[0].TrimStart('-'), types);
			// The '-' marks only the last object of the path as inactive, not its parents.
			if (parts[0].StartsWith("-"))
				go.SetActive(false);
		}
		// Returns parent and not the children, so callers can chain the result into Off or a
		// field.
		return parent;
	}

	static Type FindType(string name)
	{
		// Looks in the game's assembly, then in UILabel's assembly, then there again under
		// UnityEngine.; an unknown name throws ArgumentException.
		return typeof(GameStart).Assembly.GetType(name) ?? typeof(UILabel).Assembly.GetType(name)
			?? typeof(UILabel).Assembly.GetType("UnityEngine." + name) ?? throw new ArgumentException(name);
	}

	static GameObject Off(GameObject go)
	{
		// Returns the same object, so it can wrap an Add inline.
		go.SetActive(false);
		return go;
	}

	static TextAsset Table(string file)
	{
		// A missing resource makes GetManifestResourceStream return null, and the StreamReader
		// then throws.
		using (Stream s = typeof(GameStart).Assembly.GetManifestResourceStream("Data." + file))
		using (StreamReader reader = new StreamReader(s))
			return new TextAsset(reader.ReadToEnd()) { name = file };
	}
}
