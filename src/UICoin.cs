/*
 * Coin panel that shows the player's total and credits coin purchases. Awake copies each IAP
 * pack's coin amount and price into the matching CoinElement child, registers the remove-ads
 * handler, and then hides the panel. The consumable purchase handler is registered only while the
 * panel is enabled. Purchased coins are added both to the score display and to GameManager's
 * total.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoin : MonoBehaviour
{
    public SmartScore score;
    public GameObject objContainCoins;
    public CoinIAPs coins;

    Animator anim;
    void Awake()
    {
        anim = GetComponent<Animator>();
        // The i-th child is paired with coinIaps[i], so the container needs at least as many
        // CoinElement children as there are packs.
        for (int i = 0; i < coins.coinIaps.Count; i++)
        {
            CoinElement coinElement = objContainCoins.transform.GetChild(i).GetComponent<CoinElement>();
            coinElement.transform.SetParent(objContainCoins.transform, false);
            coinElement.coinShop.coin = coins.coinIaps[i].coin;
            coinElement.coinShop.price = coins.coinIaps[i].usd;
        }

        EventManager.IapNoneConsumeStartListening(ProcessRemoveAds);

        gameObject.SetActive(false);
    }

    void ProcessPurchaseCoin(int order)
    {
        AddCoin(coins.coinIaps[order].coin);
        GameManager.Instance.TotalCoinUpdate(GameManager.Instance.TotalCoin + coins.coinIaps[order].coin);
        AudioManager.Instance.SoundCoinRun();
    }

    void ProcessRemoveAds(int order)
    {
        PluginPersistent.Instance.Get_AdsController.DisableAds = true;
    }

    public void OnEnable()
    {
        score.Inital(GameManager.Instance.TotalCoin);
        EventManager.IapConsumeStartListening(ProcessPurchaseCoin);
    }

    public void BuyFail()
    {
        anim.SetTrigger(HashIDs.Instance.UIBuyFail);
    }

    public void AddCoin(int coin)
    {
        score.AddSccore(coin);
    }

    public void OnDisable()
    {
        score.StopDisplayText();
        EventManager.IapConsumeStopListening(ProcessPurchaseCoin);
    }
}
