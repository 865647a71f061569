using UnityEngine;

/// <summary>
/// Booster page of the shop: prices and owned amounts of heal, shield, buff and weapon boosters.
/// </summary>
public class ShopBoosterUI : MonoBehaviour
{
    public UILabel[] lbPrices = new UILabel[4];
    public UILabel[] lbAmounts = new UILabel[4];

    public void PreStart()
    {
        for (int i = 0; i < lbPrices.Length; i++)
        {
            lbPrices[i].text = GameData.instance.shopBoosterData[i]["price"].AsInt + string.Empty;
        }
        ShowBoostersAmount();
    }

    public void ShowBoostersAmount()
    {
        lbAmounts[0].text = "x" + GameData.instance.HealBooster;
        lbAmounts[1].text = "x" + GameData.instance.ShieldBooster;
        lbAmounts[2].text = "x" + GameData.instance.BuffBooster;
        lbAmounts[3].text = "x" + GameData.instance.WeaponBooster;
    }
}
