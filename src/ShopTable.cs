using System.Collections.Generic;

public class ShopTable : TableBase
{
	public static void Load()
	{
	}

	/// <summary>
	/// The shop items that become available at this level, with their counts.
	/// </summary>
	public static Dictionary<string, int> nowAvail(int level)
	{
		return new Dictionary<string, int>();
	}
}
