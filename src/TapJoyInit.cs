using UnityEngine;

public enum TJEvents
{
	achievement,
	in_app_purchase,
	level_up,
	out_of_ruby
}

/// <summary>
/// The game's wrapper of its ad network. The outside service is a stand-in that writes each event as a log line.
/// </summary>
public class TapJoyInit : MonoBehaviour
{
	public static void TJEvent(TJEvents pEvent, string pValue)
	{
		Debug.Log("ads event: " + pEvent + " " + pValue);
	}
}
