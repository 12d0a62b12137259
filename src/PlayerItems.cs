/*
 * Holds the player's inventory as named counters in the singleton instance; coins, rubies and
 * other goods are stored by name, while experience goes to Player. AddItem and RemoveItem change
 * counts and then call OnItemsUpdate, which recomputes TotalCount, plays a drop effect at a given
 * object and raises ItemsUpdatedEvent for listeners. Serialize and Unserialize convert the
 * inventory to and from a JSON array of {type, count} objects held in serializedItems. purchase
 * grants the bonuses of a bought bank good.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class PlayerItems : MonoBehaviour
{
	private Dictionary<string, counter> items = new Dictionary<string, counter>();
	public const string ExperienceName = "experience";
	public const string rubyName = "ruby";
	public const string coinName = "coin";
	public const string nailName = "metal";
	public delegate void PlayerItemsHandler();
	public static event PlayerItemsHandler ItemsUpdatedEvent;
	public string serializedItems;
	public static PlayerItems instance;
	public static int TotalCount;

	void Awake()
	{
		instance = this;
	}

	public static void callEvent()
	{
		ItemsUpdatedEvent();
	}

	/// <summary>
	/// A drop effect is shown only when pObject is given and pCount is non-zero, so loading passes
	/// null and 0 to refresh without effects.
	/// </summary>
	public static void OnItemsUpdate(string pName, int pCount, GameObject pObject)
	{
		TotalCount = totalCount();

		if (pObject && pCount != 0)
			GUID.instance.DropContainer.DropItem(pName, pObject ? pObject : Control.currentTarget, pCount);

		ItemsUpdatedEvent();
	}

	public static void adddelayed(string pName, int count, GameObject obj)
	{
		instance.StartCoroutine(instance.delayer(pName, count, obj));
	}

	/// <summary>
	/// The delayed add always passes free as false, so no free-ruby log is written for it.
	/// </summary>
	IEnumerator delayer(string pName, int count, GameObject obj)
	{
		yield return new WaitForSeconds(2f);
		AddItem(pName, count, obj, false, false);
	}

	public static void purchase(string sku)
	{
		virtualGood lg = BankAssets.getGood(sku);
		if (lg == null)
		{
			Debug.LogError("not found good for " + sku);
			return;
		}
		
		// Analytics are wrapped so that a logging failure cannot stop the purchase from being
		// granted.
		try {
			TapJoyInit.TJEvent(TJEvents.in_app_purchase, sku);
			NerdFlurry.log("Monetization - Purchase Currency", NerdFlurry.str("Currency", NerdFlurry.inAppName(lg.item)) + NerdFlurry.str("Tier ID", lg.price.ToString()) + NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
			if (lg.item == rubyName)
			{
				NerdFlurry.log("Monetization - Purchase Rubies", NerdFlurry.str("Tier ID", lg.price.ToString()) + NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
				NerdFlurry.log("Monetization - Purchase Rubies - " + lg.price.ToString(), NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
			}
			else if (lg.item == coinName)
			{
				NerdFlurry.log("Monetization - Purchase Coins", NerdFlurry.str("Tier ID", lg.price.ToString()) + NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
				NerdFlurry.log("Monetization - Purchase Coins - " + lg.price.ToString(), NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
			}
		}
		catch { Debug.LogError("log exception when buying"); }
		
		if (lg.bonuses != null && lg.bonuses.Length > 0)
		{
			// The good's bonuses are what is granted here. Each positive one arrives two seconds
			// later through the delayed AddItem and is dropped at EntityStorage.
			foreach (virtualBonus b in lg.bonuses)
				if (b.count > 0)
					AddItem(b.name, b.count, EntityStorage.instance.gameObject, true, false);
		}
		
		instance.StartCoroutine(Onliner.stat(lg.item + ":" + lg.price + "/" + lg.tag));

		GUID.instance.HideBank();
		GUID.instance.message(Language.GetValue("BUY"), Language.GetValue("BUY_" + lg.item.ToUpper(), lg.count), "", "");

		Profile.addBuy(sku);
		SpecialOffer.stopOffer();
		Profile.instance.saveNow(true, false, "buy");
	}

	public static void AddItem(string pName, int count, GameObject obj, bool delay, bool free)
	{
		if (instance == null) 
			return;

		if (delay)
		{	
			adddelayed(pName, count, obj);
			return;
		}
		
		// Every immediate add registers a COLLECT achievement event, experience and empty names
		// included, before the checks below.
		Achives.RegisterEvent(pName, AchieveType.COLLECT, count );

		// Experience goes to Player and never into the dictionary.
		if (pName == ExperienceName)
		{
			if (obj != null)
				SoundControl.instance.PlaySound(SoundControl.instance.expSound);
			Player.AddExperience(count);
			OnItemsUpdate(pName, count, obj);
			return;
		}
		if (pName == rubyName && free)
		{
			try {
				NerdFlurry.log("Monetization - Free Rubies Earned", NerdFlurry.num("Rubies", count) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
			} catch { Debug.Log("Error log when add rubies"); }
		}
		if (pName == coinName && obj != null)
			SoundControl.instance.PlaySound(SoundControl.instance.coinSound);
				
		if (pName == null || pName == string.Empty) return;
		if (instance.items.ContainsKey(pName))
			instance.items[pName].Add(count);
		else
			instance.items[pName] = new counter(count);
		OnItemsUpdate(pName, count, obj);
	}

	public static bool RemoveItem(string pName, int rate, GameObject obj, string pStatisticTag)
	{
		if (pName == null || pName == string.Empty) return false;
		// Fails without change when the item is missing or short, and taking the exact amount
		// removes the key. With 50 coins, rate 30 leaves 20, and rate 50 removes coins, which
		// itemCount then reports as 0.
		if (instance.items.ContainsKey(pName))
		{
			int its = instance.items[pName].count;
			if (its < rate) return false;
			if (its == rate)
			{
				instance.items.Remove(pName);
				if (pName == rubyName) TapJoyInit.TJEvent(TJEvents.out_of_ruby, Player.instance.level.ToString());
			}
			else
				instance.items[pName].count = its - rate;
			OnItemsUpdate(pName, -rate, obj);
			if (pName == coinName)
				SoundControl.instance.PlaySound(SoundControl.instance.coinSound);
			return true;
		}
		return false;
	}


	public static void Unserialize()
	{
		instance.items.Clear();
		// An empty save gets the starter inventory, and each AddItem raises its own update.
		if (string.IsNullOrEmpty(instance.serializedItems))
		{
			AddItem(coinName, 100, null, false, false);
			AddItem(rubyName, 5, null, false, false);
			AddItem("corn", 6, null, false, false);
			AddItem("wheat", 6, null, false, false);
			AddItem("cabbage", 4, null, false, false);
			AddItem("beet", 4, null, false, false);
			AddItem("feed_chicken", 6, null, false, false);
			return;
		}
		JSONObject items = new JSONObject(instance.serializedItems);
		// Entries without a "type" field are skipped, and later duplicates of a type overwrite
		// earlier ones.
		foreach (JSONObject item in items.list)
		{
			if (item.HasField("type"))
			{
				instance.items[item.GetField("type").str] = new counter((int)item.GetField("count").n);
			}
		}
		OnItemsUpdate(string.Empty, 0, null);
	}

	public static string Serialize()
	{
		// Writes the same array format Unserialize reads and caches it in serializedItems.
		JSONObject items = new JSONObject(JSONObject.Type.ARRAY);
		foreach (KeyValuePair<string, counter> pair in instance.items)
		{
			JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("type", pair.Key);
			item.AddField("count", pair.Value.count);			
			items.Add(item);
		}
		instance.serializedItems = items.print();
		return instance.serializedItems;
	}

	public string[] itemsKeys()
	{
		string[] res = new string[items.Count];
		int cnt = 0;
		foreach (KeyValuePair<string, counter> pair in items)
			res[cnt++] = pair.Key;
		return res;
	}

	public static int itemCount(string pName)
	{
		if (pName == null || pName == string.Empty) return 0;
		if (instance.items.ContainsKey(pName))
			return instance.items[pName].count;
		return 0;
	}

	/// <summary>
	/// True when every price is covered; an empty array gives true.
	/// </summary>
	public static bool Enought(ItemPrice[] items)
	{
		foreach (ItemPrice ip in items)
			if (itemCount(ip.typeName) < ip.count)
				return false;
		return true;
	}

	public static void pay(ItemPrice[] items, GameObject go)
	{
		// Each price is removed on its own and a shortfall is not reported. Callers check Enought
		// first, or some prices may be taken while others are refused.
		foreach (ItemPrice ip in items)
			RemoveItem(ip.typeName, ip.count, go, "pay");
	}

	/// <summary>
	/// Sums counts only for items whose type has a category other than NONE or TOOL, and unknown
	/// names are logged and left out. For example, 6 of an item in a counted category plus 2 of a
	/// TOOL item give 6.
	/// </summary>
	static int totalCount()
	{
		int res = 0;
		ItemType it;
		foreach (KeyValuePair<string, counter> pair in instance.items)
		{
			it = Items.GetItemType(pair.Key);
			if (it != null && it.category != ItemCategory.NONE && it.category != ItemCategory.TOOL)
				res += pair.Value.count;
			else
				if (it == null)
					Debug.Log(pair.Key + " have not category!");
		}
		return res;
	}
}
