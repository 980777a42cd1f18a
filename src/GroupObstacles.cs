/*
 * An obstacle that keeps the base hit animation and returns itself to the pool after it explodes.
 */
using UnityEngine;

public class GroupObstacles : ObstacleController {

	protected override void ActionDamage()
	{
		base.ActionDamage();
	}
	
	protected override void ActionExplosion()
	{
		base.ActionExplosion();
		SmartPool.Despawn(gameObject);
	}
}
