/*
 * Runs a single persistent shop panel whose coin, booster and hero pages sit side by side in one
 * horizontal scroll view. Each opening raises MenuUI.MenuLevel by one and freezes the players.
 * Each closing lowers it by one and restarts the gameplay count when game time is running. Page
 * changes go through UICenterOnChild, whose onCenter event recolors the three tab labels.
 * HideShopAllByRandom also gives SaleOffUI its random chance to open.
 */
using UnityEngine;

public class ShopAllUI : MonoBehaviour
{
  private static ShopAllUI mInstance;

  public GameObject PanelAll;

  #region Fields

  public ShopCoinUI coinUI;

  public ShopBoosterUI boosterUI;

  public ShopHeroesUI heroesUI;

  public SaleOffUI saleOffUI;

  public UILabel lbBack;
  public UILabel lbShopCoin;
  public UILabel lbShopBooster;
  public UILabel lbShopHeroes;
  private bool centering = false;

  /// <summary>
  /// Tab label colors: bright yellow for the centered page and dull olive for the others.
  /// </summary>
  private Color showColor = new Color32(255, 253, 0, 255);
  private Color hideColor = new Color32(118, 118, 66, 255);

  /// <summary>
  /// Stays true until the first ShowShopAll call, which places the scroll view once.
  /// </summary>
  private bool firstTime = true;

  public UIScrollView scrView;

  public UICenterOnChild centerShop;
  public Transform coinTF;
  public Transform boosterTF;
  public Transform heroTF;

  public static ShopAllUI instance
  {
    get
    {
      // Until an instance has run Awake, each read searches the scene and does not cache the
      // result.
      if (mInstance == null)
      {
        return FindObjectOfType<ShopAllUI>();
      }
      else
      {
        return mInstance;
      }
    }
  }

  #endregion

  #region UnityMethods

  void Awake()
  {
    // The first copy persists across scenes, and any later copy destroys itself, so the onCenter
    // subscription and the PreStart calls run only once.
    if (mInstance == null)
    {
      mInstance = this;

      DontDestroyOnLoad(gameObject);

      SetLanguage();
      ShowCoinShop();

      centerShop.onCenter += OnCenter;
      coinUI.PreStart();
      boosterUI.PreStart();
    }
    else
    {
      Destroy(gameObject);
    }
  }

  #endregion

  #region Custom methods

  public void SetLanguage()
  {
    lbBack.text = GameData.instance.usingLanguage["back"].Value;
    lbShopCoin.text = "[b]" + GameData.instance.usingLanguage["shopcoin"].Value;
    lbShopBooster.text = "[b]" + GameData.instance.usingLanguage["shopbooster"].Value;
    lbShopHeroes.text = "[b]" + GameData.instance.usingLanguage["shopheroes"].Value;
  }

  public void ShowShopAll()
  {
    if (FindObjectOfType<MenuUI>() != null)
    {
      // Each opening raises MenuLevel by one and each closing lowers it by one, so openings and
      // closings must pair up.
      FindObjectOfType<MenuUI>().MenuLevel += 1;
    }

    PanelAll.SetActive(true);

    if (firstTime)
    {
      firstTime = false;

      // A position of -1280 with a clip offset of 1280 shows the page 1280 units across; the coin
      // page uses 0 and the hero page 2560. Later openings keep wherever the view was left.
      scrView.transform.localPosition = new Vector3(-1280, scrView.transform.localPosition.y, scrView.transform.localPosition.z);
      scrView.panel.clipOffset = new Vector2(1280, 0);
    }

    if (GameplayController.instance != null)
    {
      // Closing does not unfreeze the players here; it only restarts the count.
      foreach (Stickman stickman in GameplayController.instance.players)
      {
        stickman.movement.Freeze();
      }
    }
  }

  public void DirectShowShopCoin()
  {
    if (!PanelAll.activeSelf)
    {
      ShowShopAll();

      // The view is reset to the coin page offset only when the shop was closed; ShowCoinShop then
      // centers on the coin page in either case.
      scrView.transform.localPosition = new Vector3(0, scrView.transform.localPosition.y, scrView.transform.localPosition.z);
      scrView.panel.clipOffset = Vector2.zero;
    }

    ShowCoinShop();
  }

  public void DirectShowShopHero()
  {
    // As with the coin page, an open shop does not raise MenuLevel again.
    if (!PanelAll.activeSelf)
    {
      ShowShopAll();
    }

    // The hero page sits at offset 2560; unlike the coin path, this sets the position directly and
    // does not call CenterOn.
    scrView.transform.localPosition = new Vector3(-2560, scrView.transform.localPosition.y, scrView.transform.localPosition.z);
    scrView.panel.clipOffset = new Vector2(2560, 0);
  }

  public void HideShopAll()
  {
    if (FindObjectOfType<MenuUI>() != null)
    {
      FindObjectOfType<MenuUI>().MenuLevel -= 1;
    }

    PanelAll.SetActive(false);

    // The count restarts only when gameTimeRun is above 0.
    if (GameplayController.instance != null && GameplayController.instance.gameTimeRun > 0)
    {
      GameplayController.instance.StartCount();
    }
  }

  public void HideShopAllByRandom()
  {
    if (FindObjectOfType<MenuUI>() != null)
    {
      FindObjectOfType<MenuUI>().MenuLevel -= 1;
    }

    PanelAll.SetActive(false);

    if (GameplayController.instance != null && GameplayController.instance.gameTimeRun > 0)
    {
      GameplayController.instance.StartCount();
    }

    // After closing the same way as HideShopAll, SaleOffUI gets its 30% roll to open.
    saleOffUI.RandomShowPanel();
  }

  public void ShowCoinShop()
  {
    centerShop.enabled = true;
    centerShop.CenterOn(coinTF);
  }

  public void ShowBoosterShop()
  {
    centerShop.enabled = true;
    centerShop.CenterOn(boosterTF);
  }

  public void ShowHeroShop()
  {
    centerShop.enabled = true;
    centerShop.CenterOn(heroTF);
  }

  void OnCenter(GameObject shop)
  {
    // A centered object that is none of the three page transforms leaves the label colors
    // unchanged.
    if (shop == coinTF.gameObject)
    {
      lbShopCoin.color = showColor;
      lbShopBooster.color = hideColor;
      lbShopHeroes.color = hideColor;
    }
    else if (shop == boosterTF.gameObject)
    {
      lbShopCoin.color = hideColor;
      lbShopBooster.color = showColor;
      lbShopHeroes.color = hideColor;
    }
    else if (shop == heroTF.gameObject)
    {
      lbShopCoin.color = hideColor;
      lbShopBooster.color = hideColor;
      lbShopHeroes.color = showColor;
    }
  }

  #endregion
}
