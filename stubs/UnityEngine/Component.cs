// Stand-in for the Unity engine (UnityEngine): components, behaviours and scripts.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, running, started;

		public GameObject gameObject => go;

		public Transform transform => go.transform;

		public Animation animation => GetComponent<Animation>();

		public AudioSource audio => GetComponent<AudioSource>();

		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() => go.GetComponent<T>();

		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => go.SendMessage(methodName);

		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[SerializeField]
		internal bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				EngineHost.Sync(new Component[] { this });
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);

		public void StopAllCoroutines() => Coroutine.StopAll(this);
	}
}
