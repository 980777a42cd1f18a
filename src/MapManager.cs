/*
 * Reads mission layouts from JSON text assets and spawns obstacles and walls through SmartPool.
 * LoadData must run before ActiveMissionMap or GetListObject, because they read the tag-to-objects
 * dictionary it fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
{
    public List<TextAsset> missionTextAssets;
    public int currentMissionTest = 1;// don't remove
    public bool isTest;

    Dictionary<string, List<JsonObjectStruct>> datasObjectSpawnInMissison = new Dictionary<string, List<JsonObjectStruct>>();

    private Stack<GameObject> stackEnemyObj;

    private ResouresManager resourceManager;

    GameObject objCached;

    void Awake()
    {
        resourceManager = FindObjectOfType<ResouresManager>();
    }

    /// <summary>
    /// mission is 1-based, so mission 1 reads the first asset. An out-of-range mission logs an
    /// error and leaves the dictionary empty.
    /// </summary>
    public void LoadData(int mission)
    {
        datasObjectSpawnInMissison.Clear();
        if (mission > missionTextAssets.Count)
        {
            Debug.LogError("Can not load asset data!");
            return;
        }

        // The data is JSON nested inside strings: each tag entry and each object entry is parsed
        // again.
        JsonDataStruct data = JsonUtility.FromJson<JsonDataStruct>(missionTextAssets[mission - 1].ToString());

        for (int i = 0; i < data.listTagsJson.Count; i++)
        {
            JsonTagStruct temp = JsonUtility.FromJson<JsonTagStruct>(data.listTagsJson[i]);
            // Tags with no objects are skipped, so GetListObject returns null for them.
            if (temp.listObjJsons.Count != 0)
            {
                List<JsonObjectStruct> objDatastemp = new List<JsonObjectStruct>();
                for (int j = 0; j < temp.listObjJsons.Count; j++)
                {
                    objDatastemp.Add(JsonUtility.FromJson<JsonObjectStruct>(temp.listObjJsons[j]));
                }
                // Dictionary.Add throws if a tag appears twice in one mission file.
                datasObjectSpawnInMissison.Add(temp.tag, objDatastemp);
            }
        }
    }

    public void ActiveMissionMap()
    {
        // Only a warning is logged; the steps below simply find no keys.
        if (datasObjectSpawnInMissison.Count == 0)
        {
            Debug.LogWarning("Data not load anything!");
        }

        if (datasObjectSpawnInMissison.ContainsKey(TagManagers.ObstacleTag))
        {
            for (int i = 0; i < datasObjectSpawnInMissison[TagManagers.ObstacleTag].Count; i++)
            {
                // Each name is mapped to a prefab by ResouresManager, then spawned from the pool
                // at its stored position.
                objCached = resourceManager.GetObstacle(datasObjectSpawnInMissison[TagManagers.ObstacleTag][i].name);
                objCached = SmartPool.Spawn(objCached, datasObjectSpawnInMissison[TagManagers.ObstacleTag][i].postion, Quaternion.identity);
            }
        }


        if (datasObjectSpawnInMissison.ContainsKey(TagManagers.WallTag))
        {
            for (int i = 0; i < datasObjectSpawnInMissison[TagManagers.WallTag].Count; i++)
            {
                objCached = resourceManager.GetWall(datasObjectSpawnInMissison[TagManagers.WallTag][i].name);
                objCached = SmartPool.Spawn(objCached, datasObjectSpawnInMissison[TagManagers.WallTag][i].postion, Quaternion.identity);
                // Every wall gets its sorting order from SpriteOrderManager, one request per wall.
                objCached.GetComponentInChildren<SpriteRenderer>().sortingOrder = SpriteOrderManager.Instance.RequestSortingLayerWall();
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null when the tag is absent.
    /// </summary>
    public List<JsonObjectStruct> GetListObject(string tagName)
    {
        if (datasObjectSpawnInMissison.ContainsKey(tagName))
        {
            return datasObjectSpawnInMissison[tagName];
        }
        return null;
    }

    /// <summary>
    /// Linear search that returns the first object with an exact name match, or null.
    /// </summary>
    GameObject GetGameObjectFromName(List<GameObject> objs, string name)
    {
        for (int i = 0; i < objs.Count; i++)
        {
            if (name == objs[i].name)
            {
                return objs[i];
            }
        }
        return null;
    }
}
