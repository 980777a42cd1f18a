/*
 * A vehicle obstacle that, on death, spawns a damaging explosion, disables its collider and flings
 * its sprite upward in a spin for timeAlive seconds before despawning. OnEnable restores the
 * collider and the sprite's rest pose for each pooled reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class TruckController : ObstacleController {
	public int damageExplosion = 5;
	public Transform sprTransform;
	float speedRotate = 900;
	float speedMove = 23;
	float timeAlive = 2;
	IEnumerator coroutineRotate;
	protected override void OnEnable()
	{
		base.OnEnable();
		GetComponent<PolygonCollider2D>().enabled = true;
		sprTransform.transform.localPosition = Vector3.zero;
		sprTransform.transform.localEulerAngles =Vector3.zero;
	}
	protected override void ActionExplosion()
	{
		// The base version is not called: this copy also sets the explosion's damage and plays a
		// sound.
		if(fx_Explosion)
		{
			SmartPool.Spawn(fx_Explosion,transform.position,fx_Explosion.transform.rotation).GetComponent<Explosion>().Damage = damageExplosion;
			AudioManager.Instance.SoundExplosionVehicle();
		}
		Explosion();
	}
	void Explosion()
	{
		GetComponent<PolygonCollider2D>().enabled = false;
		// The rotate coroutine is stored before the timer starts, so WaitForDeactive stops this
		// exact instance.
		coroutineRotate = StartRotate();
		StartCoroutine(WaitForDeactive());
		StartCoroutine(coroutineRotate);
	}

	IEnumerator StartRotate()
	{
		// Integer Range(-1, 1) yields -1 or 0, and Mathf.Sign(0) is 1, so the spin direction is -1
		// or 1.
		float directRotate = Mathf.Sign(Random.Range(-1,1));
		Vector3 directMove = new Vector3(Random.Range(-1f,1f),1,0);
		// With speedMove at 23, the speed falls between 20 and 26.
		float _speedMove = Random.Range(speedMove-3,speedMove+3);
		float _speedRotate = Random.Range(speedRotate-3, speedRotate+3	);
		while (true)
		{
			sprTransform.Rotate(Vector3.forward,directRotate*_speedRotate*Time.deltaTime);
			sprTransform.position = new Vector3(sprTransform.position.x+_speedMove*directMove.x*Time.deltaTime,sprTransform.position.y+_speedMove*directMove.y*Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator WaitForDeactive()
	{
		yield return new WaitForSeconds(timeAlive);
		StopCoroutine(coroutineRotate);
		SmartPool.Despawn(gameObject);
	}
}
