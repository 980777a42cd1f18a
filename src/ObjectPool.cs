using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Một class dùng để điều khiển việc nhặt vật phẩm
/// </summary>
public class ObjectPool : MonoBehaviour
{
    PoolIdentify prefab;
    List<PoolIdentify> availableObjects = new List<PoolIdentify>();

    /// <summary>
    /// One pool per prefab, named after it. An existing pool is looked up by name only in the
    /// editor. In a build every call makes a new pool, so callers should keep the returned one.
    /// </summary>
    public static ObjectPool GetPool(PoolIdentify prefab)
    {
        GameObject obj;
        ObjectPool pool;
        if (Application.isEditor)
        {
            obj = GameObject.Find(prefab.name + " Pool");
            if (obj)
            {
                pool = obj.GetComponent<ObjectPool>();
                if (pool)
                {
                    return pool;
                }
            }
        }

        obj = new GameObject(prefab.name + " Pool");
        // The pool and the instances parented under it survive scene loads.
        DontDestroyOnLoad(obj);
        pool = obj.AddComponent<ObjectPool>();
        pool.prefab = prefab;
        return pool;
    }

    public PoolIdentify GetObject(Vector3 position, Quaternion rotation)
    {
        PoolIdentify obj;
        int lastAvailableIndex = availableObjects.Count - 1;
        // Reuses the most recently returned object first. Either way the object is placed before
        // it wakes, so OnEnable sees where it was spawned.
        if (lastAvailableIndex >= 0)
        {
            obj = availableObjects[lastAvailableIndex];
            availableObjects.RemoveAt(lastAvailableIndex);
            obj.transform.SetPositionAndRotation(position, rotation);
            obj.gameObject.SetActive(true);
        }
        else
        {
            obj = Instantiate(prefab, position, rotation);
            obj.transform.SetParent(transform, false);
            obj.pool = this;
        }
        return obj;
    }

    /// <summary>
    /// There is no duplicate check, so returning the same object twice lets GetObject hand it out
    /// twice.
    /// </summary>
    public void AddObject(PoolIdentify obj)
    {
        obj.gameObject.SetActive(false);
        availableObjects.Add(obj);
    }
}
