/*
 * Stand-in for Application (data folders, URL, quit, scene load) and the SceneManagement namespace.
 * persistentDataPath and streamingAssetsPath are settings: the host and each test point them at
 * folders (persistentDataPath is created when set). LoadLevelAsync loads a scene registered with
 * Player.RegisterScene over a few frames (progress 0.3, 0.6, 0.9, then the load; isDone, 1).
 */
using System;
using System.IO;

namespace UnityEngine {

	public static class Application {

		static string dataPath;

		public static string persistentDataPath {
			get {
				if (dataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "data");
				return dataPath;
			}
			set {
				dataPath = value;
				if (value != null) Directory.CreateDirectory(value);
			}
		}

		public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");

		// false while a scene is built: what its builder makes, the editor made
		public static bool isPlaying {
			get { return !Player.Building; }
		}

		// stored in Player.LastURL and printed; nothing is opened
		public static void OpenURL(string url) {
			Player.LastURL = url;
			Console.WriteLine("OpenURL: " + url);
		}

		// sets Player.QuitRequested and runs OnApplicationPause(true), then OnApplicationQuit
		public static void Quit() {
			Player.Quit();
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			return Player.LoadAsync(levelName);
		}
	}
}

namespace UnityEngine.SceneManagement {

	// src only imports the namespace; a namespace lives in the library only through a type in it
	public static class SceneManager {
	}
}
