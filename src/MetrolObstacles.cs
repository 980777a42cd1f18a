/*
 * An obstacle that destroys itself once it loses ground support. Two seconds after each enable it
 * casts a short downward ray every frame. When the ray misses layerMask, it sets its health to
 * zero, which triggers the death handling and despawns it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MetrolObstacles : ObstacleController {

	public LayerMask layerMask;
	Vector3 positionStartRay;
	bool isActive;
	protected override void OnEnable()
	{
		base.OnEnable();
		isActive = false;
		StartCoroutine(DetectGround());
		// The origin is fixed here, 0.03 below the collider's bottom: for example, y 5 with size.y
		// 2 gives 3.97. Movement after enabling is not followed.
		positionStartRay = new Vector3(transform.position.x,transform.position.y-(GetComponent<BoxCollider2D>().size.y)/2 -0.03f);
	}


	IEnumerator DetectGround()
	{
		yield return new WaitForSeconds(2f);
		isActive = true;
	}
	void Update()
	{
		if(isActive)
		{
			bool onGroud = Physics2D.Raycast(positionStartRay,Vector3.down,0.2f,layerMask);
			if(!onGroud)
			{
				GetComponent<HealthController>().CurrentHealth = 0;
				// Cleared so that health is zeroed only once.
				isActive = false;
			}	
		}	
	}

	
	void OnDrawGizmos()
	{
		positionStartRay = new Vector3(transform.position.x,transform.position.y-(GetComponent<BoxCollider2D>().size.y)/2 -0.03f);
		Gizmos.color = Color.red;
		Gizmos.DrawLine(positionStartRay,positionStartRay+Vector3.down*0.2f);
	}
	protected override void ActionExplosion()
	{
		base.ActionExplosion();
		isActive = false;
		SmartPool.Despawn(gameObject);
	}
}
