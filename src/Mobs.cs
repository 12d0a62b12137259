using System.Collections.Generic;

/// <summary>
/// The visiting characters of the farm and their saved quests (serializedQuests).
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

	public static void Unserialize()
	{
	}
}
