/*
 * Describes an entity's states as serializable data: each state lists its situations, each with
 * percent views, and its drop items. serialize and unserialize round-trip only the parts that
 * change in play, as compact strings inside one JSON object.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One state of an entity. requiredLevel is the player level that unlocks what the state drops; icon, when set,
/// is the item sprite the state asks for, otherwise the first required item is.
/// </summary>
[Serializable]
public class EntityStateType
{
	public string name;
	public string nextState;
	public PlaintState plaintState;
	public changeViewType AutoChangeType;
	public int timer;
	public bool autoDrop;
	public int countCanDrop;
	public int droppedCount;
	public int requiredLevel;
	public string icon;
	public ItemPrice[] requiredItems = new ItemPrice[0];
	public EntityDropItem[] dropItems = new EntityDropItem[0];
	public SituationView[] situations = new SituationView[0];

	public string needIcon()
	{
		if (!string.IsNullOrEmpty(icon))
		{
			return icon;
		}
		// With no icon and no required items, or a null array, the result is the empty string.
		return requiredItems != null && requiredItems.Length > 0 ? requiredItems[0].typeName : string.Empty;
	}

	/// <summary>
	/// The parts that change while playing: required items ("type:count,..."), drops ("type:chance:min:max,...")
	/// and the dropped count.
	/// </summary>
	public JSONObject serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		List<string> parts = new List<string>();
		// A null array is written as an empty string; two items with counts 3 and 1 give, for
		// example, "a:3,b:1".
		foreach (ItemPrice price in requiredItems ?? new ItemPrice[0])
		{
			parts.Add(price.typeName + ":" + price.count);
		}
		data.AddField("req", string.Join(",", parts));
		parts.Clear();
		foreach (EntityDropItem drop in dropItems ?? new EntityDropItem[0])
		{
			// The four fields go in the order that unserialize reads them back.
			parts.Add(drop.itemType + ":" + drop.chance + ":" + drop.minCount + ":" + drop.maxCount);
		}
		data.AddField("drop", string.Join(",", parts));
		data.AddField("dc", droppedCount);
		return data;
	}

	public void unserialize(JSONObject data)
	{
		// Null data leaves the state as it is, and a missing key keeps that field's current value.
		if (data == null)
		{
			return;
		}
		if (data.HasField("req"))
		{
			requiredItems = TableBase.GetPrice(data.GetField("req").str);
		}
		if (data.HasField("drop"))
		{
			List<EntityDropItem> drops = new List<EntityDropItem>();
			// Without RemoveEmptyEntries, an empty "drop" string would yield one empty part and
			// fail on v[1]; with it, no drops give an empty array.
			foreach (string part in data.GetField("drop").str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] v = part.Split(':');
				drops.Add(new EntityDropItem(v[0]) { chance = int.Parse(v[1]), minCount = int.Parse(v[2]), maxCount = int.Parse(v[3]) });
			}
			dropItems = drops.ToArray();
		}
		if (data.HasField("dc"))
		{
			droppedCount = (int)data.GetField("dc").n;
		}
	}
}

[Serializable]
public class SituationView
{
	public string name;
	public AnimationSituation situation;
	public AnimationType animation;
	public int AutoUseChance;
	public float PlayTime;
	public PercentView[] views = new PercentView[0];
}

[Serializable]
public class PercentView
{
	public string name;
	public float percent;
	public bool playSound;
}

[Serializable]
public class EntityDropItem
{
	public string itemType;
	/// <summary>
	/// EntityWharf drops when Random.Range(0, 100) is under chance, so 100 always drops and 0
	/// never; the count then runs from minCount to maxCount inclusive.
	/// </summary>
	public int chance = 100;
	public int minCount;
	public int maxCount;

	public EntityDropItem()
	{
	}

	public EntityDropItem(string pItemType)
	{
		itemType = pItemType;
	}
}
