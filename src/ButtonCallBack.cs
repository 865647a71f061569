/*
 * Holds the shop coin items that ButtonAD's coin reward cases index by position.
 */
using UnityEngine;

public class ButtonCallBack : MonoBehaviour
{
    public ShopCoinItem[] shopCoinItems;
}
