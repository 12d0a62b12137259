// Stand-in for the Unity engine (UnityEngine): the base object with its null rules, Instantiate, Destroy and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent) => type = requiredComponent;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	/// <summary>Marks a non-public field that Instantiate copies (internal: the stand-ins' own fields use it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		internal bool destroyed;
		private string objName = "";

		public string name
		{
			get => this is Component c ? c.gameObject.name : objName;
			set
			{
				if (this is Component c)
					c.gameObject.name = value;
				else
					objName = value;
			}
		}

		internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object x, Object y) => Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !Dead(exists);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original)
		{
			if (Dead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g)
				return Cloner.Clone(g, out _);
			if (original is Component c)
			{
				Cloner.Clone(c.gameObject, out Dictionary<Object, Object> map);
				return map[c];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.objName = original.objName + "(Clone)";
			return copy;
		}

		/// <summary>
		/// Outside a Step the object goes at once, like DestroyImmediate, while Unity always waits
		/// until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (EngineHost.inStep)
				EngineHost.doomed.Add(obj);
			else
				EngineHost.Kill(obj);
		}

		public static void DestroyImmediate(Object obj) => EngineHost.Kill(obj);

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				found.AddRange(EngineHost.objects.FindAll(g => g.Live));
			foreach (Component c in EngineHost.comps)
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.Live)
					found.Add(c);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	/// <summary>Copies hierarchies the way Unity's serialization does (see the stand-in contract).</summary>
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> serCache = new Dictionary<Type, bool>();
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Clone(GameObject src, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = Copy(src, null, map, sources);
			foreach (Component c in sources)
				CopyFields(c, map[c], map, 0);
			root.name = src.name + "(Clone)";
			root.transform.lp = src.transform.position;
			root.transform.lr = src.transform.rotation;
			EngineHost.SyncTree(root);
			return root;
		}

		private static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name) { layer = src.layer, tag = src.tag, active = src.active };
			Transform t = g.transform, s = src.transform;
			map[src] = g;
			map[s] = t;
			(t.lp, t.lr, t.ls) = (s.lp, s.lr, s.ls);
			if (parent != null)
			{
				t.par = parent;
				parent.kids.Add(t);
			}
			foreach (Component c in src.comps.ToArray())
			{
				if (c.destroyed || c is Transform)
					continue;
				map[c] = g.Attach(c.GetType());
				sources.Add(c);
			}
			foreach (Transform k in s.kids.ToArray())
				if (!k.gameObject.destroyed)
					Copy(k.gameObject, t, map, sources);
			return g;
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Value(f.GetValue(src), map, depth));
		}

		private static object Value(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy, while Unity's serializer turns a null string,
			// array, list or serializable class field into an empty or new one.
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			if (depth > 10)
				return null;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(Value(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (IsList(t))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					r.Add(Value(e, map, depth + 1));
				return r;
			}
			bool hasCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
			object copy = hasCtor ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		private static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
				return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSer(f.FieldType)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		private static bool IsSer(Type t)
		{
			if (serCache.TryGetValue(t, out bool known))
				return known;
			bool ok;
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				ok = true;
			else if (t.IsArray || IsList(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				ok = (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSer(e);
			}
			else
				ok = t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
			return serCache[t] = ok;
		}
	}
}
