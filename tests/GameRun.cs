using System;
using System.IO;
using UnityEngine;

/// <summary>One run of the game as the host makes it: the game server stand-in on loopback, a save
/// folder, scene 0 loaded, then frames and handler calls.</summary>
public class GameRun
{
	public static readonly GameServer Server = new GameServer();
	public readonly string SaveDir;
	/// <summary>What the game logged (Debug.Log) during this run.</summary>
	public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

	public GameRun(string saveDir = null)
	{
		SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
		Debug.Output = Log.Add;
		Server.ClockOffset = 0;
		WWW.ServerBase = Server.Url;
		Application.persistentDataPath = SaveDir;
		GameStart.LoadTitle();
	}

	/// <summary>Title, tap, intro (first run) and scene 1, until the main screen runs.</summary>
	public GameRun ToMain()
	{
		Frames(250);
		Call("StartGame", "StartGamePage", "OnClick");
		Frames(50);
		return this;
	}

	/// <summary>A returning player past the tutorial, with these cards, gold and gems in the save.</summary>
	public static GameRun Returning(RowCard_Copy[] cards, long gold = 0, int gem = 0, long totalGold = 0, int awaken = 0, int reborn = 0,
		RowRelic_Copy[] relics = null, GameRun existing = null, int tickets = 20)
	{
		var run = existing ?? new GameRun();
		if (relics != null)
			ES2.Save(Newtonsoft.Json.JsonConvert.SerializeObject(relics), "myrelic.txt?tag=myrelic");
		ES2.Save("{\"Total_Cumulative_Gold\":" + totalGold + "}", "myGoldInfo.txt?tag=myGoldInfo");
		ES2.Save(Newtonsoft.Json.JsonConvert.SerializeObject(cards), "myCard.txt?tag=myCard");
		ES2.Save(8, "file.es");
		ES2.Save("{\"Gold\":" + gold + ",\"Gem\":" + gem + ",\"Ticket\":" + tickets + ",\"MaxTicket\":1000000,\"pickgrade\":1,\"Awaken\":" + awaken + ",\"Reborn\":" + reborn + "}", "myUserInfo.txt?tag=myUserInfo");
		run.Frames(250);
		run.Call("StartGame", "StartGamePage", "OnClick");
		run.Frames(10);
		return run;
	}

	/// <summary>A card of the game's card table, as the save keeps it.</summary>
	public static RowCard_Copy Card(int id, int count = 1, int con = 0, bool mastered = false)
	{
		string csv = new StreamReader(typeof(GameStart).Assembly.GetManifestResourceStream("Data.cards.csv")).ReadToEnd();
		string[] r = System.Array.Find(CsvParser2.Parse(csv), row => row[0] == id.ToString());
		return new RowCard_Copy { id = id, name = r[1], gr = int.Parse(r[2]), ui = int.Parse(r[3]), theme = r[4], gen = r[5], pg = r[6],
			att = r[7], file = r[8], EN = r[10], atk = r[13], con = con, lv = mastered ? 30 : 1, Mlv = 30, Mt = mastered, re = mastered, count = count };
	}

	/// <summary>A relic of the game's relic table, as the save keeps it.</summary>
	public static RowRelic_Copy Relic(int index, int count = 1, int enchant = 1)
	{
		string csv = new StreamReader(typeof(GameStart).Assembly.GetManifestResourceStream("Data.relics.csv")).ReadToEnd();
		string[] r = System.Array.Find(CsvParser2.Parse(csv), row => row[0] == index.ToString());
		return new RowRelic_Copy { relic_index = index, relic_grade = int.Parse(r[2]), relic_score = int.Parse(r[3]), effect = r[4],
			target = r[5], value = float.Parse(r[6]), type = r[7], file = r[8], count = count, enchant = enchant };
	}

	/// <summary>Calls a handler of Cardinfo on the listed card (under list) that shows this card id.</summary>
	public void Pick(string list, int id, string method)
	{
		foreach (Transform item in Obj(list).transform)
			if (item.GetComponent<Cardinfo>() is Cardinfo info && info.rc != null && (int)info.rc.id == id)
			{
				typeof(Cardinfo).GetMethod(method).Invoke(info, null);
				return;
			}
		throw new ArgumentException("card " + id + " is not listed");
	}

	/// <summary>Selects the card on the unit screen, as a tap on it in the list does.</summary>
	public void SelectCard(int id)
	{
		Call("GameRoot/RootScale/Unit/UnitMain", "UnitSelect", "CardGenLabel", "GameRoot/RootScale/Unit/UnitMain/GradePopup/Grades/" + id / 1000 + "Star");
		Frames(20);
		Pick("GameRoot/RootScale/Unit/UnitMain/Scroll/Tablecard", id, "SelectCard");
	}

	public RowCard MyCard(int id) { return Mgr.GetMyCard().Find(c => (int)c.id == id); }

	/// <summary>Closes this run and starts the game again on the same save.</summary>
	public GameRun Restart() { return new GameRun(SaveDir); }

	public void Frames(int n) { Engine.RunFrames(n); }

	public GameObject Obj(string path) { return Engine.FindAny(path) ?? throw new ArgumentException("no object " + path); }

	public T Get<T>(string path) where T : class { return Obj(path).GetComponent<T>(); }

	public string Label(string path) { return Get<UILabel>(path).text; }

	public gamemgr Mgr { get { return Get<gamemgr>("GameRoot"); } }

	/// <summary>Calls a handler as a wired button does; a disabled button does nothing.</summary>
	public void Call(string path, string component, string method, string argPath = null)
	{
		GameObject arg = argPath == null ? null : Obj(argPath);
		UIButton button = (arg ?? Obj(path)).GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		object target = Obj(path).GetComponent(typeof(GameStart).Assembly.GetType(component));
		var m = target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
		Engine.FlushDestroy();
	}

	public int TutorialStep { get { return ES2.Load<int>("file.es"); } }
}
