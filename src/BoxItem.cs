/*
 * An obstacle that, on death, plays the base explosion, drops one weighted random item at
 * postionSpawn and then returns itself to the pool.
 */
using UnityEngine;

public class BoxItem : ObstacleController {

	public Transform postionSpawn;
	SpawnRandom spawnRandom;
	protected override void Awake()
	{
		base.Awake();
		spawnRandom = GetComponent<SpawnRandom>();
		
	}
	
	protected override void ActionExplosion()
	{
		base.ActionExplosion();
		spawnRandom.SpawnRandomObjects(postionSpawn.position);
		SmartPool.Despawn(gameObject);
	}
}
