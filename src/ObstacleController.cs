/*
 * Base behaviour for destructible obstacles, driven by its HealthController. On damage it plays a
 * hit clip on every sprite under spriteContainer; on death it spawns the explosion effect from the
 * pool. Subclasses override ActionDamage and ActionExplosion and usually call the base versions.
 */
using UnityEngine;

[RequireComponent(typeof(HealthController))]
public class ObstacleController : MonoBehaviour {

	//Child prefab
	public GameObject fx_Explosion;	
	public AnimationClip animationHit;
	public GameObject spriteContainer;

	readonly string default_nameAnimation = "GetHit";
	HealthController healthController;
	Animation[] animationElements;
	
	protected virtual void Awake()
	{
		healthController = GetComponent<HealthController>();
		SpriteRenderer[] spriteRenderers =  spriteContainer.GetComponentsInChildren<SpriteRenderer>();
		animationElements = new Animation[spriteRenderers.Length];
		// Each sprite gets its own Animation, with the hit clip registered under the fixed name
		// and not autoplayed, so ActionDamage can play them all together.
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			animationElements[i] = spriteRenderers[i].gameObject.AddComponent<Animation>();
			animationElements[i].playAutomatically = false;
			animationElements[i].AddClip(animationHit,default_nameAnimation);
		}
	}
	
	protected virtual void OnEnable()
	{

		// Subscribing here and unsubscribing in OnDisable keeps pooled objects from gathering
		// duplicate handlers across spawns.
		healthController.OnStateDamage += ActionDamage;
		healthController.OnStateDead += ActionExplosion;
	}

	protected virtual void OnDisable()
	{
		healthController.OnStateDamage -= ActionDamage;
		healthController.OnStateDead -= ActionExplosion;
	}
	protected virtual void ActionDamage()
	{
		for (int i = 0; i < animationElements.Length; i++)
		{
			animationElements[i].Play(default_nameAnimation);
		}
	}
	protected virtual void ActionExplosion()
	{
		if(fx_Explosion)
		{
			SmartPool.Spawn(fx_Explosion,transform.position,fx_Explosion.transform.rotation);
		}
	}
}
