/*
 * Stand-in for the localization package: the game's strings by sheet and key. A language's
 * strings are the plain text file Languages/<CODE>.txt in the Resources folder
 * (UnityEngine.Player.resourcesPath), one string a line: sheet, key and text split by tabs.
 * English (EN.txt) is used until a language is switched, and for a language with no file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public static class Language
{
	// The languages the title screen offers.
	static readonly string[] codes = { "EN", "ES", "CA", "FR", "RU", "DE", "PL", "PT", "IT", "ZH", "CS", "JA" };

	// "sheet\tkey" -> text
	static Dictionary<string, string> strings;

	/// <summary>The system's language as a code such as "FR"; "EN" when it is none of the offered ones.</summary>
	public static string CurrentLanguage()
	{
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
		return System.Array.IndexOf(codes, code) >= 0 ? code : "EN";
	}

	/// <summary>
	/// For an offered code (exact, upper case) loads its strings, or English when it has no file,
	/// and returns true. Any other code changes nothing and returns false.
	/// </summary>
	public static bool SwitchLanguage(string code)
	{
		if (System.Array.IndexOf(codes, code) < 0) {
			return false;
		}
		if (!Load(code)) {
			Load("EN");
		}
		return true;
	}

	/// <summary>The text of key in sheet, or the key itself when there is none.</summary>
	public static string Get(string key, string sheet)
	{
		if (strings == null) {
			Load("EN");
		}
		string text;
		if (strings.TryGetValue(sheet + "\t" + key, out text)) {
			return text;
		}
		return key;
	}

	// Reads Languages/<code>.txt; false (and no strings) when the file is not there.
	static bool Load(string code)
	{
		strings = new Dictionary<string, string>();
		string path = Path.Combine(UnityEngine.Player.resourcesPath, "Languages", code + ".txt");
		if (!File.Exists(path)) {
			return false;
		}
		foreach (string line in File.ReadAllLines(path)) {
			string[] parts = line.Split(new char[] { '\t' }, 3);
			if (parts.Length == 3) {
				strings[parts[0] + "\t" + parts[1]] = parts[2];
			}
		}
		return true;
	}
}
