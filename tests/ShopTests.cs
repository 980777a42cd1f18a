using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static T Row<T>(string gun) where T : GunShopElement
    {
        return Object.FindObjectsOfType<T>().Single(r => r.name == gun);
    }

    static string[] Stars(GameObject container)
    {
        return container.GetComponentsInChildren<Image>(true).Select(i => i.sprite.name).ToArray();
    }

    [Fact]
    public void J21_UpgradeShopBuysStarsWithCoins()
    {
        GameScene scene = Boot.Start();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        GameManager.Instance.TotalCoinUpdate(700);
        UIShopController shop = Object.FindObjectOfType<UIShopController>();
        UICoin coin = scene.ui.uiCoin.GetComponent<UICoin>();

        shop.UIShopUpgradeActive();

        Assert.True(coin.gameObject.activeSelf);
        Assert.Equal("700", coin.score.GetComponent<Text>().text);
        UITableShopUpgrade table = shop.GetComponentInChildren<UITableShopUpgrade>();
        Assert.Equal(new[] { true, false }, table.contents.Select(c => c.activeSelf));
        Assert.Equal(new[] { "TabOff", "TabOn" }, table.arrayButtonLabels.Select(b => b.GetComponent<Image>().sprite.name));
        UpgradeElement ak = Row<UpgradeElement>("AK");
        Assert.Equal("AK", ak.nameGunText.text);
        Assert.Equal(new[] { "StarOn", "StarOff", "StarOff" }, Stars(ak.starContainer));
        Assert.Equal("AKLevel1", ak.imageGun.sprite.name);
        Assert.Equal(0.604f, ak.imageGun.transform.localScale.x, 3);
        Assert.Equal("200", ak.priceText.text);

        ak.buttonClick.onClick.Invoke();
        Assert.Equal(500, GameManager.Instance.TotalCoin);
        Assert.Equal(new[] { "StarOn", "StarOn", "StarOff" }, Stars(ak.starContainer));
        Assert.Equal("400", ak.priceText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("AK"));
        Assert.Equal("bonus", scene.audio.bonusAudio.lastOneShot.name);
        scene.Run(1f);
        Assert.Equal("500", coin.score.GetComponent<Text>().text);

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
        Assert.Equal(1, PlayerPrefs.GetInt("Pistol"));
        Assert.Equal(new[] { "StarOn", "StarOff", "StarOff" }, Stars(pistol.starContainer));

        table.ClickButton(1);
        Assert.Equal(new[] { false, true }, table.contents.Select(c => c.activeSelf));
        Assert.Equal(new[] { "TabOn", "TabOff" }, table.arrayButtonLabels.Select(b => b.GetComponent<Image>().sprite.name));
        scene.Run(1f);
        Assert.Equal("100", coin.score.GetComponent<Text>().text);
        Assert.Empty(Host.Errors);
    }
}
