// Stand-in for the PoolManager plug-in (PathologicalGames): pools of prefabs, spawn reusing despawned copies, OnSpawned/OnDespawned.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    // The live SpawnPool components, by the name of their GameObject.
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> found = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(poolName, out pool)) throw new KeyNotFoundException("No SpawnPool named " + poolName);
                return pool;
            }
        }

        public bool TryGetValue(string poolName, out SpawnPool pool)
        {
            if (found.TryGetValue(poolName, out pool) && pool != null && pool.name == poolName) return true;
            // Pools are found on demand by scanning the loaded SpawnPool objects for a matching
            // name and then cached, unlike the plug-in, where each SpawnPool adds itself to this
            // dictionary when it awakes; a cached entry is dropped once its pool is destroyed or
            // renamed.
            pool = Array.Find(Object.FindObjectsOfType<SpawnPool>(), p => p.name == poolName);
            if (pool == null) { found.Remove(poolName); return false; }
            found[poolName] = pool;
            return true;
        }
    }

    // A pool on a GameObject named like the pool; `prefabs` holds its prefabs (inactive templates) by name.
    public class SpawnPool : MonoBehaviour
    {
        public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> spawned = new List<Transform>();
        int made;

        public Transform Spawn(string prefabName) { return Spawn(prefabs[prefabName]); }
        public Transform Spawn(Transform prefab) { return Spawn(prefab, transform); }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform inst = null;
            foreach (var pair in prefabOf)
                if (pair.Value == prefab && pair.Key != null && !spawned.Contains(pair.Key)) { inst = pair.Key; break; }
            if (inst == null)
            {
                inst = Object.Instantiate(prefab);
                inst.name = prefab.name + (++made).ToString("000");
                prefabOf[inst] = prefab;
            }
            inst.position = prefab.position;
            inst.rotation = prefab.rotation;
            inst.parent = parent;
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }

        public void Despawn(Transform instance) { Despawn(instance, transform); }

        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance)) { Debug.LogWarning(name + " did not spawn " + (instance != null ? instance.name : "null")); return; }
            instance.parent = parent;
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
        }
    }
}
