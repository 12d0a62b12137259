// Stand-in for the Unity engine (UnityEngine): the host's frame loop, lifecycle messages and test controls (no Unity counterpart).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float PixelsPerUnit = 32f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool suspended, inStep, mouseDown, mouseUp;
		internal static int frame;
		internal static Vector3 mouse;
		private static double fixedLeft;
		private static readonly Dictionary<string, Vector2> sprites = new Dictionary<string, Vector2>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static bool QuitRequested { get; internal set; }

		public static int TouchCount { get; set; }

		public static bool SignInAllowed { get; set; }

		internal static event Action<float> Ticking;

		internal static event Action Resetting;

		public static void BeginScene() => suspended = true;

		public static void EndScene()
		{
			suspended = false;
			Sync(comps.ToArray());
		}

		public static GameObject MakePrefab(GameObject root)
		{
			List<Component> list = new List<Component>();
			Collect(root.transform, list);
			foreach (Component c in list)
				c.gameObject.template = true;
			root.transform.parent = null;
			Sync(list);
			return root;
		}

		public static void Step(float dt)
		{
			WWW.Settle();
			inStep = true;
			try
			{
				frame++;
				Time.now += dt;
				Time.deltaTime = dt;
				Component[] now = comps.ToArray();
				foreach (Component c in now)
					if (c is MonoBehaviour mb && mb.running && !mb.started)
					{
						mb.started = true;
						Invoke(mb, "Start");
					}
				Time.deltaTime = Time.fixedDeltaTime;
				// Unlike Unity, this catch-up has no maximum allowed timestep. With 1/30 s frames
				// and 0.02 s steps, FixedUpdate runs once on the first frame (0.0333 leaves
				// 0.0133) and twice on the second (0.0467 leaves 0.0067).
				for (fixedLeft += dt; fixedLeft >= 0.02 - 1e-6; fixedLeft -= 0.02)
					Each(now, "FixedUpdate");
				Time.deltaTime = dt;
				Each(now, "Update");
				Coroutine.RunDue();
				try
				{
					Ticking?.Invoke(dt);
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
				}
				while (doomed.Count > 0)
				{
					Object o = doomed[0];
					doomed.RemoveAt(0);
					Kill(o);
				}
			}
			finally
			{
				inStep = false;
				mouseDown = mouseUp = false;
				keysDown.Clear();
			}
			comps.RemoveAll(c => c.destroyed);
			objects.RemoveAll(g => g.destroyed);
			// A quitting application still finishes the requests it sent, such as a last save.
			if (QuitRequested)
				WWW.Settle();
		}

		private static void Each(Component[] list, string message)
		{
			foreach (Component c in list)
				if (c is MonoBehaviour mb && mb.running && mb.started)
					Invoke(mb, message);
		}

		/// <summary>
		/// Unity has no such call. It advances ceil(seconds × 30) frames of 1/30 s each, less a
		/// small tolerance, so Run(1) gives 30 Steps and Run(0.01) still gives one, and it stops
		/// early once QuitRequested is set.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30 - 1e-3);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step(1f / 30f);
		}

		public static void MouseMove(Vector3 screen) => mouse = screen;

		public static void MouseDown(Vector3 screen)
		{
			mouse = screen;
			mouseDown = true;
		}

		public static void MouseUp(Vector3 screen)
		{
			mouse = screen;
			mouseUp = true;
		}

		public static void KeyDown(KeyCode key)
		{
			if (keys.Add(key))
				keysDown.Add(key);
		}

		public static void KeyUp(KeyCode key) => keys.Remove(key);

		public static void SetSpriteSize(string spriteName, int width, int height) => sprites[spriteName ?? ""] = new Vector2(width, height);

		internal static Vector2 SpriteSize(string spriteName) => sprites.TryGetValue(spriteName ?? "", out Vector2 v) ? v : new Vector2(1, 1);

		public static void AddAchievement(string id, int totalSteps) => PlayGamesPlatform.Add(id, totalSteps);

		/// <summary>Pays the purchase the game last asked the billing stand-in for.</summary>
		public static void PayPurchase() => Billing.Pay();

		/// <summary>
		/// Unity has no such call. It destroys every root object that is not a prefab template,
		/// then empties the host's lists and zeroes time, input and the Random seed.
		/// </summary>
		public static void Reset()
		{
			suspended = false;
			foreach (GameObject g in objects.ToArray())
				if (!g.template && g.transform.par == null)
					Kill(g);
			objects.Clear();
			comps.Clear();
			doomed.Clear();
			Coroutine.all.Clear();
			WWW.pending.Clear();
			Time.now = 0;
			Time.deltaTime = 0;
			frame = 0;
			fixedLeft = 0;
			mouse = Vector3.zero;
			mouseDown = mouseUp = false;
			keys.Clear();
			keysDown.Clear();
			TouchCount = 0;
			GUIUtility.hotControl = 0;
			QuitRequested = false;
			PlayGamesPlatform.Clear();
			Social.Active = new PlayGamesPlatform();
			Random.seed = 0;
			Resetting?.Invoke();
		}

		internal static void SyncTree(GameObject g)
		{
			List<Component> list = new List<Component>();
			Collect(g.transform, list);
			Sync(list);
		}

		private static void Collect(Transform t, List<Component> list)
		{
			list.AddRange(t.gameObject.comps);
			foreach (Transform k in t.kids.ToArray())
				Collect(k, list);
		}

		/// <summary>Brings scripts up to date with their object's state: Awake for every newly live one, then OnEnable/OnDisable.</summary>
		internal static void Sync(IList<Component> list)
		{
			foreach (Component c in list)
				if (c is MonoBehaviour mb && !suspended && !mb.awoken && !mb.destroyed && mb.gameObject.Live)
				{
					mb.awoken = true;
					Invoke(mb, "Awake");
				}
			foreach (Component c in list)
			{
				if (!(c is MonoBehaviour mb) || suspended && !mb.destroyed && !mb.gameObject.destroyed)
					continue;
				bool live = !mb.destroyed && mb.gameObject.Live;
				bool run = live && mb.awoken && mb.on;
				if (run != mb.running)
				{
					mb.running = run;
					Invoke(mb, run ? "OnEnable" : "OnDisable");
				}
				if (!live)
					Coroutine.StopAll(mb);
			}
		}

		internal static void Kill(Object o)
		{
			if (Object.Dead(o))
				return;
			if (o is GameObject g)
			{
				List<Component> list = new List<Component>();
				Collect(g.transform, list);
				foreach (Component c in list)
					c.gameObject.destroyed = true;
				Sync(list);
				foreach (Component c in list)
				{
					if (c is MonoBehaviour mb && mb.awoken)
						Invoke(mb, "OnDestroy");
					c.destroyed = true;
				}
				g.transform.par?.kids.Remove(g.transform);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not permitted; destroy its GameObject instead.");
			else if (o is Component c)
			{
				c.destroyed = true;
				Sync(new[] { c });
				if (c is MonoBehaviour mb && mb.awoken)
					Invoke(mb, "OnDestroy");
				c.gameObject.comps.Remove(c);
			}
			else
				o.destroyed = true;
		}

		/// <summary>Calls a script message by name like Unity (public or not, most derived first); logs what it throws.</summary>
		internal static bool Invoke(MonoBehaviour target, string name, bool hasArg = false, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasArg);
			if (m == null)
				return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object result = m.Invoke(target, ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) });
				if (result is IEnumerator routine)
					target.StartCoroutine(routine);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex is TargetInvocationException t ? t.InnerException : ex);
			}
			return true;
		}

		private static object Convert(object value, Type type) =>
			value is IConvertible && !type.IsInstanceOfType(value) && typeof(IConvertible).IsAssignableFrom(type) ? System.Convert.ChangeType(value, type) : value;

		private static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || hasArg && m.GetParameters().Length == 1))
					{
						found = m;
						break;
					}
			return methods[(type, name, hasArg)] = found;
		}
	}
}
