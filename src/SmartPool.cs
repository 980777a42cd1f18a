using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns and returns pooled copies of prefabs. One ObjectPool per prefab is kept here, because
/// ObjectPool.GetPool makes a new pool on every call outside the editor. Spawned copies stay
/// children of their pool's object, so the active children are the ones in use.
/// </summary>
public static class SmartPool
{
    private static Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

    private static ObjectPool GetPool(GameObject prefab)
    {
        ObjectPool pool;
        if (!pools.TryGetValue(prefab, out pool) || pool == null)
        {
            PoolIdentify identify = prefab.GetComponent<PoolIdentify>();
            if (identify == null)
            {
                identify = prefab.AddComponent<PoolIdentify>();
            }
            pool = ObjectPool.GetPool(identify);
            pools[prefab] = pool;
        }
        return pool;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return GetPool(prefab).GetObject(position, rotation).gameObject;
    }

    /// <summary>
    /// An object that came from no pool is only deactivated.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        PoolIdentify identify = obj.GetComponent<PoolIdentify>();
        if (identify != null && identify.pool != null)
        {
            identify.pool.AddObject(identify);
        }
        else
        {
            obj.SetActive(false);
        }
    }

    public static void ReturnPool(GameObject prefab)
    {
        ObjectPool pool;
        if (pools.TryGetValue(prefab, out pool) && pool != null)
        {
            ReturnSpawned(pool);
        }
    }

    public static void ReturnPoolAll()
    {
        foreach (ObjectPool pool in pools.Values)
        {
            if (pool != null)
            {
                ReturnSpawned(pool);
            }
        }
    }

    public static void DestroyPool(GameObject prefab)
    {
        ObjectPool pool;
        if (pools.TryGetValue(prefab, out pool))
        {
            if (pool != null)
            {
                Object.Destroy(pool.gameObject);
            }
            pools.Remove(prefab);
        }
    }

    private static void ReturnSpawned(ObjectPool pool)
    {
        PoolIdentify[] spawned = pool.GetComponentsInChildren<PoolIdentify>();
        for (int i = 0; i < spawned.Length; i++)
        {
            if (spawned[i].transform.parent == pool.transform)
            {
                pool.AddObject(spawned[i]);
            }
        }
    }
}
