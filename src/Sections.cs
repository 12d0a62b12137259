using UnityEngine;

/// <summary>
/// The town: its sections, which open at a player level, and the shops in them. The shops are saved here (one
/// record each, as EntityShop.Serialize writes it, found again by ID), rebuilt when a shop has changed.
/// </summary>
public class Sections : MonoBehaviour
{
	public static Sections instance;
	public static bool changed;
	public static string SerializedObjects;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Opens the sections the player's level has reached and gives each shop its saved record.
	/// </summary>
	public void loadData()
	{
		foreach (Section section in GetComponentsInChildren<Section>(true))
		{
			section.CheckCollider();
		}
		EntityShop[] shops = GetComponentsInChildren<EntityShop>(true);
		foreach (JSONObject record in new JSONObject(SerializedObjects).list)
		{
			foreach (EntityShop shop in shops)
			{
				if (record.HasField("ID") && shop.ID == (int)record.GetField("ID").n)
					shop.LoadParameters(record);
			}
		}
		changed = false;
	}

	public static string Serialize()
	{
		if (changed || string.IsNullOrEmpty(SerializedObjects))
		{
			JSONObject records = new JSONObject(JSONObject.Type.ARRAY);
			foreach (EntityShop shop in instance.GetComponentsInChildren<EntityShop>(true))
				records.Add(shop.Serialize());
			SerializedObjects = records.print();
			changed = false;
		}
		return SerializedObjects;
	}
}
