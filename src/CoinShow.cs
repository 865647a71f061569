using UnityEngine;

/// <summary>
/// Shows the player's coins and checks prices against them; callers take the coins themselves.
/// </summary>
public class CoinShow : MonoBehaviour
{
    public UILabel lbCoin;

    void Update()
    {
        lbCoin.text = "[b]" + GameData.instance.Coin;
    }

    public bool CheckEnoughCoin(int price)
    {
        if (GameData.instance.Coin >= price)
        {
            return true;
        }
        ShopAllUI.instance.DirectShowShopCoin();
        return false;
    }
}
