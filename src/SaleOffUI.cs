/*
 * Shows a one-hero offer panel that picks a random locked hero and lets the player unlock it with
 * coins, an in-app purchase or a number of watched videos. ShowPanel and RandomShowPanel fill the
 * labels, sprites and stat bars, and store the chosen hero in showID and selectingHero. The unlock
 * methods and their success callbacks read that pair later, so one of the show methods must run
 * first. ShowPanel keeps a five-minute cooldown in lastTimeShow and prices in-app offers with a
 * configured discount. RandomShowPanel opens only on a 30% roll and always offers the video route.
 */
using UnityEngine;
using UnityEngine.Events;

public class SaleOffUI : MonoBehaviour
{
  public UILabel lbHealthtitle;
  public UILabel lbDamagetitle;

  public UILabel lbTitle;
  public UISprite sprHealth;
  public UISprite sprDamage;
  public UISprite sprWeapon;
  public UILabel lbName;
  public UILabel lbCoin;
  public UILabel lbInapp;
  public UILabel lbOldPrice;
  public UILabel lbPercent;
  public UILabel lbHealthAmount;
  public UILabel lbDamageAmount;
  public UILabel lbVideo;
  public UISprite sprIcon;
  public GameObject saleGroup;
  public GameObject panel;
  public UILabel lbLater;

  /// <summary>
  /// Index of the offered hero, picked from GameData.instance.HeroLocks; it is passed to UnlockHero
  /// and matched against groupSpine child indices.
  /// </summary>
  private int showID;
  /// <summary>
  /// Time.time of the last ShowPanel opening; 0 means never shown, which is why ShowPanel raises a
  /// real time of 0 to 1.
  /// </summary>
  public float lastTimeShow;

  public Transform groupSpine;

  public BoxCollider maskBox;

  public GameObject buttonInapp;
  public GameObject buttonVideo;

  /// <summary>
  /// Data of the offered hero; the video callback raises its videoWatched, and ShowPanel writes the
  /// realInappPrice that the purchase call uses.
  /// </summary>
  private HeroData selectingHero;

  void Start()
  {
  }

  /// <summary>
  /// Called only by name through Invoke, two seconds after a show method disables maskBox; renaming
  /// the method breaks that call.
  /// </summary>
  void ReEnable()
  {
    maskBox.enabled = true;
  }

  public void Later()
  {
    Hide();
  }

  public void Hide()
  {
    panel.SetActive(false);
  }

  void UnlockSaleOffWithCoin()
  {
    // When coins fall short, nothing is taken and the panel stays open; otherwise the price is
    // taken before the hero is unlocked.
    if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(selectingHero.coinPrice))
    {
      GameData.instance.Coin -= selectingHero.coinPrice;

      GameData.instance.UnlockHero(showID);

      Hide();
    }
  }

  void UnlockSaleOffWithInapp()
  {
    // The purchase handler gets this event and a price; callsuccessunlockinapp unlocks whatever
    // hero showID holds when it runs, so realInappPrice must already be set by ShowPanel.
    UnityEvent e = new UnityEvent();
    e.AddListener(callsuccessunlockinapp);
    PurchaseInappHandler.mInstance.PurchaseCharacter(e, selectingHero.realInappPrice);
  }

  public void callsuccessunlockinapp()
  {
    GameData.instance.UnlockHero(showID);
    Hide();
  }

  void UnlockSaleOffWithVideo()
  {
    // Hands off to the first ButtonAD in the scene with the T7 click type; the unlock itself is
    // done in callsuccesssaleoffwithvideo.
    FindObjectOfType<ButtonAD>().OnClick((int)ClickType.T7);
  }
  public void callsuccesssaleoffwithvideo()
  {
    // Each call counts one watched video: with videoPrice 3, videoWatched going from 1 to 2 makes
    // the label show 1, and the clamp keeps it from going below 0 if calls continue past the
    // price.
    selectingHero.videoWatched++;
    lbVideo.text = Mathf.Clamp(selectingHero.videoPrice - selectingHero.videoWatched, 0, selectingHero.videoPrice) + string.Empty;
    // The hero unlocks once watched videos reach the price, for example on the third call when
    // videoPrice is 3.
    if (selectingHero.videoWatched >= selectingHero.videoPrice)
    {
      GameData.instance.UnlockHero(showID);
      Hide();
    }
  }

  public void RandomShowPanel()
  {
    // Random.Range with ints excludes the upper bound, so the roll is 1 to 10 and the panel can
    // open only on 1, 2 or 3, a 30% chance.
    int randomPercent = Random.Range(1, 11);
    print("RandomShowPanel=====" + randomPercent);

    if (randomPercent > 3)
    {
      return;
    }

    // The same guards as in ShowPanel follow, but there is no cooldown: lastTimeShow is neither
    // checked nor updated here.
    if (!GameData.instance.DoneTutorialFirstTime)
    {
      return;
    }

    if (FindObjectOfType<MenuUI>() != null && FindObjectOfType<MenuUI>().dailyBonusPanel.activeSelf)
    {
      return;
    }

    lbTitle.text = GameData.instance.usingLanguage["buyherotitle"].Value;
    lbHealthtitle.text = GameData.instance.usingLanguage["healthlabel"].Value;
    lbDamagetitle.text = GameData.instance.usingLanguage["damagelabel"].Value;
    lbLater.text = GameData.instance.usingLanguage["later"].Value;

    System.Collections.Generic.List<int> heroLocks = GameData.instance.HeroLocks;

    // With no locked heroes the panel stays closed, though the labels above have already been
    // localized.
    if (heroLocks.Count == 0)
    {
      return;
    }

    panel.SetActive(true);

    showID = heroLocks[Random.Range(0, heroLocks.Count)];
    selectingHero = GameData.instance.GetHeroData(showID);

    lbCoin.text = selectingHero.coinPrice + string.Empty;

    // This path always offers videos and leaves realInappPrice as it was.
    buttonInapp.SetActive(false);
    buttonVideo.SetActive(true);

    lbVideo.text = selectingHero.videoPrice + string.Empty;

    // Cases are keyed by showID + 1, so showID 0 selects case 1, and case 0 would need showID -1;
    // an ID above 7 matches no case and keeps the previous name and sprites.
    switch (showID + 1)
    {
      case 0:
        lbName.text = GameData.instance.usingLanguage["defaultchar"].Value;
        sprIcon.spriteName = "madafakasprite";
        sprWeapon.spriteName = "madafakasprite";
        break;
      case 1:
        lbName.text = GameData.instance.usingLanguage["santa"].Value;
        sprIcon.spriteName = "santa";
        sprWeapon.spriteName = "tui qua";
        break;
      case 2:
        lbName.text = GameData.instance.usingLanguage["spiderman"].Value;
        sprIcon.spriteName = "spiderman";
        sprWeapon.spriteName = "mang nhen";
        break;
      case 3:
        lbName.text = GameData.instance.usingLanguage["hulk"].Value;
        sprIcon.spriteName = "hulk";
        sprWeapon.spriteName = "cot dien";
        break;
      case 4:
        lbName.text = GameData.instance.usingLanguage["ironman"].Value;
        sprIcon.spriteName = "ironman";
        sprWeapon.spriteName = "ban tay";
        break;
      case 5:
        lbName.text = GameData.instance.usingLanguage["zombie"].Value;
        sprIcon.spriteName = "zombie";
        sprWeapon.spriteName = "gay go";
        break;
      case 6:
        lbName.text = GameData.instance.usingLanguage["captainamerica"].Value;
        sprIcon.spriteName = "caption";
        sprWeapon.spriteName = "khien";
        break;
      case 7:
        lbName.text = GameData.instance.usingLanguage["wolverine"].Value;
        sprIcon.spriteName = "xmen";
        sprWeapon.spriteName = "mong  vuot";
        break;
      case 8:
        lbName.text = GameData.instance.usingLanguage["hawkeye"].Value;
        sprIcon.spriteName = "ban cung";
        sprWeapon.spriteName = "cung";
        break;
    }

    // Unlike the switch, the Spine child index equals showID directly: showID 2 activates child 2
    // and hides every other child.
    for (int i = 0; i < groupSpine.childCount; i++)
    {
      if (i == showID)
      {
        groupSpine.GetChild(i).gameObject.SetActive(true);
      }
      else
      {
        groupSpine.GetChild(i).gameObject.SetActive(false);
      }
    }

    sprIcon.MakePixelPerfect();
    sprWeapon.MakePixelPerfect();
    // MakePixelPerfect resets the icon to its sprite size, so the 1.8 scale has to be applied
    // after it.
    sprIcon.transform.localScale = Vector3.one * 1.8f;

    // Bars fill as a fraction of fixed maxima, and the health number is shown ten times larger
    // while damage is shown as is: baseHealth 10 fills half the health bar and shows 100.
    sprHealth.fillAmount = selectingHero.baseHealth / 20f;
    sprDamage.fillAmount = selectingHero.baseDamage / 15f;

    lbHealthAmount.text = string.Empty + selectingHero.baseHealth * 10;
    lbDamageAmount.text = string.Empty + selectingHero.baseDamage;

    // The mask collider stays off for two seconds after opening, and then ReEnable turns it back
    // on.
    maskBox.enabled = false;
    Invoke("ReEnable", 2);
  }

  /// <summary>
  /// forceShow skips only the five-minute cooldown; the tutorial and daily-bonus guards still
  /// apply.
  /// </summary>
  public void ShowPanel(bool forceShow)
  {
    if (!GameData.instance.DoneTutorialFirstTime)
    {
      return;
    }

    if (FindObjectOfType<MenuUI>() != null && FindObjectOfType<MenuUI>().dailyBonusPanel.activeSelf)
    {
      return;
    }

    if (!forceShow)
    {
      // The limit is 300 seconds of Time.time: after a show at 100, a call at 350 is refused and
      // one at 400 passes. A lastTimeShow of 0 lets the first call through.
      if (lastTimeShow != 0 && Time.time - lastTimeShow < 300)
      {
        return;
      }
    }

    lbTitle.text = GameData.instance.usingLanguage["buyherotitle"].Value;
    lbHealthtitle.text = GameData.instance.usingLanguage["healthlabel"].Value;
    lbDamagetitle.text = GameData.instance.usingLanguage["damagelabel"].Value;
    lbLater.text = GameData.instance.usingLanguage["later"].Value;

    // The cooldown starts here, before the empty-list check, so a call that finds no locked hero
    // still delays the next unforced one.
    lastTimeShow = Time.time;
    if (lastTimeShow == 0)
    {
      lastTimeShow = 1;
    }

    System.Collections.Generic.List<int> heroLocks = GameData.instance.HeroLocks;

    if (heroLocks.Count == 0)
    {
      return;
    }

    panel.SetActive(true);

    showID = heroLocks[Random.Range(0, heroLocks.Count)];
    selectingHero = GameData.instance.GetHeroData(showID);

    lbCoin.text = selectingHero.coinPrice + string.Empty;

    // A videoPrice of 0 marks a hero sold by in-app purchase; any other value is the number of
    // videos needed.
    if (selectingHero.videoPrice == 0)
    {
      buttonInapp.SetActive(true);
      buttonVideo.SetActive(false);

      int discountPercent = 0;

      // DiscountIDs and DiscountValues are parallel colon-separated lists: entry i of one belongs
      // to entry i of the other, and the first matching ID wins. int.Parse throws on an entry that
      // is not a whole number.
      string[] idList = GameConfig.DiscountIDs.Split(':');

      for (int i = 0; i < idList.Length; i++)
      {
        if (selectingHero.id == int.Parse(idList[i]))
        {
          discountPercent = int.Parse(GameConfig.DiscountValues.Split(':')[i]);
          break;
        }
      }

      if (discountPercent > 0)
      {
        lbOldPrice.gameObject.SetActive(true);

        // Take basePrice 5 with 40% off: 5 × 0.6 = 3, kept within 1 to 10, truncated to 3 and
        // lowered to 2.99. The shown percent is then recomputed from that price: 2.99 / 5 = 0.598,
        // truncated to 59, giving -41%.
        float discountValue = ( discountPercent / 100f);
        selectingHero.realInappPrice = Mathf.Clamp(selectingHero.basePrice * (1 - discountValue), 1, 10);

        // Truncating and then subtracting 0.01 yields a .99 price between 0.99 and 9.99.
        selectingHero.realInappPrice = (int)selectingHero.realInappPrice - 0.01f;

        discountValue = ( selectingHero.realInappPrice / selectingHero.basePrice );

        discountPercent = 100 - (int)( discountValue * 100f );

        lbOldPrice.text = selectingHero.basePrice + "$";
        lbPercent.text = "[b]-" + discountPercent + "%";
      }
      else
      {
        // Without a discount the full base price is charged and the old-price label is hidden.
        selectingHero.realInappPrice = selectingHero.basePrice;
        lbOldPrice.gameObject.SetActive(false);
      }
    }
    else
    {
      buttonInapp.SetActive(false);
      buttonVideo.SetActive(true);
      lbVideo.text = selectingHero.videoPrice + string.Empty;
    }

    // Printed on both paths; for a video hero it shows the stored realInappPrice while the in-app
    // button is hidden.
    lbInapp.text = selectingHero.realInappPrice + "$";

    // Same mapping as in RandomShowPanel, keyed by showID + 1.
    switch (showID + 1)
    {
      case 0:
        lbName.text = GameData.instance.usingLanguage["defaultchar"].Value;
        sprIcon.spriteName = "madafakasprite";
        sprWeapon.spriteName = "madafakasprite";
        break;
      case 1:
        lbName.text = GameData.instance.usingLanguage["santa"].Value;
        sprIcon.spriteName = "santa";
        sprWeapon.spriteName = "tui qua";
        break;
      case 2:
        lbName.text = GameData.instance.usingLanguage["spiderman"].Value;
        sprIcon.spriteName = "spiderman";
        sprWeapon.spriteName = "mang nhen";
        break;
      case 3:
        lbName.text = GameData.instance.usingLanguage["hulk"].Value;
        sprIcon.spriteName = "hulk";
        sprWeapon.spriteName = "cot dien";
        break;
      case 4:
        lbName.text = GameData.instance.usingLanguage["ironman"].Value;
        sprIcon.spriteName = "ironman";
        sprWeapon.spriteName = "ban tay";
        break;
      case 5:
        lbName.text = GameData.instance.usingLanguage["zombie"].Value;
        sprIcon.spriteName = "zombie";
        sprWeapon.spriteName = "gay go";
        break;
      case 6:
        lbName.text = GameData.instance.usingLanguage["captainamerica"].Value;
        sprIcon.spriteName = "caption";
        sprWeapon.spriteName = "khien";
        break;
      case 7:
        lbName.text = GameData.instance.usingLanguage["wolverine"].Value;
        sprIcon.spriteName = "xmen";
        sprWeapon.spriteName = "mong  vuot";
        break;
      case 8:
        lbName.text = GameData.instance.usingLanguage["hawkeye"].Value;
        sprIcon.spriteName = "ban cung";
        sprWeapon.spriteName = "cung";
        break;
    }

    for (int i = 0; i < groupSpine.childCount; i++)
    {
      if (i == showID)
      {
        groupSpine.GetChild(i).gameObject.SetActive(true);
      }
      else
      {
        groupSpine.GetChild(i).gameObject.SetActive(false);
      }
    }

    sprIcon.MakePixelPerfect();
    sprWeapon.MakePixelPerfect();
    sprIcon.transform.localScale = Vector3.one * 1.8f;

    sprHealth.fillAmount = selectingHero.baseHealth / 20f;
    sprDamage.fillAmount = selectingHero.baseDamage / 15f;

    lbHealthAmount.text = string.Empty + selectingHero.baseHealth * 10;
    lbDamageAmount.text = string.Empty + selectingHero.baseDamage;

    maskBox.enabled = false;
    Invoke("ReEnable", 2);
  }
}
