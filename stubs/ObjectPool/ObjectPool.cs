// Stand-in for the ObjectPool component pool: after CreatePool(prefab), Spawn reuses an object Recycle kept
// (deactivated) or instantiates the prefab; Recycle of an object not spawned from a pool destroys it.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<Component, Stack<Component>> pools = new Dictionary<Component, Stack<Component>>();
	static readonly Dictionary<Component, Component> prefabOf = new Dictionary<Component, Component>();

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if (!pools.ContainsKey(prefab)) pools[prefab] = new Stack<Component>();
	}

	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		Stack<Component> pool;
		Component obj = null;
		bool pooled = pools.TryGetValue(prefab, out pool);
		while (pooled && obj == null && pool.Count > 0) obj = pool.Pop();
		if (obj == null) obj = Object.Instantiate(prefab.gameObject, position, rotation).GetComponent<T>();
		if (pooled) prefabOf[obj] = prefab;
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.gameObject.SetActive(true);
		return (T)obj;
	}

	public static void Recycle<T>(T obj) where T : Component
	{
		Component prefab;
		if (prefabOf.TryGetValue(obj, out prefab)) {
			prefabOf.Remove(obj);
			obj.gameObject.SetActive(false);
			pools[prefab].Push(obj);
		} else {
			Object.Destroy(obj.gameObject);
		}
	}

	// How many recycled objects wait in the prefab's pool.
	public static int Count<T>(T prefab) where T : Component
	{
		Stack<Component> pool;
		return pools.TryGetValue(prefab, out pool) ? pool.Count : 0;
	}
}
