using UnityEngine;

/// <summary>
/// The game's analytics wrapper. Its outside service is a stand-in that writes each event as a log line. The
/// helpers return "key=value; " parts that callers join into an event's parameters.
/// </summary>
public class NerdFlurry
{
	static int level = -1;
	static float levelSince;

	public static void log(string eventName, string parameters, bool timed = false)
	{
		Debug.Log("analytics: " + eventName + (timed ? " (timed)" : string.Empty) + " | " + parameters);
	}

	public static string str(string key, string value)
	{
		return key + "=" + value + "; ";
	}

	public static string num(string key, int value)
	{
		return str(key, value.ToString());
	}

	public static string inAppName(string item)
	{
		return item;
	}

	public static string userLevel()
	{
		return num("Level", Player.instance.level);
	}

	public static string userCoins()
	{
		return num("Coins", PlayerItems.itemCount(PlayerItems.coinName));
	}

	public static string userRubies()
	{
		return num("Rubies", PlayerItems.itemCount(PlayerItems.rubyName));
	}

	/// <summary>
	/// Minutes played in this run.
	/// </summary>
	public static string totalTime()
	{
		return num("Total Time", (int)(Time.time / 60f));
	}

	/// <summary>
	/// Minutes played at the current level in this run, counted from the first event that saw the level.
	/// </summary>
	public static string levTime()
	{
		int current = Player.instance.level;
		if (current != level)
		{
			level = current;
			levelSince = Time.time;
		}
		return num("Level Time", (int)((Time.time - levelSince) / 60f));
	}
}
