// Stand-in for the PoolManager plug-in (Path-o-logical Games; global namespace, as src/ uses it),
// written for this port: it is NOT the plug-in's code. The host makes pools with StandIn.Pools.Create
// (a plain scene GameObject "<name>Pool", NOT DontDestroyOnLoad: a scene load drops it, and its name
// then answers as missing until the next scene's builder creates it again) and gives them prefabs with
// StandIn.Pools.AddPrefab (made an engine prefab: out of the scene, so GameObject.Find and `show` skip
// it; the active flags of its parts are remembered). Spawn reuses a despawned instance of that prefab
// or clones the prefab (Object.Instantiate, named like the prefab), parents it under the pool, places
// it (at the prefab's local position, or at the given world position and rotation), sets its parts'
// active flags as the prefab's and activates it, then returns its Transform. Despawn parents it back
// under the pool and deactivates it; DespawnAll despawns every live instance of the pool.
using System.Collections.Generic;
using UnityEngine;

public class PoolManager
{
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
	internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	public SpawnPool this[string key]
	{
		get
		{
			SpawnPool p;
			if (pools.TryGetValue(key, out p) && p != null) return p;
			Debug.LogError("PoolManager: no pool named " + key);
			return null;
		}
	}
}

public class PrefabsDict
{
	internal readonly Dictionary<string, Transform> items = new Dictionary<string, Transform>();

	public Transform this[string key]
	{
		get
		{
			Transform t;
			if (items.TryGetValue(key, out t) && t != null) return t;
			Debug.LogError("PoolManager: no prefab named " + key);
			return null;
		}
	}
}

public class SpawnPool : MonoBehaviour
{
	readonly PrefabsDict _prefabs = new PrefabsDict();
	// prefab -> active flag of each of its parts, by path of names below the prefab ("" is the prefab)
	internal readonly Dictionary<Transform, Dictionary<string, bool>> flags = new Dictionary<Transform, Dictionary<string, bool>>();
	// instance -> its prefab; `live` holds the spawned (not despawned) ones
	readonly List<KeyValuePair<Transform, Transform>> instances = new List<KeyValuePair<Transform, Transform>>();
	readonly HashSet<Transform> live = new HashSet<Transform>();

	public PrefabsDict prefabs { get { return _prefabs; } }

	public Transform Spawn(Transform prefab)
	{
		Transform t = Take(prefab);
		t.localPosition = prefab.localPosition;
		t.localRotation = prefab.localRotation;
		return Wake(prefab, t);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		Transform t = Take(prefab);
		t.position = pos;
		t.rotation = rot;
		return Wake(prefab, t);
	}

	public void Despawn(Transform xform)
	{
		if (xform == null || !live.Remove(xform))
		{
			Debug.LogWarning("SpawnPool " + name + ": " + (xform == null ? "null" : xform.name) + " was not spawned here");
			return;
		}
		xform.parent = transform;
		xform.gameObject.SetActiveRecursively(false);
	}

	public void DespawnAll()
	{
		instances.RemoveAll(i => i.Key == null);
		foreach (KeyValuePair<Transform, Transform> i in instances.ToArray())
			if (live.Contains(i.Key)) Despawn(i.Key);
	}

	Transform Take(Transform prefab)
	{
		instances.RemoveAll(i => i.Key == null);
		Transform t = null;
		foreach (KeyValuePair<Transform, Transform> i in instances)
			if (i.Value == prefab && !live.Contains(i.Key)) { t = i.Key; break; }
		if (t == null)
		{
			GameObject go = (GameObject)Object.Instantiate(prefab.gameObject);
			go.name = prefab.name;
			t = go.transform;
			instances.Add(new KeyValuePair<Transform, Transform>(t, prefab));
		}
		live.Add(t);
		t.parent = transform;
		t.localScale = prefab.localScale;
		return t;
	}

	// Activates the instance's parts as the prefab's were, the deepest first.
	Transform Wake(Transform prefab, Transform t)
	{
		Dictionary<string, bool> f;
		if (!flags.TryGetValue(prefab, out f)) f = new Dictionary<string, bool>();
		List<KeyValuePair<string, Transform>> parts = new List<KeyValuePair<string, Transform>>();
		Walk(t, "", parts);
		for (int i = parts.Count - 1; i > 0; i--)
		{
			bool on;
			if (f.TryGetValue(parts[i].Key, out on)) parts[i].Value.gameObject.active = on;
		}
		t.gameObject.active = true;
		return t;
	}

	internal static void Walk(Transform t, string path, List<KeyValuePair<string, Transform>> parts)
	{
		parts.Add(new KeyValuePair<string, Transform>(path, t));
		foreach (Transform c in t) Walk(c, path + "/" + c.name, parts);
	}
}

namespace StandIn
{
	// Host hooks for PoolManager.
	public static class Pools
	{
		// A new pool GameObject "<poolName>Pool" with a SpawnPool, registered as PoolManager.Pools[poolName]
		// (replacing an earlier pool of that name). A scene object: not kept across scene loads.
		public static SpawnPool Create(string poolName)
		{
			SpawnPool p = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			PoolManager.Pools.pools[poolName] = p;
			return p;
		}

		// Makes `prefab` the pool's prefab of that name: taken out of the scene (Engine.Prefab) with its
		// root deactivated, so that clones wake only once placed.
		public static void AddPrefab(SpawnPool pool, Transform prefab)
		{
			List<KeyValuePair<string, Transform>> parts = new List<KeyValuePair<string, Transform>>();
			SpawnPool.Walk(prefab, "", parts);
			Dictionary<string, bool> f = new Dictionary<string, bool>();
			foreach (KeyValuePair<string, Transform> p in parts) f[p.Key] = p.Value.gameObject.activeSelf;
			pool.flags[prefab] = f;
			Engine.Prefab(prefab.gameObject);
			prefab.gameObject.SetActive(false);
			pool.prefabs.items[prefab.name] = prefab;
		}

		// For tests: forget every pool.
		public static void Clear() { PoolManager.Pools.pools.Clear(); }
	}
}
