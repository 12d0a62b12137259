/// <summary>
/// The visitors' quests. serializedQuests holds the bonus a served mob may pay, saved as it was loaded:
/// {"chance": specmobChanse, "reward": "item,item"} (specrewardMob); the bonus comes when Random.value is above
/// specmobChanse (1 = never).
/// </summary>
public static class Quests
{
	public static string serializedQuests;
	public static float specmobChanse = 1f;
	public static string[] specrewardMob = new string[0];

	/// <summary>
	/// At a new level every visitor lists again what it may ask for, so goods the level unlocks are asked for too.
	/// </summary>
	public static void fillQuests()
	{
		foreach (EntityMOB mob in Scene.instance.GetComponentsInChildren<EntityMOB>(true))
			mob.calcCanAsk();
		foreach (EntityTourist tourist in Scene.instance.GetComponentsInChildren<EntityTourist>(true))
			tourist.calcCanAsk();
	}

	public static void Unserialize()
	{
		JSONObject data = new JSONObject(serializedQuests);
		specmobChanse = data.HasField("chance") ? data.GetField("chance").n : 1f;
		specrewardMob = data.HasField("reward") ? data.GetField("reward").str.Split(',') : new string[0];
	}
}
