// Stand-in for UnityEngine.GameObject: components, activation with Awake/OnEnable/OnDisable, lookup by name and tag, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}

	public sealed class GameObject : Object
	{
		internal static int suspendAwake;
		internal readonly List<Component> components = new List<Component>();
		bool m_Active = true;
		internal bool keepOnLoad;
		internal bool asset;
		/// <summary>
		/// This stub accepts any string as a tag, and CompareTag and the tag searches only compare
		/// strings. Unity throws when a tag is assigned or looked up that is not defined in its tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			suspendAwake++;
			AddComponent(typeof(Transform));
			suspendAwake--;
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return components.Count > 0 ? components[0] as Transform : null; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || asset || !m_Active) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) Propagate(this, !was, true);
		}

		internal static void Propagate(GameObject go, bool now, bool root = false)
		{
			if (!go.m_Active && !root) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (now) { Wake(c); Enable(c); }
				else
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && c.awoken) mb.Shutdown(false);
				}
			}
			foreach (Transform child in go.transform.ChildList()) Propagate(child.gameObject, now);
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || suspendAwake > 0) return;
			c.awoken = true;
			c.OnEngineAwake();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) MonoBehaviour.CallMessage(mb, "Awake", null, false);
		}

		static void Enable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) MonoBehaviour.CallMessage(mb, "OnEnable", null, false);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = Type.GetType(className);
			if (t == null)
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if ((t = a.GetType(className)) != null) break;
			return t == null ? null : AddComponent(t);
		}

		public Component AddComponent(Type type)
		{
			if (type == null) return null;
			if (typeof(Transform).IsAssignableFrom(type) && transform != null)
			{
				if (type.IsInstanceOfType(transform)) return transform;
				Transform nt = (Transform)Activator.CreateInstance(type, true);
				nt.m_GameObject = this;
				transform.ReplaceWith(nt);
				components[0] = nt;
				return nt;
			}
			if (suspendAwake == 0)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
						if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			if (type.Assembly != typeof(GameObject).Assembly) Object.FillSerialized(c, 0);
			c.m_GameObject = this;
			components.Add(c);
			if (activeInHierarchy) { Wake(c); Enable(c); }
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) r.Add((T)(object)c);
			return r.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			return r.ToArray();
		}

		void Collect<T>(List<T> into, Type type, bool includeInactive, bool down, bool first)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (c.destroyed || !(type == null ? c is T : type.IsInstanceOfType(c))) continue;
				into.Add((T)(object)c);
				if (first) return;
			}
			if (down)
				foreach (Transform child in transform.ChildList())
				{
					if (first && into.Count > 0) return;
					child.gameObject.Collect(into, type, includeInactive, true, first);
				}
			else if (transform.parent != null && !(first && into.Count > 0))
				transform.parent.gameObject.Collect(into, type, includeInactive, false, first);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			Collect(r, null, includeInactive, true, true);
			return r.Count > 0 ? r[0] : default(T);
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(r, type, includeInactive, true, true);
			return r.Count > 0 ? r[0] : null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			Collect(r, null, includeInactive, true, false);
			return r.ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(r, type, includeInactive, true, false);
			return r.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			List<T> r = new List<T>();
			Collect(r, null, false, false, true);
			return r.Count > 0 ? r[0] : default(T);
		}
		public Component GetComponentInParent(Type type)
		{
			List<Component> r = new List<Component>();
			Collect(r, type, false, false, true);
			return r.Count > 0 ? r[0] : null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			Collect(r, null, includeInactive, false, false);
			return r.ToArray();
		}

		internal static IEnumerable<GameObject> All()
		{
			foreach (Object o in live.ToArray()) if (o is GameObject && !o.destroyed) yield return (GameObject)o;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in All())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in All()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in All()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in All()) if (go.tag == tag && go.activeInHierarchy) r.Add(go);
			return r.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// This stub makes only a named object with a Transform. Unity's primitive also gets a
			// mesh filter, a mesh renderer and a collider.
			return new GameObject(type.ToString());
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }

		void SendMessage(string methodName, object value, SendMessageOptions options, bool hasArg)
		{
			if (!Deliver(methodName, value, hasArg) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value, bool hasArg)
		{
			if (!activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && MonoBehaviour.CallMessage(mb, methodName, value, hasArg)) found = true;
			}
			return found;
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			for (Transform t = transform; t != null; t = t.parent) found |= t.gameObject.Deliver(methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = Broadcast(methodName, parameter);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool found = Deliver(methodName, parameter, parameter != null);
			foreach (Transform child in transform.ChildList()) found |= child.gameObject.Broadcast(methodName, parameter);
			return found;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.ChildList()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.Shutdown(true);
			}
			destroyed = true;
			transform.DetachFromParent();
			foreach (Component c in components.ToArray()) { c.destroyed = true; Component.all.Remove(c); live.Remove(c); }
			base.DestroyNow();
		}

		internal GameObject CloneHierarchy(Dictionary<object, object> map, Transform parent)
		{
			suspendAwake++;
			GameObject go = new GameObject(name);
			go.m_Active = m_Active;
			go.tag = tag;
			go.layer = layer;
			go.isStatic = isStatic;
			map[this] = go;
			if (transform.GetType() != typeof(Transform)) go.AddComponent(transform.GetType());
			map[transform] = go.transform;
			go.transform.CopyLocal(transform);
			if (parent != null) go.transform.SetParent(parent, false);
			for (int i = 1; i < components.Count; i++)
			{
				Component c = components[i];
				if (c.destroyed) continue;
				Component cc = go.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)cc).SetEnabledSilently(((Behaviour)c).enabled);
				map[c] = cc;
			}
			suspendAwake--;
			foreach (Transform child in transform.ChildList()) child.gameObject.CloneHierarchy(map, go.transform);
			return go;
		}

		internal void ActivateCopy()
		{
			if (activeInHierarchy) Propagate(this, true);
		}
	}

	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
}
