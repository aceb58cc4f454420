// The console host: plays Unity's part for the game. It starts the game server stand-in on
// 127.0.0.1, loads scene 0, then reads one command a line from standard input:
//   frames N                          run N frames (50 frames are one second of game time)
//   call PATH Component.Method [ARG]  call a handler as a wired button would (ARG: object path, true or
//                                     false, int or string; a GameObject parameter with no ARG gets null)
//   key Escape                        press a key for the next frame
//   show PATH                         print that object's subtree
// In a PATH, name[N] is the N-th of the children so named (show prints [N] beside repeated names).
// Settings: GAME_SAVE_DIR (save folder), GAME_CLOCK_OFFSET (seconds added to the server's clock).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	static int Main()
	{
		using var server = new GameServer();
		server.ClockOffset = Convert.ToInt64(Environment.GetEnvironmentVariable("GAME_CLOCK_OFFSET") ?? "0");
		WWW.ServerBase = server.Url;
		GameStart.LoadTitle();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			int hash = line.IndexOf('#');
			if (hash >= 0) line = line.Substring(0, hash);
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try { Run(words); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		return 0;
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "frames": Engine.RunFrames(int.Parse(words[1])); break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.RunFrame(); break;
			case "show": Show(Find(words[1]), ""); break;
			case "call": Call(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
			default: Console.WriteLine("unknown command " + words[0]); break;
		}
	}

	// NGUI sends these to a control's scripts whether or not they are public.
	static readonly string[] NguiEvents = { "OnClick", "OnPress" };
	// Reached in the game only through a paid purchase (Gamepurchase, behind its order-id check).
	static readonly string[] PurchaseOnly = { "EncMgr.Buyunit" };

	static GameObject Find(string path)
	{
		return TryFind(path) ?? throw new ArgumentException("no object " + path);
	}

	static GameObject TryFind(string path)
	{
		GameObject go = null;
		foreach (string part in path.Trim('/').Split('/'))
		{
			int open = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
			string name = open > 0 ? part.Substring(0, open) : part;
			int n = open > 0 ? int.Parse(part.Substring(open + 1, part.Length - open - 2)) : 1;
			go = go == null ? Engine.FindAny(name) : go.transform.Cast<Transform>().Select(t => t.gameObject)
				.Where(g => g != null && g.name == name).Skip(n - 1).FirstOrDefault();
			if (go == null) return null;
		}
		return go;
	}

	static void Call(GameObject target, string componentMethod, string arg)
	{
		string[] parts = componentMethod.Split('.');
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[0])).FirstOrDefault(t => t != null)
			?? throw new ArgumentException("no component type " + parts[0]);
		Component component = target.GetComponent(type) ?? throw new ArgumentException(target.name + " has no " + parts[0]);
		if (PurchaseOnly.Contains(componentMethod)) { Console.WriteLine("(" + componentMethod + " needs a paid purchase: nothing happens)"); return; }
		GameObject argObject = arg == null ? null : TryFind(arg);
		UIButton button = (argObject ?? (arg == null ? target : null))?.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) { Console.WriteLine("(the button is disabled: nothing happens)"); return; }
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == parts[1] && (m.IsPublic || NguiEvents.Contains(m.Name)) && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault()
			?? throw new ArgumentException("no method " + componentMethod);
		object[] args = method.GetParameters().Length == 0 ? null : arg == null ? new object[] { null } : new object[] { argObject != null ? argObject : bool.TryParse(arg, out bool b) ? b : int.TryParse(arg, out int n) ? n : (object)arg };
		object result = method.Invoke(component, args);
		if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
		Engine.FlushDestroy();
	}

	static void Show(GameObject go, string indent, string number = "")
	{
		string text = go.name + number + (go.activeSelf ? "" : " (inactive)");
		var label = go.GetComponent<UILabel>();
		if (label != null) text += " label=\"" + label.text + "\"" + (label.enabled ? "" : " (hidden)");
		var sprite = go.GetComponent<UISprite>();
		if (sprite != null) text += " sprite=" + sprite.spriteName + (sprite.enabled ? "" : " (hidden)");
		var button = go.GetComponent<UIButton>();
		if (button != null) text += button.isEnabled ? " [enabled]" : " [disabled]";
		var toggle = go.GetComponent<UIToggle>();
		if (toggle != null) text += " toggle=" + toggle.value;
		var slider = go.GetComponent<UISlider>();
		if (slider != null) text += " value=" + slider.value.ToString("0.00");
		Console.WriteLine(indent + text);
		var children = go.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g != null).ToList();
		foreach (var child in children)
		{
			var named = children.FindAll(g => g.name == child.name);
			Show(child, indent + "  ", named.Count > 1 ? "[" + (named.IndexOf(child) + 1) + "]" : "");
		}
	}
}
