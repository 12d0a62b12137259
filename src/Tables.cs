public class Tables : TableBase
{
	public static void Load()
	{
	}
}
