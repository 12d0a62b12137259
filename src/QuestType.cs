/*
 * Holds an order as QuestItem entries: the constructor fills them from the "items" field through
 * TableBase.GetPrice, and serialize joins them back. A null argument gives an empty order, as
 * TownShop passes before adding its entry.
 */
using System.Collections.Generic;

public class QuestItem
{
	public string itemName;
	public int count;
}

/// <summary>
/// An order for items, read from and written to JSON as {"items":"name:count,..."}.
/// </summary>
public class QuestType
{
	public List<QuestItem> requiredItems = new List<QuestItem>();

	public QuestType(JSONObject data)
	{
		if (data != null && data.HasField("items"))
		{
			foreach (ItemPrice price in TableBase.GetPrice(data.GetField("items").str))
			{
				requiredItems.Add(new QuestItem { itemName = price.typeName, count = price.count });
			}
		}
	}

	public JSONObject serialize(bool pFull)
	{
		List<string> parts = new List<string>();
		foreach (QuestItem item in requiredItems)
		{
			// Entries apple with count 3 and egg with count 2 join to "apple:3,egg:2".
			parts.Add(item.itemName + ":" + item.count);
		}
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("items", string.Join(",", parts));
		return data;
	}
}
