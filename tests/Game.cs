/*
 * Test helper: starts the game through the host (host/Program.cs) on a fresh temporary data
 * folder and plays it with the host's own commands. The engine stand-in is static, so the tests
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	public readonly string data;

	// title: true stops at the title screen (or the scene named); false presses Start and waits
	// 3 s in the game. before runs on the fresh data folder, before the first scene is built.
	public Game(bool title = false, string data = null, Action before = null, string scene = "title")
	{
		this.data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Player.Reset();
		UnityEngine.Random.InitState(1);
		typeof(Params).TypeInitializer.Invoke(null, null);	// a new process: the perks' statics back at their start
		Application.persistentDataPath = this.data;
		if (before != null) before();
		Program.Start(this.data, scene);
		Do("wait 3");
		if (!title) Do("tap CanvasTitle/MainMenu/start", "wait 3");
	}

	// Host commands, one a string; a game exception or a mistyped command fails the test.
	public void Do(params string[] lines)
	{
		foreach (string line in lines) Program.Do(line);
		Assert.Equal(0, Program.thrown + Player.ExceptionCount);
		Assert.Equal(0, Program.errors);
	}

	// A game past the intro and the first tutorial, so no dialogue runs on its own; more sets
	// further prefs on the fresh data folder.
	public static Game Played(Action more = null)
	{
		return new Game(before: () =>
		{
			foreach (string key in new string[] { "intro_end", "pantry_tuto", "map_tuto", "direction_tuto", "chest_tuto", "stairs_tuto", "quest_tuto" })
				PlayerPrefs.SetInt(key, 1);
			if (more != null) more();
		});
	}

	// Clicks through the dialogue and gives the lines it showed.
	public List<string> Talk()
	{
		List<string> lines = new List<string>();
		MainGUI gui = MainActivity.getInstance().Main_GUI;
		for (int i = 0; i < 60 && (gui.b_typing_text || gui.queue_cnt > 0); i++)
		{
			Do("tap /Canvas/MainGUI/Character_dialog", "wait 1");
			lines.Add(gui.Dialog_text.text);
		}
		return lines;
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go;
	}

	public static T Get<T>(string path) where T : Component
	{
		return Find(path).GetComponent<T>();
	}

	public void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
