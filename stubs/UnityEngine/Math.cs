// Stand-in for the Unity engine (UnityEngine): vectors, rotations, colours, layer masks and random numbers.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		internal Vector2(float x, float y) => (this.x, this.y) = (x, y);

		public static Vector2 zero => new Vector2(0, 0);

		public float sqrMagnitude => x * x + y * y;

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 one => new Vector3(1, 1, 1);

		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float SqrMagnitude(Vector3 a) => a.x * a.x + a.y * a.y + a.z * a.z;

		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(SqrMagnitude(a - b));

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float len = (float)Math.Sqrt(SqrMagnitude(d));
			return len <= maxDistanceDelta || len == 0 ? target : current + d * (maxDistanceDelta / len);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

		private static float Div(float a, float b) => b == 0 ? 0 : a / b;

		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		internal Vector3 normalized
		{
			get
			{
				float len = (float)Math.Sqrt(SqrMagnitude(this));
				return len > 1e-5f ? this * (1 / len) : zero;
			}
		}
	}

	public struct Quaternion
	{
		internal float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Euler(Vector3 euler)
		{
			Quaternion Axis(float deg, int axis)
			{
				double h = deg * Math.PI / 360;
				float s = (float)Math.Sin(h), c = (float)Math.Cos(h);
				return new Quaternion(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, c);
			}
			return Mul(Mul(Axis(euler.y, 1), Axis(euler.x, 0)), Axis(euler.z, 2));
		}

		private bool IsZero => x == 0 && y == 0 && z == 0 && w == 0;

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			// A zero quaternion, such as default(Quaternion), acts as the identity here, whereas
			// in Unity a product with it is zero.
			if (a.IsZero || b.IsZero)
				return a.IsZero ? b : a;
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Conj(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		/// <summary>v + 2w(q x v) + 2 q x (q x v), not normalised, so a zero quaternion leaves v as it is.</summary>
		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		internal Vector3 ToEuler()
		{
			if (IsZero)
				return Vector3.zero;
			double m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), m12 = 2 * (y * z - w * x);
			double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - w * y), m00 = 1 - 2 * (y * y + z * z);
			double ex = Math.Asin(Math.Clamp(-m12, -1, 1)), ey, ez;
			if (Math.Abs(m12) < 0.99999)
			{
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				ey = Math.Atan2(-m20, m00);
				ez = 0;
			}
			float Deg(double r) => (float)((r * 180 / Math.PI % 360 + 360) % 360);
			return new Vector3(Deg(ex), Deg(ey), Deg(ez));
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color white => new Color(1, 1, 1, 1);
	}

	public struct Color32
	{
		/// <summary>
		/// Unlike Unity, r, g and b are internal here, so game code can't read or set them; only a
		/// and the conversions are public.
		/// </summary>
		internal byte r, g, b;
		public byte a;

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

		public static implicit operator Color32(Color c) => new Color32 { r = Byte(c.r), g = Byte(c.g), b = Byte(c.b), a = Byte(c.a) };

		private static byte Byte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
	}

	public struct LayerMask
	{
		private int mask;

		public int value
		{
			get => mask;
			set => mask = value;
		}

		public static implicit operator int(LayerMask mask) => mask.mask;

		public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		private static int s;
		/// <summary>
		/// For a given seed these values come from System.Random, so they don't match the sequence
		/// Unity gives for the same seed.
		/// </summary>
		private static System.Random rng = new System.Random(0);

		public static int seed
		{
			get => s;
			set
			{
				s = value;
				rng = new System.Random(value);
			}
		}

		/// <summary>Uniform in [0, 1], both ends included.</summary>
		public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;

		public static float Range(float min, float max) => min + value * (max - min);
	}
}
