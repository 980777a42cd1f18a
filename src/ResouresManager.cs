/*
 * Loads prefabs from Resources and hands them out by name. Enemy and obstacle prefabs load once in
 * Awake. House prefabs load per map from a subfolder named after the map enum value. Switching to
 * another map destroys the pools of the previous map's houses before the new set loads.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class ResouresManager : MonoBehaviour {

	//List prefabs
	List<GameObject> enemyPrefabs = new List<GameObject>();//load once  in awake. It isnot string value.
	List<GameObject> obstaclePrefabs = new List<GameObject>();
	List<GameObject> housePrefabs = new List<GameObject>();
	

	//PREFAB PATH
	const string pathObjectWalls = "Prefabs/Houses";
	const string pathObjectEnemys = "Prefabs/Enemys";
	const string pathObjectObtacles = "Prefabs/Obstacles";

	//Current map
	Map currentMap;
	
	void Awake()
	{
		//Only load resource once. Stored in Ram
		enemyPrefabs = Resources.LoadAll<GameObject>(pathObjectEnemys).ToList();
		obstaclePrefabs = Resources.LoadAll<GameObject>(pathObjectObtacles).ToList();	
	}

	public void InitialResource(Map newMap)
	{
		// While currentMap equals Map.None, houses load directly; a repeat call with the same map
		// reloads nothing.
		if(currentMap == Map.None)
		{
			housePrefabs = Resources.LoadAll<GameObject>(pathObjectWalls+"/"+newMap.ToString()).ToList();
		}
		else
		{
			if(newMap!=currentMap)
			{
				UnloadByTag(housePrefabs);
				housePrefabs.Clear();
				housePrefabs = Resources.LoadAll<GameObject>(pathObjectWalls+"/"+newMap.ToString()).ToList();
			}
		}
		currentMap = newMap;//Cache
	}

	//Unload prefab belong and DestroyPool TagManager
	public void UnloadByTag(List<GameObject> prefabs)
	{

		for (int i = 0; i < prefabs.Count; i++)
		{
			SmartPool.DestroyPool(prefabs[i]);
		}
	}
	public void DeactivePoolPrefabs(List<GameObject> prefabs)
	{

		for (int i = 0; i < prefabs.Count; i++)
		{
			SmartPool.ReturnPool(prefabs[i]);
		}
	}


	public GameObject GetEnemy(string name)
	{
		return GetGameObjectFromName(enemyPrefabs,name);
	}
	public GameObject GetWall(string name)
	{
		return GetGameObjectFromName(housePrefabs,name);
	}
	public GameObject GetObstacle(string name)
	{
		return GetGameObjectFromName(obstaclePrefabs,name);
	}
	/// <summary>
	/// Searches the list in order for an exact name and returns the first match. A miss logs an
	/// error and returns null, which GetEnemy's caller in MissionActivator passes straight to
	/// SmartPool.Spawn.
	/// </summary>
	GameObject GetGameObjectFromName(List<GameObject> objs, string name)
	{
		for (int i = 0; i < objs.Count; i++)
		{
			if(name == objs[i].name)
			{
				return objs[i];
			}
		}
		Debug.LogError(name+ " gameobject can not exit to load from resource");
		return null;
	}
}
