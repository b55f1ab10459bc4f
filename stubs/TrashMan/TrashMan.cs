// Stand-in for prime31's TrashMan GameObject pool. spawn takes an object kept from an earlier despawn of the same
// prefab, or instantiates the prefab; despawn deactivates the object and keeps it for reuse (an object TrashMan did
// not spawn is destroyed); despawnAfterDelay waits on the simulated clock. Each prefab gets a recycle bin on first use.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
	static TrashMan instance;
	readonly Dictionary<GameObject, TrashManRecycleBin> bins = new Dictionary<GameObject, TrashManRecycleBin>();
	readonly Dictionary<GameObject, TrashManRecycleBin> spawned = new Dictionary<GameObject, TrashManRecycleBin>();

	void Awake()
	{
		instance = this;
	}

	// Kept across scene loads; made on first need (again after a reset destroyed it).
	static TrashMan Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("TrashMan");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TrashMan>();
			}
			return instance;
		}
	}

	public static void manageRecycleBin(TrashManRecycleBin recycleBin)
	{
		Instance.bins[recycleBin.prefab] = recycleBin;
	}

	public static GameObject spawn(GameObject go, Vector3? position = null)
	{
		TrashMan tm = Instance;
		TrashManRecycleBin bin;
		if (!tm.bins.TryGetValue(go, out bin)) {
			bin = new TrashManRecycleBin { prefab = go };
			tm.bins[go] = bin;
		}
		GameObject obj = bin.Take();
		tm.spawned[obj] = bin;
		if (position.HasValue) obj.transform.position = position.Value;
		obj.SetActive(true);
		return obj;
	}

	public static void despawn(GameObject go)
	{
		TrashMan tm = Instance;
		TrashManRecycleBin bin;
		if (tm.spawned.TryGetValue(go, out bin)) {
			tm.spawned.Remove(go);
			bin.Keep(go);
		} else {
			Destroy(go);
		}
	}

	public static void despawnAfterDelay(GameObject go, float delayInSeconds)
	{
		Instance.StartCoroutine(DespawnLater(go, delayInSeconds));
	}

	static IEnumerator DespawnLater(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (go != null) despawn(go);
	}
}

public sealed class TrashManRecycleBin
{
	public GameObject prefab;
	readonly Stack<GameObject> kept = new Stack<GameObject>();

	internal GameObject Take()
	{
		while (kept.Count > 0) {
			GameObject go = kept.Pop();
			if (go != null) return go;   // one destroyed meanwhile (with its scene) is passed over
		}
		return Object.Instantiate(prefab);
	}

	internal void Keep(GameObject go)
	{
		go.SetActive(false);
		kept.Push(go);
	}
}
