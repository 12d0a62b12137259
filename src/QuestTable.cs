using System;
using System.Collections.Generic;

[Serializable]
public class ItemQuestType
{
	public string name;
}

public class QuestTable : TableBase
{
	public static void Load()
	{
	}

	public static List<ItemQuestType> AvailItem(string mobName)
	{
		return new List<ItemQuestType>();
	}

	public static int ItemPrice(string itemName, bool pFlag = true)
	{
		return 0;
	}
}
