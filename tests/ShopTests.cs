/*
 * Drives the shop screens end to end through Boot and GameScene: the home upgrade table, the truck
 * shop inside a mission, coin packs, the victory reward offer and sprite swaps on a quality
 * change. Each test starts a scene, sets coins through GameManager.TotalCoinUpdate, invokes button
 * onClick handlers or posts events directly, then checks coins, PlayerPrefs levels, sprite names
 * and texts. The on-screen coin text is read only after scene.Run has moved time forward. Every
 * test ends by asserting that Host.Errors is empty, so any logged error fails it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Finds the single live row of type T whose GameObject is named after the gun. Single throws
    /// when there are no matches or several, so each gun needs exactly one row.
    /// </summary>
    static T Row<T>(string gun) where T : GunShopElement
    {
        return Object.FindObjectsOfType<T>().Single(r => r.name == gun);
    }

    /// <summary>
    /// Collects the sprite names of every Image under the container, inactive ones included, in
    /// hierarchy order, so star states compare as an ordered array.
    /// </summary>
    static string[] Stars(GameObject container)
    {
        return container.GetComponentsInChildren<Image>(true).Select(i => i.sprite.name).ToArray();
    }

    [Fact]
    public void UpgradeShopBuysStarsWithCoins()
    {
        GameScene scene = Boot.Start();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        // 700 covers both AK upgrades traced below: 700 - 200 = 500, then 500 - 400 = 100.
        GameManager.Instance.TotalCoinUpdate(700);
        UIShopController shop = Object.FindObjectOfType<UIShopController>();
        UICoin coin = scene.ui.uiCoin.GetComponent<UICoin>();

        shop.UIShopUpgradeActive();

        Assert.True(coin.gameObject.activeSelf);
        Assert.Equal("700", coin.score.GetComponent<Text>().text);
        UITableShopUpgrade table = shop.GetComponentInChildren<UITableShopUpgrade>();
        // The first content panel starts shown. The label sprites run the other way: TabOff is on
        // the shown tab's label and TabOn on the other, and ClickButton(1) flips both.
        Assert.Equal(new[] { true, false }, table.contents.Select(c => c.activeSelf));
        Assert.Equal(new[] { "TabOff", "TabOn" }, table.arrayButtonLabels.Select(b => b.GetComponent<Image>().sprite.name));
        UpgradeElement ak = Row<UpgradeElement>("AK");
        Assert.Equal("AK", ak.nameGunText.text);
        // Level 1 shows one StarOn out of three, together with the AKLevel1 sprite and a price of
        // 200.
        Assert.Equal(new[] { "StarOn", "StarOff", "StarOff" }, Stars(ak.starContainer));
        Assert.Equal("AKLevel1", ak.imageGun.sprite.name);
        Assert.Equal(0.604f, ak.imageGun.transform.localScale.x, 3);
        Assert.Equal("200", ak.priceText.text);

        // A paid upgrade spends 200 and stores level 2 in PlayerPrefs under the gun's name. It
        // also lights a second star, raises the price to 400 and plays the bonus clip.
        ak.buttonClick.onClick.Invoke();
        Assert.Equal(500, GameManager.Instance.TotalCoin);
        Assert.Equal(new[] { "StarOn", "StarOn", "StarOff" }, Stars(ak.starContainer));
        Assert.Equal("400", ak.priceText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("AK"));
        Assert.Equal("bonus", scene.audio.bonusAudio.lastOneShot.name);
        scene.Run(1f);
        Assert.Equal("500", coin.score.GetComponent<Text>().text);

        // The second upgrade spends 400 of the 500, leaving 100, and reaches level 3, the top. The
        // button stops being interactable and takes the Max sprite. The price panel two levels up
        // is hidden, and starHide shows three StarRed in place of starContainer.
        ak.buttonClick.onClick.Invoke();
        Assert.Equal(100, GameManager.Instance.TotalCoin);
        Assert.Equal(3, PlayerPrefs.GetInt("AK"));
        Assert.False(ak.buttonClick.interactable);
        Assert.Equal("Max", ak.buttonClick.image.sprite.name);
        Assert.False(ak.priceText.transform.parent.parent.gameObject.activeSelf);
        Assert.False(ak.starContainer.activeSelf);
        Assert.Equal(new[] { "StarRed", "StarRed", "StarRed" }, Stars(ak.starHide));
        Assert.True(ak.starHide.activeSelf);

        // Too few coins: the coin panel plays BuyFail and nothing changes.
        UpgradeElement pistol = Row<UpgradeElement>("Pistol");
        pistol.buttonClick.onClick.Invoke();
        Assert.True(coin.GetComponent<Animator>().GetTrigger(HashIDs.Instance.UIBuyFail));
        Assert.Equal(100, GameManager.Instance.TotalCoin);
        // The pistol keeps level 1 in PlayerPrefs and its single star.
        Assert.Equal(1, PlayerPrefs.GetInt("Pistol"));
        Assert.Equal(new[] { "StarOn", "StarOff", "StarOff" }, Stars(pistol.starContainer));

        // Selecting tab 1 flips both the shown content panel and the tab sprites.
        table.ClickButton(1);
        Assert.Equal(new[] { false, true }, table.contents.Select(c => c.activeSelf));
        Assert.Equal(new[] { "TabOn", "TabOff" }, table.arrayButtonLabels.Select(b => b.GetComponent<Image>().sprite.name));
        scene.Run(1f);
        // The counter now shows 100, which is what is left after both upgrades.
        Assert.Equal("100", coin.score.GetComponent<Text>().text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShopTruckOpensTheGunShopInAMission()
    {
        // The save is wiped and rewritten with totalMissionUnlock 2, so that mission 2 can start
        // with keepSave keeping this data.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(GameManager.const_persistentDataString, "{\"totalMissionUnlock\":2}");
        GameScene scene = Boot.StartMission(keepSave: true, mission: 2);
        // 300 pays for the AK at 100 and one refill at 100, leaving 100 at the end.
        GameManager.Instance.TotalCoinUpdate(300);
        Transform player = GameManager.Instance.playerTranform;
        CharacterWeaponController weapons = player.GetComponent<CharacterWeaponController>();
        UIShopController shop = Object.FindObjectOfType<UIShopController>();
        TruckShop truck = Object.FindObjectOfType<TruckShop>();

        // Mission 2's shop truck stands in the way: running into its door opens the shop.
        scene.HoldJoystick(new Vector2(1f, 0f));
        // Time.timeScale reaching 0 marks the shop as open with play paused. The joystick is then
        // lifted with an Ended touch and cleared.
        Assert.True(Boot.RunUntil(() => Time.timeScale == 0f));
        scene.HoldJoystick(new Vector2(0f, 0f), TouchPhase.Ended);
        scene.Step(Boot.Frame);
        scene.HoldJoystick(null);
        Assert.True(shop.uiShopGamePlay.activeSelf);
        Assert.True(scene.ui.uiCoin.activeSelf);
        Assert.True(scene.audio.shopAudio.isPlaying);
        BuyElement pistol = Row<BuyElement>("Pistol"), ak = Row<BuyElement>("AK");
        Assert.Equal("100", ak.priceText.text);
        // The pistol is the held gun, so it shows Full while the AK offers Buy.
        Assert.Equal("Full", pistol.buttonClick.image.sprite.name);
        Assert.Equal("Buy", ak.buttonClick.image.sprite.name);

        // Buying spends 100 (300 - 100 = 200), equips the AK as the main weapon and moves Full to
        // it, while the pistol goes back to Buy.
        ak.buttonClick.onClick.Invoke();
        Assert.Equal(200, GameManager.Instance.TotalCoin);
        Assert.Equal(Weapon.AK, weapons.GetCurrentMainWeapon);
        Assert.Equal("Full", ak.buttonClick.image.sprite.name);
        Assert.Equal("Buy", pistol.buttonClick.image.sprite.name);
        scene.Run(1f);
        Assert.Equal("200", scene.ui.uiCoin.GetComponent<UICoin>().score.GetComponent<Text>().text);
        Assert.True(truck.animationShopCar.gameObject.activeSelf);

        // Leaving the shop restores timeScale 1. The truck's animation object is still up after
        // 0.05 s and gone by 0.15 s. By then the truck has 0 health and an explosion has spawned
        // at its position.
        shop.ExitShopGamePlay();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(shop.uiShopGamePlay.activeSelf);
        scene.Run(0.05f);
        Assert.True(truck.animationShopCar.gameObject.activeSelf);
        scene.Run(0.1f);
        Assert.False(truck.animationShopCar.gameObject.activeSelf);
        Assert.Equal(0, truck.GetComponent<HealthController>().CurrentHealth);
        Assert.Equal(truck.transform.position, GameObject.Find("FxExplosion(Clone)").transform.position);
        // Its door flies off with the wreck: walking out and back in opens no shop.
        Vector3 atDoor = player.position;
        // The player is moved 3 units left for 0.2 s and then back onto the same spot. timeScale
        // staying at 1 shows that no shop opened again.
        player.position = atDoor - new Vector3(3f, 0f, 0f);
        scene.Run(0.2f);
        player.position = atDoor;
        scene.Step(Boot.Frame);
        Assert.Equal(1f, Time.timeScale);

        // A few shots spent: the next truck's shop offers a refill of the held gun.
        scene.shotButton.OnPointerEnter(null);
        scene.Run(0.5f);
        scene.shotButton.OnPointerExit(null);
        SmartPool.Spawn(Object.FindObjectOfType<ResouresManager>().GetObstacle("TruckShop"), player.position, Quaternion.identity);
        scene.Step(Boot.Frame);
        Assert.Equal("Refill", ak.buttonClick.image.sprite.name);
        // The refill costs 100 (200 - 100 = 100), and the button returns to Full.
        ak.buttonClick.onClick.Invoke();
        Assert.Equal("Full", ak.buttonClick.image.sprite.name);
        Assert.Equal(100, GameManager.Instance.TotalCoin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinPacksPayOnlyWhenAPurchaseCompletes()
    {
        GameScene scene = Boot.Start();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        PluginPersistent.AdsController ads = PluginPersistent.Instance.Get_AdsController;
        // Ads start enabled so that the later change to DisableAds can only come from
        // ReportPurchase.
        ads.DisableAds = false;
        UIShopController shop = Object.FindObjectOfType<UIShopController>();
        Text total = scene.ui.uiCoin.GetComponent<UICoin>().score.GetComponent<Text>();
        // Shown, closed, then shown again with the current total.
        shop.UIShopUpgradeActive();
        shop.ExitShop();
        GameManager.Instance.TotalCoinUpdate(50);
        shop.UIShopUpgradeActive();
        Assert.Equal("50", total.text);
        // There are three packs in child order: +500 for 0.99$, +1200 for 1.98$ and +3000 for
        // 2.97$.
        CoinElement[] packs = scene.ui.uiCoin.GetComponentsInChildren<CoinElement>();
        Assert.Equal(new[] { "+500", "+1200", "+3000" }, packs.Select(p => p.coinText.text));
        Assert.Equal(new[] { "0.99$", "1.98$", "2.97$" }, packs.Select(p => p.priceText.text));

        // A click only sets the pending coins: billing answers unpaid.
        packs[1].priceButton.onClick.Invoke();
        // A second later the total is still 50.
        scene.Run(1f);
        Assert.Equal(50, GameManager.Instance.TotalCoin);

        // Posting BUY_PENDING pays the pending +1200 pack (50 + 1200 = 1250) and plays the coin
        // clip.
        EventGame.Instance.PostNotification(EVENT_TYPE.BUY_PENDING, shop);
        Assert.Equal(1250, GameManager.Instance.TotalCoin);
        Assert.Equal("coin", scene.audio.coinRunAudio.lastOneShot.name);
        // ReportPurchase(2, true) pays the third pack, +3000: 1250 + 3000 = 4250.
        EventManager.ReportPurchase(2, true);
        Assert.Equal(4250, GameManager.Instance.TotalCoin);
        scene.Run(1f);
        Assert.Equal("4250", total.text);
        Assert.False(ads.DisableAds);
        // ReportPurchase(0, false) is the call that sets DisableAds. The total is not read after
        // it.
        EventManager.ReportPurchase(0, false);
        Assert.True(ads.DisableAds);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RewardOfferCountdownPaysNothing()
    {
        // Reaching the victory wall shows the reward offer. Left alone for 9.5 s, it closes with
        // nothing added to the 50 coins and no REVIVE_FAIL posted.
        GameScene scene = Boot.StartMission();
        GameManager.Instance.TotalCoinUpdate(50);
        int reviveFails = 0;
        GameScene.Listen(EVENT_TYPE.REVIVE_FAIL, () => reviveFails++);
        scene.cameraMove.ActiveWallVictory();
        // OnTriggerEnter2D is invoked through SendMessage with the player's BoxCollider2D,
        // standing in for a physics contact.
        scene.cameraMove.wallVictory.SendMessage("OnTriggerEnter2D", GameManager.Instance.playerTranform.GetComponent<BoxCollider2D>());

        Assert.Equal(GAME_STATE.VICTORY, StateManager.Instance.gameState);
        Assert.True(scene.ads.UI_Ads.activeSelf);
        Assert.Equal("GET 100 COIN NOW !", scene.ads.textDecripttion.text);
        scene.Run(9.5f);
        Assert.False(scene.ads.UI_Ads.activeSelf);
        Assert.Equal(50, GameManager.Instance.TotalCoin);
        Assert.Equal(0, reviveFails);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void QualityChangeSwapsSpritesByName()
    {
        GameScene scene = Boot.StartMission();
        foreach (string name in new[] { "Main Camera_Tile0", "Tile1", "Body", "Main Camera_Avatar" })
            Resources.Register("High/" + name, new Sprite(name, new Vector2(1f, 1f)));
        // Only Body gets a Low sprite. It is kept as an instance so that Assert.Same can check
        // this exact object is the one assigned.
        Sprite lowBody = new Sprite("Body", new Vector2(1f, 1f));
        Resources.Register("Low/Body", lowBody);
        SpriteRenderer[] tiles = scene.background.parent.GetComponentsInChildren<SpriteRenderer>();
        SpriteRenderer barrel = Object.FindObjectOfType<GroupObstacles>().spriteContainer.GetComponentInChildren<SpriteRenderer>();
        // The barrel's root holds one renderer: its prefixed name is not looked up.
        Resources.Register("High/" + barrel.transform.root.name + "_Body", new Sprite(barrel.transform.root.name + "_Body", new Vector2(1f, 1f)));

        ResourcesChecker.Instance.ChangeQuality(QualitySetting.High);

        // A root with several renderers looks up "<root>_<object>", then the object's own name.
        Assert.Equal(new[] { "Main Camera_Tile0", "Tile1", "City" }, tiles.Select(t => t.sprite.name));
        // The barrel gets the plain Body sprite, not the prefixed one registered for its root.
        Assert.Equal("Body", barrel.sprite.name);
        Assert.Equal("Main Camera_Avatar", scene.ui.avatar.sprite.name);

        // Switching to Low puts the one Low sprite on the barrel. Tile 0 has no Low entry and
        // keeps its High sprite.
        ResourcesChecker.Instance.ChangeQuality(QualitySetting.Low);
        Assert.Same(lowBody, barrel.sprite);
        Assert.Equal("Main Camera_Tile0", tiles[0].sprite.name);
        Assert.Empty(Host.Errors);
    }
}
