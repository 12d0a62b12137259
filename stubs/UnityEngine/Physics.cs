// Stand-in for the Unity engine (UnityEngine): the top-down camera, box colliders and raycasts.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		internal Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

		public Vector3 origin { get; }

		public Vector3 direction { get; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }

		public Vector3 point { get; internal set; }
	}

	public class Collider : Component
	{
		[SerializeField]
		internal bool on = true;

		public bool enabled
		{
			get => on;
			set => on = value;
		}

		/// <summary>Slab test against the box centred on the transform, sized by its lossy scale.</summary>
		internal bool Hit(Vector3 o, Vector3 d, out float enter)
		{
			// Rotation and collider shape are ignored, so every collider is an axis-aligned box,
			// while Unity uses the collider's own shape, size and centre.
			Vector3 c = transform.position, s = transform.lossyScale;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, cc = { c.x, c.y, c.z }, hh = { Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2 };
			float lo = float.NegativeInfinity, hi = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float min = cc[i] - hh[i] - oo[i], max = cc[i] + hh[i] - oo[i];
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (min > 0 || max < 0)
						lo = float.PositiveInfinity;
					continue;
				}
				float t1 = min / dd[i], t2 = max / dd[i];
				lo = Math.Max(lo, Math.Min(t1, t2));
				hi = Math.Min(hi, Math.Max(t1, t2));
			}
			enter = lo;
			return lo <= hi && lo >= 0;
		}
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// Moves straight through everything and returns no flags, while Unity's Move stops or
		/// slides at colliders.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return 0;
		}
	}

	public class Rigidbody : Component
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			direction = direction.normalized;
			hitInfo = default;
			float best = distance;
			bool any = false;
			foreach (Component c in EngineHost.comps)
				if (c is Collider col && !col.destroyed && col.on && col.gameObject.Live && (layerMask & (1 << col.gameObject.layer)) != 0
					&& col.Hit(origin, direction, out float t) && t <= best)
				{
					best = t;
					any = true;
					hitInfo = new RaycastHit { collider = col, point = origin + direction * t };
				}
			return any;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Component c in EngineHost.comps)
					if (c is Camera cam && !cam.destroyed && cam.on && cam.gameObject.Live && cam.gameObject.tag == "MainCamera")
						return cam;
				return null;
			}
		}

		/// <summary>
		/// A fixed top-down mapping at 32 pixels a unit from the screen centre, pointing straight
		/// down, that ignores the camera's rotation and projection, unlike Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			float x = p.x + (position.x - Screen.width / 2f) / EngineHost.PixelsPerUnit, z = p.z + (position.y - Screen.height / 2f) / EngineHost.PixelsPerUnit;
			return new Ray(new Vector3(x, p.y, z), new Vector3(0, -1, 0));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) * EngineHost.PixelsPerUnit + Screen.width / 2f, (position.z - p.z) * EngineHost.PixelsPerUnit + Screen.height / 2f, p.y - position.y);
		}
	}
}
