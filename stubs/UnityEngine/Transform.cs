// Stand-in for the Unity engine (UnityEngine): the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		public Transform parent
		{
			get => par;
			set => SetParent(value);
		}

		public Vector3 localPosition
		{
			get => lp;
			set => lp = value;
		}

		public Quaternion localRotation
		{
			get => lr;
			set => lr = value;
		}

		public Vector3 localScale
		{
			get => ls;
			set => ls = value;
		}

		public Vector3 position
		{
			get => par == null ? lp : par.ToWorld(lp);
			set => lp = par == null ? value : par.ToLocal(value);
		}

		public Quaternion rotation
		{
			get => par == null ? lr : Quaternion.Mul(par.rotation, lr);
			set => lr = par == null ? value : Quaternion.Mul(Quaternion.Conj(par.rotation), value);
		}

		public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);

		public Vector3 eulerAngles
		{
			get => rotation.ToEuler();
			set => rotation = Quaternion.Euler(value);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => lr = Quaternion.Mul(lr, Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle)));

		/// <summary>
		/// The relativeTo argument is ignored in this stub, so Space.World still rotates about the
		/// local axes, unlike Unity, which then rotates about the world axes.
		/// </summary>
		public void Rotate(Vector3 eulerAngles, Space relativeTo) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (Vector3.SqrMagnitude(d) < 1e-12f)
				return;
			double yaw = Math.Atan2(d.x, d.z), pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
			rotation = Quaternion.Euler(new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0));
		}

		public Vector3 TransformDirection(Vector3 direction) => Quaternion.Rotate(rotation, direction);

		internal Vector3 ToWorld(Vector3 p)
		{
			Vector3 r = lp + Quaternion.Rotate(lr, Vector3.Scale(ls, p));
			return par == null ? r : par.ToWorld(r);
		}

		internal Vector3 ToLocal(Vector3 w)
		{
			Vector3 q = par == null ? w : par.ToLocal(w);
			return Vector3.Div(Quaternion.Rotate(Quaternion.Conj(lr), q - lp), ls);
		}

		private void SetParent(Transform p)
		{
			if (Dead(p))
				p = null;
			if (ReferenceEquals(p, par))
				return;
			for (Transform t = p; t != null; t = t.par)
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make " + name + " a child of itself.");
					return;
				}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			rotation = wr;
			ls = p == null ? ws : Vector3.Div(ws, p.lossyScale);
			position = wp;
			EngineHost.SyncTree(gameObject);
		}
	}
}
