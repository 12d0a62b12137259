using UnityEngine;

/// <summary>
/// The host's part: builds the scene a Unity scene file would hold, then runs frames.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		EngineHost.BeginScene();
		EngineHost.EndScene();
		EngineHost.Run(0.5f);
		return 0;
	}
}
