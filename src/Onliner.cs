using System.Collections;
using UnityEngine;

public class Onliner
{
	public static bool isOnline = true;

	/// <summary>
	/// Reports a line of statistics; its outside service is a stand-in that writes the line to the log.
	/// </summary>
	public static IEnumerator stat(string data)
	{
		Debug.Log("stat: " + data);
		yield break;
	}
}
