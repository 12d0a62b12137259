using System;
using System.Collections.Generic;

[Serializable]
public class virtualBonus
{
	public string name;
	public int count;
}

/// <summary>
/// A product of the bank: the item it gives and its price.
/// </summary>
[Serializable]
public class virtualGood
{
	public string item;
	public string count;
	public int price;
	public string tag;
	public virtualBonus[] bonuses;
}

/// <summary>
/// The goods sold in the bank, by the store's sku. A purchase credits only a good's bonuses, so each good's own
/// amount is among them.
/// </summary>
public class BankAssets
{
	static Dictionary<string, virtualGood> goods = new Dictionary<string, virtualGood>
	{
		{ "rubies_10", Good("ruby", 10, 99) },
		{ "coins_500", Good("coin", 500, 99) }
	};

	static virtualGood Good(string item, int count, int price)
	{
		virtualGood good = new virtualGood();
		good.item = item;
		good.count = count.ToString();
		good.price = price;
		good.tag = "USD";
		good.bonuses = new virtualBonus[] { new virtualBonus() };
		good.bonuses[0].name = item;
		good.bonuses[0].count = count;
		return good;
	}

	/// <summary>
	/// The good of this sku; null for an unknown one.
	/// </summary>
	public static virtualGood getGood(string sku)
	{
		virtualGood good;
		goods.TryGetValue(sku, out good);
		return good;
	}
}
