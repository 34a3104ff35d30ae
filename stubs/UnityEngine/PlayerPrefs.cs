/*
 * Stand-in for PlayerPrefs: kept in <Application.persistentDataPath>/PlayerPrefs.txt, one
 * "key<TAB>type<TAB>value" line each (type i, f or s; backslash, tab and line breaks escaped).
 * Read on first use (again when the folder changes), written at every change and on Save.
 * A value of another type than the one asked for reads as the default, as in Unity.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	/// <summary>
	/// Every get and set goes through Values, which reloads the tab-separated file whenever the
	/// persistent data folder changes, and every set rewrites the whole file through Save.
	/// </summary>
	public static class PlayerPrefs {

		static Dictionary<string, KeyValuePair<char, string>> values;
		static string loadedFrom;

		static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, KeyValuePair<char, string>> Values {
			get {
				string path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, KeyValuePair<char, string>>();
				loadedFrom = path;
				if (File.Exists(path)) {
					foreach (string line in File.ReadAllLines(path)) {
						string[] p = line.Split('\t');
						if (p.Length == 3 && p[1].Length == 1) values[Unescape(p[0])] = new KeyValuePair<char, string>(p[1][0], Unescape(p[2]));
					}
				}
				return values;
			}
		}

		static string Get(string key, char type) {
			KeyValuePair<char, string> v;
			return Values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		static void Set(string key, char type, string value) {
			Values[key] = new KeyValuePair<char, string>(type, value);
			// Unlike Unity, which keeps changes in memory until Save or quit, this stub writes the
			// file at every set.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "") {
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value) {
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value) {
			Set(key, 's', value ?? "");
		}

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}

		public static void Save() {
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in Values) {
				text.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, text.ToString());
		}

		// the next use reads the file again
		internal static void Forget() {
			values = null;
			loadedFrom = null;
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					if (c == 't') c = '\t'; else if (c == 'n') c = '\n'; else if (c == 'r') c = '\r';
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}
}
