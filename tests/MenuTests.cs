/*
 * Runs xUnit scenarios over the splash scene, the main menu, its pop-ups, the shop and the ad
 * placements. Each test drives the game through text commands and waits inherited from GameTest.
 * It then asserts on the scene name, panel visibility, label text and the values kept in Data.
 * MenuWithoutBonus and Prizes are shared helpers: the first gets past the daily bonus panel, and
 * the second tells a test whether any reward was paid. Several tests seed UnityEngine.Random
 * before an action so the drawn offer or prize is the same on every run.
 */
using AIThongMinhVaiCaLoz;
using UnityEngine;
using Xunit;

/// <summary>The start, the menu and its pop-ups, the shop and the ad placements.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The label colour of the selected shop tab. The Color32 bytes convert to a Color with each
    /// channel divided by 255, so the comparisons below are exact.
    /// </summary>
    static readonly Color TabShown = new Color32(255, 253, 0, 255);

    /// <summary>The second launch of the day: the menu without the daily bonus panel, which would hold back the sale pop-up.</summary>
    static MenuUI MenuWithoutBonus()
    {
        // The first visit shows the daily bonus. The restart and the second visit stand for a
        // later launch on the same day, and the assertion checks that precondition before the menu
        // is handed back.
        ToMenu();
        Restart();
        ToMenu();
        Assert.False(Find<MenuUI>().dailyBonusPanel.activeSelf);
        return Find<MenuUI>();
    }

    /// <summary>
    /// Adds coins and the four booster counts into one number, so any paid prize raises it. It
    /// cannot tell which prize was paid, only that one was.
    /// </summary>
    static int Prizes()
    {
        return Data.Coin + Data.HealBooster + Data.ShieldBooster + Data.BuffBooster + Data.WeaponBooster;
    }

    [Fact]
    public void SplashWaitsThenLoadsTheMenuAndRegistersTheRemoteConfigDefaultsOnce()
    {
        Assert.Equal("splash", EngineLoop.CurrentScene);
        Assert.Same(Find<ServiceControl>(), ServiceControl.Instance); // read before its Start
        // Emptied here so that the counts below show only what the splash registers while it
        // waits.
        FirebaseRemoteConfig.Defaults.Clear();
        Wait(0.5f);
        // Half a second in, the scene is still the splash but the six defaults are already there.
        Assert.Equal("splash", EngineLoop.CurrentScene);
        Assert.Equal(6, FirebaseRemoteConfig.Defaults.Count);
        Wait(1f);
        Assert.Equal("menu", EngineLoop.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<ServiceControl>());
        Assert.Equal(6, FirebaseRemoteConfig.Defaults.Count);
        Assert.True(FirebaseRemoteConfig.Defaults.ContainsKey("saleoff"));
    }

    [Fact]
    public void MenuBackdropShowsOneBackgroundAndTwoAIFightersAttackingEachOther()
    {
        ToMenu();
        VisualMenu visual = Find<VisualMenu>();
        // IndexOf gives -1 when the shown sprite is not in sprNen, so the range check also proves
        // the sprite is one of the first two; 1 - shown then picks the other ground group.
        int shown = System.Array.IndexOf(visual.sprNen, visual.nenSprite.sprite2D);
        Assert.InRange(shown, 0, 1);
        Assert.True(visual.visualGroundGroup[shown].activeSelf);
        Assert.False(visual.visualGroundGroup[1 - shown].activeSelf);
        StickmanAI ai1 = GameObject.Find("Bot1").GetComponent<StickmanAI>(), ai2 = GameObject.Find("Bot2").GetComponent<StickmanAI>();
        Stickman bot1 = ai1.GetComponent<Stickman>(), bot2 = ai2.GetComponent<Stickman>();
        Assert.True(ai1.enabled && ai1.readyAttack && ai2.enabled && ai2.readyAttack);
        // Each bot targets the other, and their ally flags differ, so they fight each other.
        Assert.Same(bot2, ai1.TargetStickman);
        Assert.Same(bot1, ai2.TargetStickman);
        Assert.NotEqual(bot1.allyFlag, bot2.allyFlag);
    }

    [Fact]
    public void WorldCarouselScalesCentresUnlocksWithCoinsAndListsTheLevels()
    {
        ToMenu();
        MenuUI menu = Find<MenuUI>();
        WorldItem world1 = GameObject.Find("World1").GetComponent<WorldItem>(), world2 = GameObject.Find("World2").GetComponent<WorldItem>();
        // The centred world is drawn at full scale and the others are shrunk.
        Assert.Equal(1f, world1.transform.localScale.x, 3);
        Assert.True(world2.transform.localScale.x < 1f);
        // The first click on a locked world only centres it; the locker stays shown.
        Do("click World2/WorldItem.Select");
        Assert.Same(world2.gameObject, menu.centerer.centeredObject);
        Assert.Equal(1f, world2.transform.localScale.x, 3);
        Assert.True(world2.locker.activeSelf);
        // With 600 coins, a second click buys the world and leaves 100, so this world costs 600 -
        // 100 = 500.
        Data.Coin = 600;
        Do("click World2/WorldItem.Select");
        Assert.Equal(100, Data.Coin);
        Assert.True(Data.CheckHasWorld(1));
        Assert.False(world2.locker.activeSelf);
        // Buying does not open the levels; only the next click on an owned world does.
        Assert.False(menu.levelPanel.activeSelf);
        Do("click World2/WorldItem.Select");
        // Level 1 shows 0 of 3 stars. Only the first level lock is hidden.
        Assert.Contains("lbLevel1: [b]1  0/3", Screen());
        Assert.False(menu.levelLocks[0].activeSelf);
        Assert.True(menu.levelLocks[1].activeSelf);
    }

    [Fact]
    public void LoadGameStartsALevelOrEndlessAndToMenuReturnsToTheLevelsOrTheCarousel()
    {
        ToMenu();
        // The level started here loads as map ID 1.
        Do("click MenuUI.LoadGame ADVENTURE 0 1");
        Wait(1.5f);
        Assert.Equal("gameplay", EngineLoop.CurrentScene);
        Assert.Equal(1, GameplayController.instance.mapController.data.mapID);
        Assert.True(GameplayController.instance.ingameUI.normalPreGame.activeSelf);
        Do("click GameplayController.ToMenu");
        Wait(1.5f);
        Assert.Equal("menu", EngineLoop.CurrentScene);
        Assert.True(Find<MenuUI>().levelPanel.activeSelf);
        Do("click MenuUI.LoadGame ENDLESS 0 0");
        Wait(1.5f);
        Assert.Equal(GAME_MODE.ENDLESS, GameConfig.instance.SelectingMode);
        Assert.True(GameplayController.instance.ingameUI.endlessPregame.activeSelf);
        Do("click GameplayController.ToDirectMenu");
        Wait(1.5f);
        Assert.Equal("menu", EngineLoop.CurrentScene);
        Assert.False(Find<MenuUI>().levelPanel.activeSelf);
    }

    [Fact]
    public void TryForFreeAfterARewardedAdPlaysTheLockedWorldWithoutUnlockingIt()
    {
        ToMenu();
        // Taken before the click so the test can expect exactly one more rewarded ad.
        int ads = ShowAdmob.Instance.rewardedCount;
        Do("click World2/WorldItem.TryForFree");
        Wait(1.5f);
        Assert.Equal(ads + 1, ShowAdmob.Instance.rewardedCount);
        Assert.Equal("gameplay", EngineLoop.CurrentScene);
        Assert.Equal(GAME_MODE.TRYFREE, GameConfig.instance.SelectingMode);
        Assert.Equal(1, GameConfig.instance.TryFreeMap);
        Assert.Equal(1, GameplayController.instance.mapController.data.worldID);
        Assert.True(GameplayController.instance.ingameUI.tryfreepregame.activeSelf);
        // The world was played on trial and is still not owned.
        Assert.False(Data.CheckHasWorld(1));
    }

    [Fact]
    public void LuckySpinPaysFreeCoinAndVideoSpinsAlsoWhenClosedMidSpinAndCountsDownTheFreeSpin()
    {
        ToMenu();
        LuckySpinUI spin = Find<LuckySpinUI>();
        // A fixed seed keeps the prize that is drawn the same on every run.
        Random.InitState(7);
        Do("click LuckySpinUI.ShowLuckySpin");
        int prizes = Prizes();
        Do("click LuckySpinUI.SpinWithFree");
        Wait(12);
        Assert.True(Prizes() > prizes);
        // The free spin counts down from 20 minutes once it is used. About 12 seconds have passed,
        // so the pattern accepts 19:40 to 19:59.
        Assert.Matches(@"^\[b\]19:[45]\d$", spin.lbTimeLeft.text);
        Do("click LuckySpinUI.HideLuckySpin");
        Do("click LuckySpinUI.ShowLuckySpin");
        Assert.False(spin.groupFreeSpin.activeSelf);
        Data.Coin = 1000;
        Do("click LuckySpinUI.SpinWithCoin");
        // A coin spin takes spinPrice as soon as it starts.
        Assert.Equal(1000 - spin.spinPrice, Data.Coin);
        prizes = Prizes();
        // Closing the wheel before it stops still pays the prize at once, and the 12-second wait
        // that follows pays nothing more.
        Do("click LuckySpinUI.HideLuckySpin");
        Assert.True(Prizes() > prizes);
        prizes = Prizes();
        Wait(12);
        Assert.Equal(prizes, Prizes());
        Do("click LuckySpinUI.ShowLuckySpin");
        Assert.True(spin.backButton.activeSelf);
        Do("click LuckySpinUI.SpinWithCoin");
        prizes = Prizes();
        // Polls for up to 10 seconds (100 steps of 0.1 s) until this spin pays, so the close below
        // happens after payment.
        for (int i = 0; i < 100 && Prizes() == prizes; i++) Wait(0.1f);
        prizes = Prizes();
        Do("click LuckySpinUI.HideLuckySpin"); // while the lights blink
        Assert.Equal(prizes, Prizes());
        Do("click LuckySpinUI.ShowLuckySpin");
        // Placement 3 is the video spin. The back button stays hidden until the wheel has paid.
        Do("click ButtonAD.OnClick 3");
        Assert.False(spin.backButton.activeSelf);
        Wait(12);
        Assert.True(Prizes() > prizes);
        Assert.True(spin.backButton.activeSelf);
    }

    [Fact]
    public void ShopOpensClosesSwitchesPagesAndTabsPaysCoinVideosAndMayRaiseTheSale()
    {
        MenuUI menu = MenuWithoutBonus();
        ShopAllUI shop = ShopAllUI.instance;
        Do("click ShopAllUI.ShowShopAll");
        Assert.True(shop.PanelAll.activeSelf);
        // An open shop raises MenuLevel to 1, and hiding it drops it back to 0.
        Assert.Equal(1, menu.MenuLevel);
        Do("click ShopAllUI.ShowBoosterShop");
        Assert.Equal(TabShown, shop.lbShopBooster.color);
        Assert.NotEqual(TabShown, shop.lbShopCoin.color);
        Do("click ShopAllUI.ShowHeroShop");
        Assert.Equal(TabShown, shop.lbShopHeroes.color);
        Assert.NotEqual(TabShown, shop.lbShopBooster.color);
        Do("click ShopAllUI.HideShopAll");
        Assert.False(shop.PanelAll.activeSelf);
        Assert.Equal(0, menu.MenuLevel);
        Do("click ShopAllUI.DirectShowShopHero");
        // The hero page lies at x = -2560 in the scroll view. Opening it twice and hiding once
        // still leaves MenuLevel at 0.
        Assert.Equal(-2560, shop.scrView.transform.localPosition.x, 3);
        Do("click ShopAllUI.DirectShowShopHero");
        Do("click ShopAllUI.HideShopAll");
        Assert.Equal(0, menu.MenuLevel);
        Do("click ShopAllUI.DirectShowShopCoin");
        Assert.True(shop.PanelAll.activeSelf);
        // The coin page is at x = 0, with its tab coloured as selected.
        Assert.Equal(0, shop.scrView.transform.localPosition.x, 3);
        Assert.Equal(TabShown, shop.lbShopCoin.color);
        // Placements 10 to 14 pay the coin amount of items 0 to 4 in order.
        for (int i = 0; i < 5; i++)
        {
            int coins = Data.Coin;
            Do("click ButtonAD.OnClick " + (10 + i));
            Assert.Equal(coins + shop.coinUI.items[i].coin, Data.Coin);
        }
        // Seed 1 makes the random close raise the sale pop-up.
        Random.InitState(1);
        Do("click ShopAllUI.HideShopAllByRandom");
        Assert.False(shop.PanelAll.activeSelf);
        Assert.True(shop.saleOffUI.panel.activeSelf);
    }

    [Fact]
    public void SaleOfferKeepsItsCooldownShowsTheDiscountAndSellsForCoinsInappOrVideos()
    {
        MenuWithoutBonus();
        SaleOffUI sale = ShopAllUI.instance.saleOffUI;
        // Seed 14 draws the offer checked below: 0.99$ now, 2.99$ before.
        Random.InitState(14);
        Do("click SaleOffUI.ShowPanel false");
        Assert.Equal("0.99$", sale.lbInapp.text);
        Assert.Equal("2.99$", sale.lbOldPrice.text);
        Do("click SaleOffUI.Later");
        Do("click SaleOffUI.ShowPanel false");
        Assert.False(sale.panel.activeSelf);
        Random.InitState(14);
        Do("click SaleOffUI.ShowPanel true");
        Assert.True(sale.panel.activeSelf);
        int requests = PurchaseInappHandler.mInstance.requestCount;
        Host.Click("SaleOffUI.UnlockSaleOffWithInapp");
        // The in-app button only sends a request at 0.99; no hero is granted until the purchase is
        // paid.
        Assert.Equal(requests + 1, PurchaseInappHandler.mInstance.requestCount);
        Assert.Equal(0.99f, PurchaseInappHandler.mInstance.lastPrice);
        Assert.False(Data.HasHero(0));
        Data.Coin = 1500;
        Host.Click("SaleOffUI.UnlockSaleOffWithCoin");
        // 1500 falls to 500, so the coin price of this offer is 1000. Paying unlocks hero 0 and
        // closes the panel.
        Assert.Equal(500, Data.Coin);
        Assert.True(Data.HasHero(0));
        Assert.False(sale.panel.activeSelf);
        Random.InitState(1);
        Do("click SaleOffUI.RandomShowPanel");
        // Seed 1 draws a hero that costs three videos. Each click on placement 7 takes one off the
        // label, and the third unlocks hero 1 and closes the panel.
        Assert.Equal("3", sale.lbVideo.text);
        Do("click ButtonAD.OnClick 7");
        Do("click ButtonAD.OnClick 7");
        Assert.Equal("1", sale.lbVideo.text);
        Assert.False(Data.HasHero(1));
        Do("click ButtonAD.OnClick 7");
        Assert.True(Data.HasHero(1));
        Assert.False(sale.panel.activeSelf);
    }

    [Fact]
    public void HeroShopBuysTheShownHeroWithVideosAndTriesItFreeInAGame()
    {
        ToMenu();
        ShopHeroesUI heroes = ShopAllUI.instance.heroesUI;
        Do("click ShopHeroesUI.ShowHero 4");
        // Hero 4 costs two videos on placement 2.
        Assert.Equal("2", heroes.lbVideo.text);
        Do("click ButtonAD.OnClick 2");
        Assert.Equal("1", heroes.lbVideo.text);
        Assert.False(Data.HasHero(4));
        Do("click ButtonAD.OnClick 2");
        Assert.True(Data.HasHero(4));
        Assert.True(heroes.ownedMark.activeSelf);
        Do("click ShopHeroesUI.ShowHero 1");
        // Placement 1 starts a trial game with the hero shown, which does not buy it.
        Do("click ButtonAD.OnClick 1");
        Wait(1.5f);
        Assert.Equal("gameplay", EngineLoop.CurrentScene);
        Assert.Equal(GAME_MODE.TRYFREE, GameConfig.instance.SelectingMode);
        Assert.Equal(1, GameConfig.instance.TryFreeHero);
        Assert.Equal(1, GameplayController.instance.players[0].heroID);
        Assert.Equal(80, GameplayController.instance.players[0].maxHealth); // the hero's own, not the level's 100
        Assert.False(Data.HasHero(1));
    }

    [Fact]
    public void DailyBonusShowsOnceADayAndAVideoPaysItTwiceOnce()
    {
        ToMenu();
        MenuUI menu = Find<MenuUI>();
        Assert.True(menu.dailyBonusPanel.activeSelf);
        // The label shows Data.DailyBonus.
        Assert.Contains("lbDailyBonus: [b]" + Data.DailyBonus, Screen());
        int coins = Data.Coin;
        Do("click ButtonAD.OnClick 4");
        // Placement 4 pays the bonus twice over and closes the panel. A second click pays nothing.
        Assert.Equal(coins + 2 * Data.DailyBonus, Data.Coin);
        Assert.False(menu.dailyBonusPanel.activeSelf);
        Do("click ButtonAD.OnClick 4");
        Assert.Equal(coins + 2 * Data.DailyBonus, Data.Coin);
        // After a restart the panel stays hidden, because the bonus was already claimed.
        Restart();
        ToMenu();
        Assert.False(Find<MenuUI>().dailyBonusPanel.activeSelf);
    }

    [Fact]
    public void MenuStartAsksForOneFullscreenAdAndButtonADPaysTheRewardWhenTheAdCallsBack()
    {
        // A static counter, read before the menu starts so that exactly one new fullscreen request
        // can be expected.
        int requests = SDKManager.requestCount;
        ToMenu();
        Wait(2);
        Assert.Equal(requests + 1, SDKManager.requestCount);
        Assert.Equal(2, SDKManager.lastType);
        Assert.Equal(0, SDKManager.lastIndex);
        // In AD mode the button only sends a request, of type 3; the 100 coins of placement 10
        // arrive when CallBack runs.
        Find<SDKManager>().m_SDKType = SDKType.AD;
        int coins = Data.Coin;
        Do("click ButtonAD.OnClick 10");
        Assert.Equal(3, SDKManager.lastType);
        Assert.Equal(coins, Data.Coin);
        Do("click ButtonAD.CallBack");
        Assert.Equal(coins + 100, Data.Coin);
    }
}
