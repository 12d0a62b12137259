using System;
using System.Collections.Generic;

[Serializable]
public class ItemQuestType
{
	public string name;
}

/// <summary>
/// What visitors ask for: the "quests" table has an item, its value in coins and the visitors (comma-separated
/// names) who may ask for it.
/// </summary>
public class QuestTable : TableBase
{
	static Dictionary<string, int> prices = new Dictionary<string, int>();
	static Dictionary<string, List<ItemQuestType>> askers = new Dictionary<string, List<ItemQuestType>>();

	public static void Load()
	{
		prices.Clear();
		askers.Clear();
		List<string[]> rows = Tables.Read("quests");
		for (int i = 1; i < rows.Count; i++)
		{
			string item = rows[i][0];
			prices[item] = GetInt(rows[i], 1);
			foreach (string mob in GetCell(rows[i], 2).Split(','))
			{
				string name = mob.Trim();
				if (!askers.ContainsKey(name))
					askers[name] = new List<ItemQuestType>();
				ItemQuestType quest = new ItemQuestType();
				quest.name = item;
				askers[name].Add(quest);
			}
		}
	}

	public static List<ItemQuestType> AvailItem(string mobName)
	{
		List<ItemQuestType> list;
		return askers.TryGetValue(mobName, out list) ? new List<ItemQuestType>(list) : new List<ItemQuestType>();
	}

	/// <summary>
	/// The item's value in coins, 0 for an item the table does not hold.
	/// </summary>
	public static int ItemPrice(string itemName, bool pFlag = true)
	{
		int price;
		return prices.TryGetValue(itemName, out price) ? price : 0;
	}
}
