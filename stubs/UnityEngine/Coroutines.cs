// Stand-in for the Unity engine (UnityEngine): coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal YieldInstruction()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		private readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private object wait;
		private double until;
		private int frame;
		private bool done, stopped;

		private Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			if (!owner.gameObject.Live || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			all.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in all)
				if (ReferenceEquals(c.owner, owner))
					c.stopped = true;
		}

		/// <summary>Resumes every coroutine whose wait is over (once per frame, after Update).</summary>
		internal static void RunDue()
		{
			foreach (Coroutine c in all.ToArray())
				if (!c.stopped && !c.done && c.Due())
					c.Advance();
			all.RemoveAll(c => c.stopped || c.done);
		}

		private bool Due()
		{
			if (frame >= EngineHost.frame)
				return false;
			switch (wait)
			{
				case WaitForSeconds _:
					return Time.now >= until - 1e-5;
				case Coroutine sub:
					return sub.done;
				case WWW www:
					return www.isDone;
				default:
					return true;
			}
		}

		private void Advance()
		{
			while (!stopped && !done)
			{
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
					more = false;
				}
				if (stopped)
					return;
				if (!more)
				{
					done = true;
					foreach (Coroutine c in all.ToArray())
						if (!c.stopped && !c.done && ReferenceEquals(c.wait, this))
							c.Advance();
					return;
				}
				object y = routine.Current;
				if (y is IEnumerator nested)
					y = owner.StartCoroutine(nested);
				(wait, frame) = (y, EngineHost.frame);
				if (y is WaitForSeconds w)
					until = Time.now + w.seconds;
				if (!(y is Coroutine sub && sub.done))
					return;
			}
		}
	}
}
