// Stand-in for UnityEngine.Object: names, ids, destruction at the end of the frame, Instantiate by deep copy, object lookup.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every live Object in a list for ids, null checks and lookups. Destroy hands objects to
	/// the loop, while DestroyImmediate marks them destroyed at once. Instantiate clones a
	/// GameObject's hierarchy, then copies each component's serialized fields, remapping references
	/// into the copy, before activating it.
	/// </summary>
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		internal static readonly List<Object> live = new List<Object>();
		readonly int id;
		internal bool destroyed;
		string _name;

		public HideFlags hideFlags;

		public Object()
		{
			id = nextId++;
			live.Add(this);
		}

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return id; }

		public override int GetHashCode() { return id; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Loop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy a
		/// persistent asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		internal virtual void DestroyNow()
		{
			destroyed = true;
			live.Remove(this);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in live)
				if (type.IsInstanceOfType(o) && IsFindable(o)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in live)
				if (type.IsInstanceOfType(o) && IsFindable(o)) found.Add(o);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		static bool IsFindable(Object o)
		{
			if (o is GameObject) return ((GameObject)o).activeInHierarchy;
			Component c = o as Component;
			if (c != null) return c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
			return true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate<T>(original, parent, false); }

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			T copy = Instantiate<T>(original);
			Transform t = copy is GameObject ? ((GameObject)(object)copy).transform : copy is Component ? ((Component)(object)copy).transform : null;
			if (t != null) t.SetParent(parent, worldPositionStays);
			return copy;
		}

		// The copy is placed before its Awake runs, as in the engine.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation, true); }

		public static Object Instantiate(Object original) { return Copy(original, Vector3.zero, Quaternion.identity, false); }

		static Object Copy(Object original, Vector3 position, Quaternion rotation, bool place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object asset = (Object)CloneFields(original, null);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject src = go != null ? go : comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = src.CloneHierarchy(map, null);
			clone.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
			clone.ActivateCopy();
			return go != null ? (Object)clone : (Object)map[comp];
		}

		internal static object CloneFields(object original, Dictionary<object, object> map)
		{
			object copy = Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, map);
			return copy;
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		// As the engine's serializer does for a new component: serialized lists, arrays, strings and classes are never null.
		internal static void FillSerialized(object o, int depth)
		{
			// Filling stops past depth 5 here, while Unity's serializer nests up to its depth
			// limit of 10.
			if (depth > 5) return;
			for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.GetValue(o) != null || f.IsInitOnly || f.IsNotSerialized || !Serializable(ft) || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (!ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object v = Activator.CreateInstance(ft, true);
						f.SetValue(o, v);
						if (!ft.IsGenericType) FillSerialized(v, depth + 1);
					}
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A list or array whose elements are lists or arrays passes here, unlike Unity's
			// serializer, which skips such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			return t.IsValueType || t.IsSerializable || t.Assembly == typeof(Object).Assembly;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (map != null && map.TryGetValue(v, out mapped)) return mapped;
			Type vt = v.GetType();
			if (v is Object || vt.IsValueType || v is string) return v;
			if (vt.IsArray)
			{
				Array a = (Array)v;
				Array c = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
				return c;
			}
			if (v is System.Collections.IList)
			{
				System.Collections.IList c = (System.Collections.IList)Activator.CreateInstance(vt);
				foreach (object e in (System.Collections.IList)v) c.Add(Remap(e, map));
				return c;
			}
			object copy = Activator.CreateInstance(vt, true);
			// A plain class instance reached twice is copied once and shared in the clone, whereas
			// Unity's serializer gives each field its own copy.
			if (map != null) map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
