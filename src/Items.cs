using System;

public enum ItemCategory
{
	NONE,
	TOOL
}

[Serializable]
public class ItemType
{
	public ItemCategory category;
	public bool plantable;
}

public class Items
{
	/// <summary>
	/// The type of an item, or null for an unknown name.
	/// </summary>
	public static ItemType GetItemType(string itemName)
	{
		return null;
	}
}
