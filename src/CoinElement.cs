/*
 * Shop button for a coin pack. Awake writes the amount and the dollar price from coinShop into its
 * texts, and a click passes the coin amount to UIShopController.PendingCoin.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinElement : MonoBehaviour
{
    public CoinShop coinShop;
    public Button priceButton;
    public Text coinText;
    public Text priceText;

	void Awake()
	{
	    priceButton.onClick.AddListener(() => { ButtonClick(); });
        coinText.text = "+" + coinShop.coin;
	    priceText.text = coinShop.price + "$";
	}

    void ButtonClick()
    {
         FindObjectOfType<UIShopController>().PendingCoin(coinShop.coin);
    }
}
