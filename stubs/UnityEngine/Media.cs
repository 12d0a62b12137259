// Stand-in for the Unity engine (UnityEngine): assets, renderers, audio and animation.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class Texture : Object
	{
		internal Texture()
		{
		}
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;

		public string text { get; }
	}

	public class Renderer : Component
	{
		[SerializeField]
		internal Material shared;
		[SerializeField]
		internal int order;
		private bool own;

		/// <summary>Like Unity, the first read gives this renderer its own copy of a shared material.</summary>
		public Material material
		{
			get
			{
				if (!own)
				{
					shared = shared == null ? new Material() : new Material { color = shared.color, name = shared.name + " (Instance)" };
					own = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				own = true;
			}
		}

		public int sortingOrder
		{
			get => order;
			set => order = value;
		}
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class AudioSource : Behaviour
	{
		[SerializeField]
		internal AudioClip clipRef;

		public AudioClip clip
		{
			get => clipRef;
			set => clipRef = value;
		}

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false once the clip ends.
		/// </summary>
		public void Play() => isPlaying = clipRef != null;

		public void Stop() => isPlaying = false;
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Does nothing, while Unity fades to the named clip.
		/// </summary>
		public void CrossFade(string animation)
		{
		}
	}
}
