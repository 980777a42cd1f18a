/*
 * Inspector-editable pair of a coin amount and its price.
 */
using UnityEngine;

[System.Serializable]
public class CoinShop
{
    public int coin;
    public float price;

}
