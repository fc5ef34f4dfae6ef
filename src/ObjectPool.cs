using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses inactive instances per prefab. Instances spawned here go back with Recycle; anything else
/// handed to Recycle is destroyed.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Transform parent)
    {
        List<GameObject> pool;
        if (!pooled.TryGetValue(prefab, out pool)) pooled[prefab] = pool = new List<GameObject>();
        // Instances destroyed while pooled (for example by a scene change) are dropped.
        pool.RemoveAll(o => o == null);

        GameObject obj;
        if (pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            obj.transform.SetParent(parent, false);
        }
        else
        {
            obj = Object.Instantiate(prefab, parent);
        }
        spawned[obj] = prefab;
        obj.SetActive(true);
        return obj;
    }

    internal static void Recycle(GameObject obj)
    {
        GameObject prefab;
        if (!spawned.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        spawned.Remove(obj);
        obj.SetActive(false);
        obj.transform.SetParent(null, false);
        pooled[prefab].Add(obj);
    }
}
