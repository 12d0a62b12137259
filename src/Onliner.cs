using System.Collections;

public class Onliner
{
	public static bool isOnline = true;

	public static IEnumerator stat(string data)
	{
		yield break;
	}
}
