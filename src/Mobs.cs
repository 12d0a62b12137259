using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The visiting characters of the farm and their saved state (serializedQuests: one record per visitor, as
/// EntityMOB.Serialize writes it).
/// </summary>
public static class Mobs
{
	public static bool needReSerialize;
	public static string serializedQuests;
	static readonly List<EntityMOB> mobs = new List<EntityMOB>();

	public static void addMob(EntityMOB mob)
	{
		if (mob != null && !mobs.Contains(mob))
		{
			mobs.Add(mob);
		}
	}

	public static void stateChanged(EntityMOB mob)
	{
		needReSerialize = true;
	}

	public static string Serialize()
	{
		if (needReSerialize || string.IsNullOrEmpty(serializedQuests))
		{
			JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
			mobs.RemoveAll(mob => mob == null);
			foreach (EntityMOB mob in mobs)
				list.Add(mob.Serialize());
			serializedQuests = list.print();
			needReSerialize = false;
		}
		return serializedQuests;
	}

	/// <summary>
	/// Hands each saved record to the visitor of that name in the scene.
	/// </summary>
	public static void Unserialize()
	{
		JSONObject list = new JSONObject(serializedQuests);
		EntityMOB[] inScene = Scene.instance.GetComponentsInChildren<EntityMOB>(true);
		foreach (JSONObject data in list.list)
		{
			foreach (EntityMOB mob in inScene)
			{
				if (data.HasField("asset") && mob.name == data.GetField("asset").str)
					mob.LoadParameters(data);
			}
		}
		needReSerialize = false;
	}
}
