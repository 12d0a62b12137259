using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables: tab-separated text files in Resources, one row a line, the first row naming the columns.
/// Load fills the items table (name, category, plantable).
/// </summary>
public class Tables : TableBase
{
	/// <summary>
	/// Every row of the named table, header included; an empty list when the file is missing.
	/// </summary>
	public static List<string[]> Read(string name)
	{
		List<string[]> rows = new List<string[]>();
		TextAsset asset = Resources.Load<TextAsset>(name);
		if (asset == null)
			return rows;
		foreach (string line in asset.text.Split('\n'))
		{
			if (line.Trim().Length > 0)
				rows.Add(line.TrimEnd('\r').Split('\t'));
		}
		return rows;
	}

	public static void Load()
	{
		Items.types.Clear();
		List<string[]> rows = Read("items");
		for (int i = 1; i < rows.Count; i++)
		{
			ItemType type = new ItemType();
			type.category = (ItemCategory)System.Enum.Parse(typeof(ItemCategory), GetCell(rows[i], 1, "NONE"), true);
			type.plantable = GetInt(rows[i], 2) == 1;
			Items.types[rows[i][0]] = type;
		}
	}
}
