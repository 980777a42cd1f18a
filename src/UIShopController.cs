/*
 * Runs the upgrade shop and the in-game buy shop, which share one coin display. Opening a shop
 * shows its panel and the coins, sets its Animator flag and re-initialises its element rows; the
 * matching Exit method undoes this. Purchases change the GameManager total and animate the UICoin
 * display. Coins credited by a BUY_PENDING event come from the amount stored earlier with
 * PendingCoin. The static helpers keep each weapon's level in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopController : MonoBehaviour,IListener {
    
    public GameObject uiShopUpgrade;
	public GameObject uiShopGamePlay;
    public GameObject uiCoinShop;
    private UpgradeElement[] upgrEles;
    private BuyElement[] buyEles;  
    private int coinPending;
    private Weapon currentWeapon;
    private Animator anim;
    void Awake()
    {
        anim=GetComponent<Animator>();
        upgrEles=GetComponentsInChildren<UpgradeElement>(true);
        buyEles=GetComponentsInChildren<BuyElement>(true);
        EventGame.Instance.AddListener(EVENT_TYPE.BUY_PENDING,this);
    }


    public void BuySucceed(int coin)
    {        
        // TotalCoinUpdate takes the new total: with 500 coins and a price of 120, it receives 380,
        // and the display animates by -120.
        GameManager.Instance.TotalCoinUpdate(GameManager.Instance.TotalCoin-coin);
        uiCoinShop.GetComponent<UICoin>().AddCoin(-coin);
    }
    public void BuyFail()
    {
        uiCoinShop.GetComponent<UICoin>().BuyFail();
    }

	public void UIShopUpgradeActive()
	{
        uiCoinShop.SetActive(true);
        uiShopUpgrade.SetActive(true);
        anim.SetBool(HashIDs.Instance.UIShopUpgradeBool, true);
        for (int i = 0; i < upgrEles.Length; i++)
		{
			upgrEles[i].InitalElement();
		}
        // Runs after the panel is shown and its rows are initialised; the table then restores tab
        // positions and selects the first tab.
        UITableShopUpgrade shopper= GetComponentInChildren<UITableShopUpgrade>();
        shopper.InitialUIShop();
	}
	public void UIShopGamePlayActive()
	{
        uiShopGamePlay.SetActive(true);
        uiCoinShop.SetActive(true);
        AudioManager.Instance.SoundShop();
        anim.SetBool(HashIDs.Instance.UIShopBuyBool, true);
        for (int i = 0; i < buyEles.Length; i++)
		{
			buyEles[i].InitalElement();
		}
    }
    public void ReCheckGunShop()
    {
        for (int i = 0; i < buyEles.Length; i++)
		{
			buyEles[i].CheckWeaponPlayer();
		}
    }

	public void ExitShop()
	{
        uiCoinShop.SetActive(false);
		uiShopUpgrade.SetActive(false);
        anim.SetBool(HashIDs.Instance.UIShopUpgradeBool, false);
    }
	public void ExitShopGamePlay()
	{
		// Leaving the in-game shop restores normal time; ExitShop for the upgrade shop does not
		// touch timeScale.
		Time.timeScale = 1f;
		uiCoinShop.SetActive(false);
		uiShopGamePlay.SetActive(false);
        anim.SetBool(HashIDs.Instance.UIShopBuyBool, false);
    }

    public void PendingCoin(int coinPending)
    {
        // The amount stays stored after OnEvent, so each further BUY_PENDING event credits the
        // same amount until PendingCoin changes it.
        this.coinPending=coinPending;
    }

    public static void SetDataWeaponlevel(Weapon weapon, int level)
	{
		// The PlayerPrefs key is the weapon's enum name.
		PlayerPrefs.SetInt(weapon.ToString(), level);
	}

	public static int GetDataWeaponLevel(Weapon weapon)
	{
		if (PlayerPrefs.HasKey(weapon.ToString()))
		{
			return PlayerPrefs.GetInt(weapon.ToString());
		}
		// A missing key is written as level 1 before returning, so the default is stored on first
		// read.
		SetDataWeaponlevel(weapon, 1);
		return 1;
	}

    #region Interface iListener
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        // Reacts to every event delivered here; only BUY_PENDING is registered in Awake.
        FindObjectOfType<UICoin>().AddCoin(coinPending);
        GameManager.Instance.TotalCoinUpdate(GameManager.Instance.TotalCoin+coinPending);
        AudioManager.Instance.SoundCoinRun();
    }
    #endregion

    #region Test
    void Update()
	{
		// Pressing T opens the in-game buy shop.
		if (Input.GetKeyDown(KeyCode.T))
		{
			UIShopGamePlayActive();
		}
	}
    #endregion
}
