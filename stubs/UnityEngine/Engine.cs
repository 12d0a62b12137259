// Stand-in for the Unity engine (UnityEngine): time, screen, input, application, logging, device and resources.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}

	public enum Space
	{
		Self = 1
	}

	public enum CollisionFlags
	{
	}

	public enum RuntimePlatform
	{
		LinuxPlayer = 13
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Time
	{
		internal static double now;

		public static float time => (float)now;

		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime => 0.02f;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, unlike Unity, where the size is that of the current window or
		/// screen.
		/// </summary>
		public static int width => 1024;

		public static int height => 768;

		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Input
	{
		public static Vector3 mousePosition => EngineHost.mouse;

		public static int touchCount => EngineHost.TouchCount;

		public static bool GetKey(KeyCode key) => EngineHost.keys.Contains(key);

		public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);

		/// <summary>
		/// Only button 0 is reported here, for both down and up; any other button always gives
		/// false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.mouseDown;

		public static bool GetMouseButtonUp(int button) => button == 0 && EngineHost.mouseUp;
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static void Quit() => EngineHost.QuitRequested = true;

		/// <summary>
		/// Only logs here, unlike Unity, which opens the URL in the system's browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(Text(message));

		public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + Text(message));

		private static string Text(object message) => message == null ? "Null" : message.ToString();
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.* beside the binaries as a TextAsset; null when missing or for other asset types.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir))
				return null;
			string[] hits = Directory.GetFiles(dir, file + ".*");
			Array.Sort(hits, StringComparer.Ordinal);
			return hits.Length == 0 ? null : new TextAsset(File.ReadAllText(hits[0])) { name = file } as T;
		}
	}
}
