/*
 * Shop entry that buys a gun and equips it on the player. After the base class shows the gun's
 * level, InitalElement loads the price and picks the button sprite from the player's current
 * weapon and ammo. A successful purchase swaps the player's weapon and asks the shop controller to
 * recheck the gun shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyElement : GunShopElement
{
    public Sprite buySprite;
    public Sprite fillAmmoSprite;
    public Sprite buySpriteDisable;

    public Transform playerTrans
    {
        get
        {
            return GameManager.Instance.playerTranform;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void InitalElement()
    {
        base.InitalElement();
        price = gunSetting.price;
        priceText.text = price.ToString();
        // At the top level, every earned star is repainted with the red sprite, replacing the
        // active sprite set by the base class.
        if (currentStar == totalStar)
        {
            for (int i = 0; i < currentStar; i++)
            {
                starContainer.transform.GetChild(i).GetComponent<Image>().sprite = sprStarRed;
            }
        }
        CheckWeaponPlayer();
    }

    public void CheckWeaponPlayer()
    {
        if (playerTrans != null)
        {
            if (playerTrans.GetComponent<CharacterWeaponController>().GetCurrentMainWeapon == gunSetting.weapon)
            {
                CharacterWeaponController characterWeaponController = playerTrans.GetComponent<CharacterWeaponController>();
                // For the equipped gun, the button offers a refill while ammo is below the level's
                // full bullet count. Otherwise it shows the disabled-look sprite but stays
                // clickable.
                if (gunSetting.arrayGunConfigs[currentStar-1].totalAmountBullet > characterWeaponController.GetCurrentNumberBullet)
                {
                    buttonClick.image.sprite = fillAmmoSprite;
                    buttonClick.interactable = true;
                }
                else
                {
                    buttonClick.image.sprite = buySpriteDisable;
                    buttonClick.interactable = true;
                }
            }
            else
            {
                buttonClick.image.sprite = buySprite;
                buttonClick.interactable = true;
            }
        }
    }

    protected override void BuySucceed()
    {
        base.BuySucceed();
        if (playerTrans != null)
        {
            playerTrans.GetComponent<CharacterWeaponController>().ChangeWeapon(gunSetting.weapon);
        }
        FindObjectOfType<UIShopController>().ReCheckGunShop();
    }
}
