using System;
using System.Collections.Generic;

public enum ItemCategory
{
	NONE,
	PRODUCT,
	MATERIAL,
	TOOL
}

[Serializable]
public class ItemType
{
	public ItemCategory category;
	public bool plantable;
}

/// <summary>
/// The item types read by Tables.Load.
/// </summary>
public class Items
{
	public static Dictionary<string, ItemType> types = new Dictionary<string, ItemType>();

	/// <summary>
	/// The type of an item, or null for an unknown name.
	/// </summary>
	public static ItemType GetItemType(string itemName)
	{
		ItemType type;
		return itemName != null && types.TryGetValue(itemName, out type) ? type : null;
	}
}
