using UnityEngine;

/// <summary>
/// Coin page of the shop: the coin display and the coin items paid after a video.
/// </summary>
public class ShopCoinUI : MonoBehaviour
{
    public CoinShow coinShow;
    public ShopCoinItem[] items;
    public bool clickable = true;

    public void PreStart()
    {
        foreach (ShopCoinItem item in items)
        {
            item.lbCoin.text = item.coin + string.Empty;
        }
    }

    public void SetClick(bool click)
    {
        clickable = click;
    }
}
