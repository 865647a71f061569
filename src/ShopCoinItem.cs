using UnityEngine;

/// <summary>
/// One coin pack of the coin shop, paid after a rewarded video.
/// </summary>
public class ShopCoinItem : MonoBehaviour
{
    public int coin;
    public UILabel lbCoin;

    public void OnVedioCallBack()
    {
        GameData.instance.Coin += coin;
    }
}
