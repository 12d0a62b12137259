using UnityEngine;

public class Game : MonoBehaviour
{
	public static bool ErrorWhileLoading;
	public static int freeSpeedUpTime;
	public static string gameName = string.Empty;

	public static void DoGameLoaded()
	{
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
