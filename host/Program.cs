/*
 * The host: it does the Unity player's part and no more. It points the data folders at this
 * machine, registers the scenes as skeletons (Scenes.cs), builds the title scene (or the one
 * --scene names), then runs frames of 1/30 s and reads one command a line from stdin:
 *   wait SECONDS | tap PATH | rtap PATH | gui LABEL | key NAME SECONDS | show PATH | prefs KEY...
 *   | quit
 * A path element NAME[N] names the n-th (from 1) of the active siblings of that name.
 * An exception is printed with its stack and the run goes on; the exit status is then non-zero.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float FRAME = 1f / 30f;
	public static int thrown, errors;

	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".survival-game");
		string scene = "title";
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--scene") scene = args[i + 1];
		Start(data, scene);

		string line;
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Do(line);
		Run(() => Application.Quit());
		thrown += Player.ExceptionCount;
		Console.WriteLine(thrown == 0 ? "ok" : thrown + " exception(s)");
		return thrown == 0 ? 0 : 1;
	}

	// Points the data folders at this machine, registers the scenes and builds the first one.
	public static void Start(string data, string scene = "title")
	{
		Directory.CreateDirectory(data);
		string root = CheckoutRoot();
		Application.persistentDataPath = Path.GetFullPath(data);
		Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
		Player.resourcesPath = Path.Combine(root, "Resources");
		thrown = errors = 0;
		Scenes.Register();
		Run(() => Player.LoadScene(scene));
		Run(() => Player.Frame(FRAME));
	}

	// Runs one command line.
	public static void Do(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length > 0 && !w[0].StartsWith("#")) Run(() => Command(w));
	}

	static void Command(string[] w)
	{
		int need = w[0] == "key" ? 3 : w[0] == "prefs" ? 1 : 2;
		if (w.Length < need) throw new HostError("too few arguments for " + w[0]);
		switch (w[0])
		{
			case "wait":
				int frames = (int)Math.Round(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) / FRAME);
				for (int i = 0; i < frames && !Player.QuitRequested; i++) Player.Frame(FRAME);
				break;
			case "tap":	// a path may hold spaces ("/Scenario/Tile 12"): the rest of the line
			case "rtap":	// with the right button
				GameObject go = Find(string.Join(" ", w.Skip(1)));
				Button button = go.GetComponent<Button>();
				if (button != null && Pressable(button)) button.onClick.Invoke();	// a UI button: pressed
				else if (button != null || UnderCanvas(go.transform)) throw new HostError(go.name + " cannot be pressed");
				else Player.Tap(go, w[0] == "rtap" ? 1 : 0);	// the world
				Player.Frame(FRAME);
				Player.Frame(FRAME);
				break;
			case "gui":	// an on-screen (IMGUI) button, by its label
				Player.Press(string.Join(" ", w.Skip(1)));
				Player.Frame(FRAME);
				break;
			case "key":	// holds a key (KeyCode name) down for SECONDS
				KeyCode held;
				if (!Enum.TryParse(w[1], out held)) throw new HostError("unknown key " + w[1]);
				Player.Hold(held, true);
				try { Command(new string[] { "wait", w[2] }); }
				finally { Player.Hold(held, false); }
				break;
			case "show":
				foreach (Component c in Find(string.Join(" ", w.Skip(1))).GetComponentsInChildren<Component>(false))
					if (c is Text) Console.WriteLine(PathOf(c.transform) + ": " + ((Text)c).text);
					else if (c is Button) Console.WriteLine(PathOf(c.transform) + ": [button" + (Pressable((Button)c) ? "]" : ", cannot be pressed]"));
				break;
			case "prefs":
				foreach (string key in w.Skip(1))
					Console.WriteLine(key + "=" + Pref(key));
				break;
			default:
				throw new HostError("unknown command: " + w[0]);
		}
	}

	// NAME[N] in a path: the n-th (from 1) of the active children of that name, as a player picks
	// one of a list's slots
	static GameObject Find(string path)
	{
		Match m = Regex.Match(path, @"^(.*)/([^/]+)\[(\d+)\]((/[^/\[]+)*)$");
		GameObject go = m.Success ? null : GameObject.Find(path);
		if (m.Success)
		{
			Transform t = Find(m.Groups[1].Value).transform.Cast<Transform>()
				.Where(c => c.name == m.Groups[2].Value && c.gameObject.activeSelf).ElementAtOrDefault(int.Parse(m.Groups[3].Value) - 1);
			if (t != null && m.Groups[4].Length > 0) t = t.Find(m.Groups[4].Value.Substring(1));
			if (t != null && t.gameObject.activeInHierarchy) go = t.gameObject;
		}
		if (go == null) throw new HostError("no active object at " + path);
		return go;
	}

	// An active Button (Find and show see only active objects) can be pressed when it is enabled and
	// interactable, under no CanvasGroup that is not interactable, and the nearest Gui on it or its
	// parents, if any, is shown.
	static bool Pressable(Button b)
	{
		if (!b.enabled || !b.interactable) return false;
		Gui gui = null;
		for (Transform t = b.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.interactable) return false;
			if (gui == null) gui = t.GetComponent<Gui>();
		}
		return gui == null || gui.is_visible;
	}

	static bool UnderCanvas(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<Canvas>() != null) return true;
		return false;
	}

	static string Pref(string key)
	{
		string s = PlayerPrefs.GetString(key, null);
		if (s != null) return s;
		int i = PlayerPrefs.GetInt(key, int.MinValue);
		if (i != int.MinValue) return i.ToString();
		float f = PlayerPrefs.GetFloat(key, float.NaN);
		return float.IsNaN(f) ? "(none)" : f.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
	}

	// A mistyped command is only an error; an exception from the game is printed with its stack
	// and counted.
	static void Run(Action a)
	{
		try { a(); }
		catch (HostError e) { errors++; Console.WriteLine("error: " + e.Message); }
		catch (Exception e)
		{
			thrown++;
			Console.Error.WriteLine(e);
		}
	}

	class HostError : Exception
	{
		public HostError(string message) : base(message) { }
	}

	// The folder of this checkout: the nearest parent of the program that holds StreamingAssets.
	static string CheckoutRoot()
	{
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}
}
