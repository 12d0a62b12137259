// Stand-in for the HOTween 1.x tweening library: property tweens driven by the engine's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutBack, EaseInBack, EaseInExpo }

	public enum LoopType { Restart, YoyoInverse }

	public class TweenEvent
	{
		internal TweenEvent() { }
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType? ease;
		internal int loops = 1;
		internal LoopType loopType;
		internal float delay;
		internal Action onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }

		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			// A loop count of -1 becomes 1 here, so the tween plays once, unlike HOTween, where -1
			// loops forever.
			loops = Math.Max(1, p_loops);
			loopType = p_loopType;
			return this;
		}

		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function == null ? null : new Action(p_function);
			return this;
		}
	}

	/// <summary>The callback-with-data overload as an extension, so `OnComplete(delegate { ... })` binds to the instance overload.</summary>
	public static class TweenParmsCompat
	{
		public static TweenParms OnComplete(this TweenParms parms, TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			// The extra parameters are dropped and the callback gets an empty TweenEvent, unlike
			// HOTween, which passes them to it through the event's parms.
			parms.onComplete = p_function == null ? null : () => p_function(new TweenEvent());
			return parms;
		}
	}

	public abstract class ABSTweenComponent
	{
		internal bool killed;

		public bool isComplete { get; internal set; }

		public void Kill() => killed = true;
	}

	public class Tweener : ABSTweenComponent
	{
		private sealed class Channel
		{
			public MemberInfo member;
			public object from, to;
		}

		private readonly object target;
		private readonly float duration;
		private readonly TweenParms parms;
		private readonly List<Channel> channels = new List<Channel>();
		private float elapsed;
		private bool started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		/// <summary>Advances by dt; returns false once the tween is finished or dead.</summary>
		internal bool Advance(float dt)
		{
			if (killed || isComplete)
				return false;
			if (target == null || (target is UnityEngine.Object uo && uo == null))
			{
				killed = true;
				return false;
			}
			elapsed += dt;
			float p = elapsed - parms.delay;
			if (p < 0f)
				return true;
			if (!started)
				Startup();
			float total = duration * parms.loops;
			bool done = p >= total - 1e-5f;
			int pass = done ? parms.loops - 1 : (int)(p / duration);
			float t = done ? 1f : Math.Clamp((p - pass * duration) / duration, 0f, 1f);
			float e = EaseValue(t);
			if (parms.loopType == LoopType.YoyoInverse && pass % 2 == 1)
				e = 1f - e;
			foreach (Channel c in channels)
				SetValue(c.member, Interpolate(c.from, c.to, e));
			if (!done)
				return true;
			isComplete = true;
			try
			{
				parms.onComplete?.Invoke();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
			}
			return false;
		}

		private void Startup()
		{
			started = true;
			Type type = target.GetType();
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				MemberInfo m = (MemberInfo)type.GetProperty(prop.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					?? type.GetField(prop.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				object from = m is PropertyInfo pi ? pi.GetValue(target) : (m as FieldInfo)?.GetValue(target);
				// Only float, Vector3, Color and Quaternion members can be tweened here; any
				// other, such as an int or a Vector2, is logged and skipped, while HOTween has
				// plugins for those types.
				if (from == null || prop.Value == null || Interpolate(from, prop.Value, 0f) == null)
				{
					Debug.LogError("HOTween: cannot tween " + prop.Key + " of " + type.Name);
					continue;
				}
				channels.Add(new Channel { member = m, from = from, to = prop.Value });
			}
		}

		private void SetValue(MemberInfo m, object value)
		{
			if (m is PropertyInfo pi)
				pi.SetValue(target, value);
			else
				((FieldInfo)m).SetValue(target, value);
		}

		private float EaseValue(float t)
		{
			const float s = 1.70158f;
			switch (parms.ease)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
				case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				default: return -t * (t - 2f);
			}
		}

		private static float Lerp(float a, float b, float t) => a + (b - a) * t;

		private static object Interpolate(object a, object b, float t)
		{
			switch (a)
			{
				case float f when b is float g: return Lerp(f, g, t);
				case Vector3 v when b is Vector3 w: return new Vector3(Lerp(v.x, w.x, t), Lerp(v.y, w.y, t), Lerp(v.z, w.z, t));
				case Color c when b is Color d: return new Color(Lerp(c.r, d.r, t), Lerp(c.g, d.g, t), Lerp(c.b, d.b, t), Lerp(c.a, d.a, t));
				case Quaternion q when b is Quaternion r: return Slerp(q, r, t);
				default: return null;
			}
		}

		private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				double theta = Math.Acos(dot), sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1 - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
		}
	}

	public static class HOTween
	{
		private static readonly List<Tweener> tweens = new List<Tweener>();

		static HOTween()
		{
			EngineHost.Ticking += Update;
			EngineHost.Resetting += () => tweens.Clear();
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms ?? new TweenParms());
			tweens.Add(t);
			return t;
		}

		private static void Update(float dt)
		{
			foreach (Tweener t in tweens.ToArray())
				if (!t.Advance(dt))
					tweens.Remove(t);
		}
	}
}
