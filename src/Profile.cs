using System.Collections.Generic;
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

	/// <summary>
	/// The goods bought in this run, by sku.
	/// </summary>
	public static List<string> buys = new List<string>();

	void Awake()
	{
		instance = this;
		Player.LevelUpEvent += OnLevelUp;
	}

	void OnDestroy()
	{
		Player.LevelUpEvent -= OnLevelUp;
	}

	/// <summary>
	/// Saves once the level-up window has closed, so the new level and its bonus are kept.
	/// </summary>
	void OnLevelUp()
	{
		saveNow(true, false, "level up");
	}

	public static void addBuy(string sku)
	{
		buys.Add(sku);
	}

	/// <summary>
	/// Posts every profile key of the own, loaded farm to the server under the player's id; a friend's farm or a
	/// farm still loading is not saved.
	/// </summary>
	public void saveNow(bool pFlag1, bool pFlag2, string reason)
	{
		if (!Loaded || !MyFarm)
			return;
		WWWForm form = new WWWForm();
		foreach (string key in keys)
			form.AddField(key, Serialize(key));
		Game.Log("save " + reason);
		new WWW(Server + ServerURL + "?id=" + WrapperBase.myAcc.FBid + "&mode=SAVE", form);
	}

	/// <summary>
	/// The text of one key, from the owner that NetworkProfile.doloadMyProfile restores it into.
	/// </summary>
	static string Serialize(string key)
	{
		switch (key)
		{
			case "entities": return PlayerEntities.Serialize();
			case "store": return EntityStorage.instance.Serialize().print();
			case "mobs": return Mobs.Serialize();
			case "terrains": return Terrains.instance.Serialize();
			case "sections": return Sections.Serialize();
			case "items": return PlayerItems.Serialize();
			case "FB": return WrapperBase.Serialize();
			case "Friends": return Friends.Serialize();
			case "quests": return Quests.serializedQuests;
			case "car": return EntityCar.serializedCar;
			case "profile": return Player.Serialize();
			case "story": return StoryList.Serialize();
			case "flowers": return FlowersProcessor.serialize(true);
			case "gift": return Gifts.serializedData;
			case "ac": return Achives.Serialize();
			case "lang": return Language.curLang;
			case "maxID": return EntityBase.nextID.ToString();
			default: return string.Empty;
		}
	}
}
