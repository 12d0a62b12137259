/*
 * An item name and a count; the parameterless constructor leaves the name null and the count zero.
 */
using System;

[Serializable]
public class ItemPrice
{
	public string typeName;
	public int count;

	public ItemPrice()
	{
	}

	public ItemPrice(string pTypeName, int pCount)
	{
		typeName = pTypeName;
		count = pCount;
	}
}
