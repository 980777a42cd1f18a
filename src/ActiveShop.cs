/*
 * When the player enters this trigger, gameplay pauses, the shop UI opens and, 0.1 scaled seconds
 * later, the parent's health is set to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActiveShop : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag==TagManagers.PlayerTag)
		{
			Time.timeScale = 0;
			FindObjectOfType<UIShopController>().UIShopGamePlayActive();
			StartCoroutine(StartDestroyCar());
		}
	}
	IEnumerator StartDestroyCar()
	{
		yield return new WaitForSeconds(0.1f);
		GetComponentInParent<HealthController>().CurrentHealth = 0;
	}
}
