using System.Collections.Generic;

/// <summary>
/// The shop's "shop" table: an item, the level from which it is sold, and how many more of it that level allows.
/// </summary>
public class ShopTable : TableBase
{
	static List<string[]> rows = new List<string[]>();

	public static void Load()
	{
		rows = Tables.Read("shop");
	}

	/// <summary>
	/// The shop items that become available at this level, with their counts.
	/// </summary>
	public static Dictionary<string, int> nowAvail(int level)
	{
		Dictionary<string, int> result = new Dictionary<string, int>();
		for (int i = 1; i < rows.Count; i++)
		{
			if (GetInt(rows[i], 1) == level)
				result[rows[i][0]] = GetInt(rows[i], 2);
		}
		return result;
	}
}
