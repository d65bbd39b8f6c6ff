// Stand-in for the ObjectPool library: Spawn reuses an inactive copy of a prefab (any GameObject, scene objects too) or instantiates one; Recycle deactivates (a pooled copy also leaves its parent).
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> copies = new Dictionary<GameObject, List<GameObject>>();
	static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();

	static List<GameObject> CopiesOf(GameObject prefab)
	{
		List<GameObject> list;
		if (!copies.TryGetValue(prefab, out list))
		{
			list = new List<GameObject>();
			copies[prefab] = list;
		}
		list.RemoveAll(o => o == null);
		return list;
	}

	public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
	{
		List<GameObject> list = CopiesOf(prefab);
		GameObject obj = list.Find(o => !o.activeSelf);
		if (obj == null)
		{
			obj = (GameObject)Object.Instantiate(prefab, position, rotation);
			list.Add(obj);
			pooled.Add(obj);
		}
		Transform t = obj.transform;
		t.parent = parent;
		t.localPosition = position;
		t.localRotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) { return Spawn(prefab, null, position, rotation); }
	public static GameObject Spawn(GameObject prefab, Vector3 position) { return Spawn(prefab, null, position, Quaternion.identity); }
	public static GameObject Spawn(GameObject prefab) { return Spawn(prefab, null, Vector3.zero, Quaternion.identity); }

	public static T Spawn<T>(T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component
	{
		return Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
	}

	public static void Recycle(GameObject obj)
	{
		if (obj == null) return;
		if (pooled.Contains(obj)) obj.transform.parent = null;
		obj.SetActive(false);
	}

	public static int CountSpawned(GameObject prefab)
	{
		return CopiesOf(prefab).FindAll(o => o.activeSelf).Count;
	}
}

public static class ObjectPoolExtensions
{
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) { return ObjectPool.Spawn(prefab, position, rotation); }
	public static GameObject Spawn(this GameObject prefab, Vector3 position) { return ObjectPool.Spawn(prefab, position); }
	public static GameObject Spawn(this GameObject prefab) { return ObjectPool.Spawn(prefab); }
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component { return ObjectPool.Spawn(prefab, null, position, rotation); }
	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component { return ObjectPool.Spawn(prefab, null, position, Quaternion.identity); }
	public static void Recycle(this GameObject obj) { ObjectPool.Recycle(obj); }
}
