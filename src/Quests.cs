/// <summary>
/// The player's quests. A served visitor gives a bonus item from specrewardMob when Random.value is above
/// specmobChanse (1 = never).
/// </summary>
public static class Quests
{
	public static string serializedQuests;
	public static float specmobChanse = 1f;
	public static string[] specrewardMob = new string[0];

	public static void fillQuests()
	{
	}

	public static void Unserialize()
	{
	}
}
