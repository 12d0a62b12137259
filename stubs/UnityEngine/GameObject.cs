// Stand-in for the Unity engine (UnityEngine): game objects, their components and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true;
		internal bool template;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get; }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public GameObject gameObject => this;

		public Collider collider => GetComponent<Collider>();

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.par == null || transform.par.gameObject.activeInHierarchy);

		internal bool Live => !destroyed && !template && activeInHierarchy;

		/// <summary>
		/// Only an exact name match on a live object counts here, while Unity's Find also takes a
		/// path with '/' between names.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.objects.Find(g => g.Live && g.name == name);

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			EngineHost.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.type != null && !r.type.IsAbstract && !r.type.IsInterface && GetComponent(r.type) == null)
					AddComponent(r.type);
			Component c = Attach(type);
			EngineHost.Sync(new[] { c });
			return c;
		}

		internal Component Attach(Type type) => Attach((Component)Activator.CreateInstance(type, true));

		private Component Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			EngineHost.comps.Add(c);
			return c;
		}

		internal Component GetComponent(Type type) => comps.Find(c => !c.destroyed && type.IsInstanceOfType(c));

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (!c.destroyed && c is T t)
					return t;
			return default;
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy)
				return;
			foreach (Component c in g.comps)
				if (!c.destroyed && c is T t)
					list.Add(t);
			foreach (Transform k in g.transform.kids.ToArray())
				Collect(k.gameObject, list, includeInactive);
		}

		public void SendMessage(string methodName) => Send(methodName, false, null, 0);

		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, false, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, true, value, options);

		private void Send(string name, bool hasValue, object value, SendMessageOptions options)
		{
			bool any = false;
			if (Live)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
						any |= EngineHost.Invoke(mb, name, hasValue, value);
			if (!any && options != SendMessageOptions.DontRequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
