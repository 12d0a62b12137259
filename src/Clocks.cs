using System;
using UnityEngine;

/// <summary>
/// The game clock in Unix seconds: the wall clock read as the game starts (Begin, called by Game), plus the game
/// time run since then, so timers move with the frames the host runs.
/// </summary>
public class Clocks
{
	static long start;

	public static void Begin()
	{
		start = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds - (long)Time.time;
	}

	public static long time
	{
		get
		{
			return start + (long)Time.time;
		}
	}

	/// <summary>
	/// "h:mm:ss" from an hour up, else "mm:ss"; negative spans read as zero.
	/// </summary>
	public static string ConvertTime(long seconds)
	{
		if (seconds < 0)
			seconds = 0;
		long h = seconds / 3600, m = seconds / 60 % 60, s = seconds % 60;
		return h > 0 ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0:00}:{1:00}", m, s);
	}
}
