/*
 * A truck that shows its shop-car animation object each time it is enabled and hides it when it
 * explodes.
 */
using UnityEngine;

public class TruckShop : TruckController {
	
	public Animation animationShopCar;
	protected override void OnEnable()
	{
		base.OnEnable();
		animationShopCar.gameObject.SetActive(true);
	}
	protected override void ActionExplosion()
	{
		base.ActionExplosion();
		animationShopCar.gameObject.SetActive(false);
	}

	protected override void ActionDamage()
	{
		base.ActionDamage();
	}
}
