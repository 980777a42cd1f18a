/*
 * Shop row for upgrading a gun, built on GunShopElement. Awake builds a hidden row of totalStar
 * red stars under starHide, which is shown in place of the normal star display once the gun is
 * maxed. ChangeStar sets the upgrade price for the given star from the gun config and switches the
 * row to its max state at the top star. BuySucceed advances one star, saves the level to
 * PlayerPrefs and plays the upgrade sound and animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeElement : GunShopElement
{
	public GameObject starHide;
	public Sprite upgradeSprite;
	public Sprite maxSprite;
	private Animator anim;
	public override void InitalElement()
	{
		base.InitalElement();
	}
	
	protected override void Awake()
	{
		base.Awake();
        anim=GetComponent<Animator>();
		for (int i = 0; i < totalStar; i++)
		{
			GameObject gmStar = Instantiate(prefabStar);
			gmStar.GetComponent<Image>().sprite = sprStarRed;
			gmStar.transform.SetParent(starHide.transform,false);
		}
		starHide.gameObject.SetActive(false);
    }
	protected override void ChangeStar(int currentStar)
	{
		base.ChangeStar(currentStar);
		// The price is read 1-based: star 2 reads arrayGunConfigs[1].priceUpgrade.
		price = gunSetting.arrayGunConfigs[currentStar - 1].priceUpgrade;
		priceText.text = price.ToString();
		// At the top star the button is disabled and shows the max sprite, the price panel two
		// levels up is hidden, and the red star row replaces the normal one.
		if (this.currentStar == totalStar)
		{
			buttonClick.interactable = false;
			buttonClick.GetComponent<Image>().sprite=maxSprite;
			priceText.transform.parent.parent.gameObject.SetActive(false);
			starContainer.gameObject.SetActive(false);
			starHide.gameObject.SetActive(true);
            anim.SetTrigger(HashIDs.Instance.UIWeaponFinalUpgrade);
        }
	}
	protected override void BuySucceed()
	{
		base.BuySucceed();
		ChangeStar(currentStar+1);
		// The level is saved after ChangeStar has run, so the stored value is currentStar as it
		// stands after that call.
		UIShopController.SetDataWeaponlevel(gunSetting.weapon,currentStar);
		AudioManager.Instance.SoundBonus();
        anim.SetTrigger(HashIDs.Instance.UIWeaponUpgrade);
	}
}
