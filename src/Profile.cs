using UnityEngine;

/// <summary>
/// The player's profile: load state flags, the server settings (set by the host; no address is fixed here) and
/// the keys a profile is stored under.
/// </summary>
public class Profile : MonoBehaviour
{
	public static Profile instance;
	public static Friend curFriend;
	public static int gameVersion;
	public static string[] keys = { "entities", "store", "mobs", "terrains", "sections", "items", "FB", "Friends", "quests", "car", "profile", "story", "flowers", "gift", "ac", "lang", "maxID" };
	public static bool Loaded;
	public static bool MyFarm;
	public static bool oldProfile;
	public static string Server = string.Empty;
	public static string ServerURL = string.Empty;
	public TextAsset defaultEntities;

	void Awake()
	{
		instance = this;
	}

	public static void addBuy(string sku)
	{
	}

	public void saveNow(bool pFlag1, bool pFlag2, string reason)
	{
	}
}
