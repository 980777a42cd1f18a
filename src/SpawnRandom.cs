/*
 * Picks one prefab at random, weighted by priority, and spawns it from the pool; a spawned
 * CoinItems also gets a random coin amount.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct ObjectSpawn
{
	public GameObject prefab;
	public int priority;
}

public class SpawnRandom : MonoBehaviour
{
	public ObjectSpawn[] randomObjects;
	List<GameObject> listValidateObject;
	void Awake()
	{
		listValidateObject = new List<GameObject>();
		// Each prefab is added priority times. For example, priorities 3 and 1 give four entries
		// and a 3-in-4 chance for the first; a priority of zero or less never spawns.
		for (int i = 0; i < randomObjects.Length; i++)
		{
			for (int j = 0; j < randomObjects[i].priority; j++)
			{
				listValidateObject.Add(randomObjects[i].prefab);
			}
		}
	}
	public void SpawnRandomObjects(Vector3 postionSpawn)
	{
		if(listValidateObject.Count>0)
		{
			GameObject instance = SmartPool.Spawn(listValidateObject[Random.Range(0, listValidateObject.Count)], postionSpawn, Quaternion.identity);
			if(instance.GetComponent<CoinItems>())//Random coin value
			{
				// The integer Range excludes its maximum, so the value is 5 to 39.
				instance.GetComponent<CoinItems>().numberCoin = Random.Range(5,40);
			}
		}
	}

}
