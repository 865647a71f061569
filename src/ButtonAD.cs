/*
 * Records which reward a clicked button asks for, requests an ad through SDKManager, and runs the
 * matching reward handler in CallBack. The chosen type sits in a static field, so a later CallBack
 * call reads the most recent click. When the SDK type is not AD, the reward is granted at once
 * instead of waiting. The class also offers PlayerPrefs integer helpers for reading, incrementing
 * and setting counters.
 */
using UnityEngine;

public enum ClickType
{
    Null,
    T1,
    T2,
    T3,
    T4,
    T5,
    T6,
    T7,
    T8,
    T9,
    Coin_1,
    Coin_2,
    Coin_3,
    Coin_4,
    Coin_5
}

public class ButtonAD : MonoBehaviour
{
    public static ClickType m_Type;

    public void OnClick(int value)
    {
        // The button's int maps by position in ClickType: 0 is Null, 1 to 9 are T1 to T9, and 10
        // to 14 are Coin_1 to Coin_5.
        m_Type = (ClickType)value;
        SDKManager.GetInstance().AdShowRequest_Unity(3, 4,"");
        // In any SDK mode other than AD, CallBack runs right away; in AD mode the reward waits for
        // a separate call to CallBack.
        if(GameObject.FindObjectOfType<SDKManager>().m_SDKType != SDKType.AD)
        {
            CallBack();
        }
    }

    public void CallBack()
    {
        // Each case finds its handler in the scene when the call is made; Null, T8 and T9 do
        // nothing. Coin_1 to Coin_5 index shopCoinItems 0 to 4, so that array needs an entry for
        // every coin type in use.
        switch (m_Type)
        {
            case ClickType.Null:
                break;
            case ClickType.T1:
                FindObjectOfType<ShopHeroesUI>().callsucesstryfree();
                break;
            case ClickType.T2:
                FindObjectOfType<ShopHeroesUI>().callsucessbuywithvideo();
                break;
            case ClickType.T3:
                FindObjectOfType<LuckySpinUI>().callsuccessspinwithvideo();
                break;
            case ClickType.T4:
                FindObjectOfType<MenuUI>().CollectPrizeX2();
                break;
            case ClickType.T5:
                FindObjectOfType<IngameUIController>().callsuccessbuyheroes();
                break;
            case ClickType.T6:
                FindObjectOfType<HeroHelpUI>().callsuccesshelpheroes();
                break;
            case ClickType.T7:
                FindObjectOfType<SaleOffUI>().callsuccesssaleoffwithvideo();
                break;
            case ClickType.T8:
                break;
            case ClickType.T9:
                break;
            case ClickType.Coin_1:
                FindObjectOfType<ButtonCallBack>().shopCoinItems[0].OnVedioCallBack();
                break;
            case ClickType.Coin_2:
                FindObjectOfType<ButtonCallBack>().shopCoinItems[1].OnVedioCallBack();
                break;
            case ClickType.Coin_3:
                FindObjectOfType<ButtonCallBack>().shopCoinItems[2].OnVedioCallBack();
                break;
            case ClickType.Coin_4:
                FindObjectOfType<ButtonCallBack>().shopCoinItems[3].OnVedioCallBack();
                break;
            case ClickType.Coin_5:
                FindObjectOfType<ButtonCallBack>().shopCoinItems[4].OnVedioCallBack();
                break;
            default:
                break;
        }
    }


    public int GetValue(string key)
    {
        // A missing key is created as 0, so the read below returns 0 and the key exists
        // afterwards; nothing is saved to disk here.
        if(!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, 0);
        }

        return PlayerPrefs.GetInt(key);
    }

    public void AddValue(string key, int time = 1)
    {
        // A missing key reads as 0, so AddValue("k") on a new key stores 1.
        int value = PlayerPrefs.GetInt(key, 0);
        PlayerPrefs.SetInt(key, value + time);
        PlayerPrefs.Save();
    }

    public void SetValue(string key,int value = 0)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
