// Stand-in for the TrashMan object pool: despawned instances are deactivated and reused by spawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

public class TrashManRecycleBin
{
	public GameObject prefab;
	internal readonly Stack<GameObject> idle = new Stack<GameObject>();
}

public static class TrashMan
{
	static readonly Dictionary<GameObject, TrashManRecycleBin> bins = new Dictionary<GameObject, TrashManRecycleBin>();
	static readonly Dictionary<GameObject, TrashManRecycleBin> spawned = new Dictionary<GameObject, TrashManRecycleBin>();

	static TrashMan()
	{
		Player.Resetting += () =>
		{
			bins.Clear();
			spawned.Clear();
		};
	}

	public static void manageRecycleBin(TrashManRecycleBin recycleBin)
	{
		if (!bins.ContainsKey(recycleBin.prefab)) bins[recycleBin.prefab] = recycleBin;
	}

	// An active instance of prefab: a despawned one when the bin has any, else a new one.
	public static GameObject spawn(GameObject prefab)
	{
		TrashManRecycleBin bin;
		if (!bins.TryGetValue(prefab, out bin))
		{
			bin = new TrashManRecycleBin { prefab = prefab };
			bins[prefab] = bin;
		}
		while (bin.idle.Count > 0)
		{
			GameObject go = bin.idle.Pop();
			if (go == null) continue;
			go.SetActive(true);
			return go;
		}
		GameObject instance = Object.Instantiate(prefab);
		spawned[instance] = bin;
		return instance;
	}

	// Objects that TrashMan did not spawn are destroyed.
	public static void despawn(GameObject go)
	{
		TrashManRecycleBin bin;
		if (!spawned.TryGetValue(go, out bin))
		{
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		bin.idle.Push(go);
	}
}
