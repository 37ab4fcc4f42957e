// Replacement for the object pool extensions the game uses (global ObjectPoolExtensions:
// CreatePool, Spawn, Recycle on GameObjects and components). It really pools: Spawn places an
// object at the root and at its position before activating it, reusing a recycled one when the
// prefab has a pool and instantiating otherwise; Recycle deactivates a pooled object and keeps it
// under a hidden "ObjectPool" object, and destroys an object that belongs to no pool. The pool
// object is an ordinary scene object, so a scene load clears what it keeps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools of prefab copies, keyed by prefab.
/// </summary>
public static class ObjectPoolExtensions
{
    private static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
    private static GameObject holder;

    public static void CreatePool<T>(this T prefab) where T : Component
    {
        prefab.gameObject.CreatePool();
    }

    public static void CreatePool(this GameObject prefab)
    {
        foreach (GameObject gone in pooled.Keys.Where(p => p == null).ToList())
        {
            pooled.Remove(gone);
        }
        foreach (GameObject gone in spawned.Keys.Where(o => o == null).ToList())
        {
            spawned.Remove(gone);
        }
        if (!pooled.ContainsKey(prefab))
        {
            pooled[prefab] = new List<GameObject>();
        }
    }

    public static T Spawn<T>(this T prefab) where T : Component
    {
        return prefab.gameObject.Spawn().GetComponent<T>();
    }

    public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
    {
        return prefab.gameObject.Spawn(position).GetComponent<T>();
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        return prefab.Spawn(prefab.transform.position);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        List<GameObject> pool;
        GameObject obj = null;
        if (pooled.TryGetValue(prefab, out pool))
        {
            pool.RemoveAll(o => o == null);
            if (pool.Count > 0)
            {
                obj = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
        }
        if (obj == null)
        {
            // A copy made under the inactive holder stays asleep until it is placed.
            obj = Object.Instantiate(prefab, Holder().transform);
            if (pool != null)
            {
                spawned[obj] = prefab;
            }
        }
        obj.SetActive(false);
        obj.transform.SetParent(null, false);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        obj.gameObject.Recycle();
    }

    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        if (obj == null)
        {
            return;
        }
        if (!spawned.TryGetValue(obj, out prefab) || prefab == null || !pooled.ContainsKey(prefab))
        {
            spawned.Remove(obj);
            Object.Destroy(obj);
            return;
        }
        List<GameObject> pool = pooled[prefab];
        if (pool.Contains(obj))
        {
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(Holder().transform, false);
        pool.Add(obj);
    }

    /// <summary>
    /// The inactive object that keeps recycled objects, made again after a scene load.
    /// </summary>
    private static GameObject Holder()
    {
        if (holder == null)
        {
            holder = new GameObject("ObjectPool");
            holder.SetActive(false);
        }
        return holder;
    }
}
