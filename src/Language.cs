using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, read from the "language" table in Resources: a KEY column, then one column per language.
/// </summary>
public class Language
{
	public static string curLang = "en";
	static Dictionary<string, string> texts;

	/// <summary>
	/// Applies the language saved in the profile; an empty value keeps the current one.
	/// </summary>
	public static void doLoad(string data)
	{
		if (!string.IsNullOrEmpty(data))
			curLang = data.Trim();
		texts = null;
	}

	/// <summary>
	/// The text for a key with {0} and {1} replaced by the two values and {server} by the game server's address
	/// (Profile.Server); an unknown key gives the key itself.
	/// </summary>
	public static string GetValue(string key, string param1 = "", string param2 = "")
	{
		if (texts == null)
			Read();
		string text;
		if (key == null || !texts.TryGetValue(key, out text))
			text = key;
		return text == null ? null : text.Replace("{0}", param1).Replace("{1}", param2).Replace("{server}", Profile.Server);
	}

	static void Read()
	{
		texts = new Dictionary<string, string>();
		List<string[]> rows = Tables.Read("language");
		if (rows.Count == 0)
			return;
		int column = System.Array.IndexOf(rows[0], curLang);
		for (int i = 1; i < rows.Count && column > 0; i++)
			texts[rows[i][0]] = TableBase.GetCell(rows[i], column);
	}
}
