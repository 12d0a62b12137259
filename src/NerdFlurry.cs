using UnityEngine;

/// <summary>
/// The game's analytics wrapper. Its outside service is a stand-in that writes each event as a log line. The
/// helpers return "key=value; " parts that callers join into an event's parameters.
/// </summary>
public class NerdFlurry
{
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
		return num("Level", Player.instance != null ? Player.instance.level : 0);
	}

	public static string userCoins()
	{
		return num("Coins", PlayerItems.instance != null ? PlayerItems.itemCount(PlayerItems.coinName) : 0);
	}

	public static string userRubies()
	{
		return num("Rubies", PlayerItems.instance != null ? PlayerItems.itemCount(PlayerItems.rubyName) : 0);
	}

	public static string totalTime()
	{
		return string.Empty;
	}

	public static string levTime()
	{
		return string.Empty;
	}
}
