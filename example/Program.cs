using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game the way the Unity player would: builds the scene, runs frames and feeds the typed commands
/// (from standard input, or from the file given as the argument). Profiles live in a folder kept between runs,
/// first copied from profiles/; delete it to start over.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string folder = Path.Combine(Path.GetTempPath(), "farm-example-profiles");
		if (!Directory.Exists(folder))
			FarmScene.Copy(Path.Combine(AppContext.BaseDirectory, "profiles"), folder);
		// The player at this machine who asks to sign in is signed in (tests keep the signed-out default).
		EngineHost.SignInAllowed = true;
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		using (FarmScene scene = FarmScene.Start(folder))
		{
			Host host = new Host(Console.Out);
			string line;
			while ((line = input.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				if (!host.Execute(line))
					break;
			}
		}
		return 0;
	}
}
