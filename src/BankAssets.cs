using System;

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

public class BankAssets
{
	public static virtualGood getGood(string sku)
	{
		return null;
	}
}
