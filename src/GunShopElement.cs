/*
 * Base class for gun shop entries. Awake builds one inactive star for each entry in
 * gunSetting.arrayGunConfigs and wires up the button. InitalElement then reads the stored weapon
 * level, lights that many stars, and shows that level's gun sprite scaled to fit a 200 by 60.4
 * box. A click buys when TotalCoin covers price: it charges through UIShopController and then runs
 * the overridable BuySucceed; otherwise it reports a failure. Subclasses such as BuyElement set
 * price.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class GunShopElement : MonoBehaviour
{
    public GunUpgradeSetting gunSetting;
    public Text nameGunText;
    public Text priceText;
    public Image imageGun;
    public Button buttonClick;
    public Sprite sprStarActive;
    public Sprite sprStarDeactive;
    public Sprite sprStarRed;
    public GameObject starContainer;
    public GameObject prefabStar;

    protected int currentStar;
    protected int totalStar;
    protected int price;
    protected UIShopController uiShopController;
    protected const float maxWilth = 200;
    protected const float maxHeight = 60.4f;

    protected virtual void Awake()
    {
        uiShopController = FindObjectOfType<UIShopController>();
        totalStar = gunSetting.arrayGunConfigs.Length;
        nameGunText.text = gunSetting.name.ToUpper();
        buttonClick.onClick.AddListener(() => { ButtonClick(); });
        for (int i=0; i < totalStar;i++)
        {
            GameObject gb = Instantiate(prefabStar);
            gb.GetComponent<Image>().sprite = sprStarDeactive;
            gb.transform.SetParent(starContainer.transform, false);
        }
    }

    public virtual void InitalElement()
    {
        ChangeStar(UIShopController.GetDataWeaponLevel(gunSetting.weapon));
    }

    protected virtual void ChangeStar(int currentStar)
    {
        this.currentStar = currentStar;
        
        for (int i = 0; i < currentStar; i++)
        {
            starContainer.transform.GetChild(i).GetComponent<Image>().sprite = sprStarActive;
        }
        // Levels count from 1, so level 1 shows arrayGunConfigs[0].
        imageGun.sprite = gunSetting.arrayGunConfigs[currentStar-1].spriteGun;
        imageGun.SetNativeSize();
        imageGun.transform.localScale = ScaleSprite(imageGun.sprite, maxHeight, maxWilth);
    }

    void ButtonClick()
    {
        if (GameManager.Instance.TotalCoin >= price)
        {
            uiShopController.BuySucceed(price);
            BuySucceed();
        }
        else
        {
            BuyFail();
        }
    }

    void BuyFail()
    {
        uiShopController.BuyFail();
    }

    protected virtual void BuySucceed()
    {

    }

    public static Vector3 ScaleSprite(Sprite sprsTarget, float maxHeight, float maxWidth)
    {
            float ratioScale = 1;
            // Example with the 200 by 60.4 box: bounds of 4 by 1 give 4 × 0.302 = 1.208, which is
            // more than 1, so width limits and the scale is 200 / 400 = 0.5. Bounds of 2 by 1 give
            // 0.604, which is less than 1, so height limits and the scale is 60.4 / 100 = 0.604.
            if (sprsTarget.bounds.size.x * (maxHeight / maxWidth) > sprsTarget.bounds.size.y)
            {
                ratioScale = maxWidth / (sprsTarget.bounds.size.x * 100);
            }
            else
            {
                ratioScale = maxHeight / (sprsTarget.bounds.size.y * 100);
            }
            return new Vector3(ratioScale, ratioScale, ratioScale);
    }
}
