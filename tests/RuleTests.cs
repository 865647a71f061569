/*
 * Checks the rules the features rest on: saved progress across a restart, wave order and mission
 * checks on a map, offer prices with discounts, lucky spin prize bands and the free-spin timer, AI
 * difficulty, and refusals when coins are short. Seed searches for a UnityEngine.Random seed that
 * forces the first Range draw, so a test can pick a spin band or an offer index. Prizes takes a
 * snapshot of coins and the four booster counts as an array, in a fixed order, so gains can be
 * compared item by item. Tests drive the game with text commands and waits, then read Data, UI
 * labels and component fields.
 */
using System.Collections.Generic;
using System.Linq;
using AIThongMinhVaiCaLoz;
using UnityEngine;
using Xunit;

/// <summary>The rules the game's features rest on, related cases grouped.</summary>
public class RuleTests : GameTest
{
    /// <summary>A seed after which the first Random.Range(0, max) gives value.</summary>
    static int Seed(int max, int value)
    {
        // Tries seeds 0, 1, 2 and so on, re-seeding before each draw, until the first Range(0,
        // max) equals value. The draw moves the state on, so callers seed again with the result.
        // The loop never ends if value lies outside 0 to max - 1.
        int seed = 0;
        for (Random.InitState(seed); Random.Range(0, max) != value; Random.InitState(++seed)) { }
        return seed;
    }

    static int[] Prizes()
    {
        // The order is coin, heal, shield, buff, weapon. The spin test zips two snapshots in this
        // order to get the gain of each item.
        return new[] { Data.Coin, Data.HealBooster, Data.ShieldBooster, Data.BuffBooster, Data.WeaponBooster };
    }

    [Fact]
    public void UnlocksStarsHeroesCoinsBoostersAndMapsSurviveARestart()
    {
        ToMenu();
        // The levels of world 0 start locked.
        Assert.False(Data.CheckNextLevelUnlocked(0, 0));
        Data.UnlockNextLevel(0, 0);
        Data.UnlockNextLevel(0, 2);
        Data.UnlockNextLevel(1, 2);
        Data.SaveNewWorldUnlock(1, 2);
        Data.SaveStar(0, 0, 2);
        Data.SaveStar(0, 0, 1);
        Data.SaveStar(1, 1, 3);
        // A saved hero with health level 2 and damage level 1 (nothing in the game raises levels).
        PlayerPrefs.SetString("Heroes", "3:2:1");
        Data.UnlockHero(5);
        Data.Coin = 250;
        Data.HealBooster = 1;
        Data.ShieldBooster = 2;
        Data.BuffBooster = 3;
        Data.WeaponBooster = 4;
        Data.AddPrefabUnlock(2);
        Data.AddPrefabUnlock(2);
        Restart();
        ToMenu();
        Assert.True(Data.CheckNextLevelUnlocked(0, 0));
        Assert.False(Data.CheckNextLevelUnlocked(0, 1));
        Assert.True(Data.CheckNextLevelUnlocked(0, 2));
        Assert.True(Data.CheckHasWorld(1));
        Assert.False(Data.CheckNextLevelUnlocked(1, 0));
        Assert.True(Data.CheckNextLevelUnlocked(1, 1));
        Assert.False(Data.CheckHasWorld(2));
        Assert.Equal(new[] { 2, 0, 3 }, new[] { Data.GetStar(0, 0), Data.GetStar(0, 1), Data.GetStar(1, 1) });
        // Heroes 3 and 5 leave the lock list, and the other six of 0 to 7 remain.
        Assert.Equal(new List<int> { 0, 1, 2, 4, 6, 7 }, Data.HeroLocks);
        Assert.True(Data.HasHero(3) && Data.HasHero(5) && !Data.HasHero(0));
        Assert.Equal(new[] { 2, 1, 0 }, new[] { Data.GetHeroLevel(3, true), Data.GetHeroLevel(3, false), Data.GetHeroLevel(5, true) });
        Assert.Equal(new[] { 250, 1, 2, 3, 4 }, Prizes());
        Assert.Equal(new List<int> { 0, 2 }, Data.PrefabUnlocks);
        string screen = Screen();
        // Each world label adds up its own stars out of 9: 2 for world 1 and 3 for world 2.
        Assert.Contains("lbStar: [b]2/9", screen);
        Assert.Contains("lbStar: [b]3/9", screen);
        Assert.False(GameObject.Find("World2").GetComponent<WorldItem>().locker.activeSelf);
        Do("click MenuUI.ShowLevels 1");
        MenuUI menu = Find<MenuUI>();
        Assert.Equal(new[] { false, true, false }, new[] { menu.levelLocks[0].activeSelf, menu.levelLocks[1].activeSelf, menu.levelLocks[2].activeSelf });
    }

    [Fact]
    public void NextWaveSkipsMissingOrdersAndWrapsAndEachMissionChecksItsOwnRule()
    {
        ToMenu();
        MapBot bot(int order) => new MapBot(true, order, Color.black, -1, -1, -1, 30, 0, 10);
        MapMission m(int id, int num) => new MapMission(id, num);
        Map map = new GameObject("TestMap").AddComponent<Map>();
        // The missions are pairs of ID and number. The first mission with ID 4 sets timerLevel to
        // 20, and the first with ID 5 sets fightUntilGetEnough to 7; the later 4:30 and 5:3 are
        // ignored.
        map.data = new MapData(0, 0, 60, new List<MapMission> { m(4, 20), m(5, 7), m(4, 30), m(5, 3) },
            new List<MapBot> { bot(0), bot(3), bot(1), bot(3) }, new List<MapWeapon>(), new List<int> { 4, 5 }, null);
        Assert.Equal(20, map.timerLevel);
        Assert.Equal(7, map.fightUntilGetEnough);
        var seen = new List<(int, int)>();
        for (int i = 0; i < 4; i++)
        {
            map.NextWave();
            seen.Add((map.playingwave, map.usingprefabindex));
        }
        // The bot orders are 0, 3, 1, 3. The waves go 1, then 3 because no bot has order 2, then
        // back to 0 after the highest order, then 1. The prefab index alternates over the two
        // entries of the int list.
        Assert.Equal(new List<(int, int)> { (1, 1), (3, 0), (0, 1), (1, 0) }, seen);
        // A map with neither mission ID sets both values to 0.
        map.data = Data.GetMap(0, 0);
        Assert.Equal(0, map.timerLevel);
        Assert.Equal(0, map.fightUntilGetEnough);

        Stickman s = GameObject.Find("Bot1").GetComponent<Stickman>();
        s.killCount = 2;
        s.boosted = false;
        s.maxHealth = 60;
        s.currentHealth = 45;
        // With ID 0, a third argument of 2 passes and 3 fails.
        Assert.True(m(0, 9).CheckAchie(s, 0, 2));
        Assert.False(m(0, 0).CheckAchie(s, 0, 3));
        Assert.True(m(1, 0).CheckAchie(s, 0, 0));
        // The bot is at 45 of 60 health, which is 75%. A number of 74 passes and 75 fails.
        Assert.True(m(2, 74).CheckAchie(s, 0, 0));
        Assert.False(m(2, 75).CheckAchie(s, 0, 0));
        // ID 3 needs the second argument below the number: 59 passes and 60 fails. ID 4 needs it
        // to be at least the number: 20 passes and 19 fails.
        Assert.True(m(3, 60).CheckAchie(s, 59, 0));
        Assert.False(m(3, 60).CheckAchie(s, 60, 0));
        Assert.True(m(4, 20).CheckAchie(s, 20, 0));
        Assert.False(m(4, 20).CheckAchie(s, 19, 0));
        // ID 5 compares killCount, which is 2, with the number: 2 passes and 3 fails. An ID of 6
        // fails.
        Assert.True(m(5, 2).CheckAchie(s, 0, 0));
        Assert.False(m(5, 3).CheckAchie(s, 0, 0));
        Assert.False(m(6, 0).CheckAchie(s, 0, 0));
        s.boosted = true;
        s.maxHealth = 1000;
        s.currentHealth = 599;
        // A boosted bot fails ID 1. At 599 of 1000 health it also fails ID 2 with 59.
        Assert.False(m(1, 0).CheckAchie(s, 0, 0));
        Assert.False(m(2, 59).CheckAchie(s, 0, 0));
    }

    [Fact]
    public void OfferPricesTakeTheDiscountClampedAndRecomputedAndClampTheVideoCount()
    {
        ToMenu();
        // More videos watched than the trial hero's price of 3.
        Data.GetHeroData(1).videoWatched = 4;
        Do("click ShopHeroesUI.ShowHero 1");
        Do("click ButtonAD.OnClick 1");
        Wait(1.5f);
        Do("click GameplayController.StartGame");
        Wait(3.5f);
        PunchBot();
        Wait(2.5f);
        IngameUIController ui = GameplayController.instance.ingameUI;
        SaleOffUI sale = ShopAllUI.instance.saleOffUI;
        Assert.True(ui.heroGroup.activeSelf);
        // A price of 3 videos less 4 watched would be -1, so the label shows the count clamped to
        // 0.
        Assert.Equal("0", ui.lbVideoPrice.text);
        Assert.True(ui.buttonVideoPurchase.activeSelf && !ui.buttonInappPurchase.activeSelf);
        // Makes the given hero the trial hero and opens the hero panel. It then seeds Random so
        // the sale draws that hero's index in HeroLocks and opens the sale pop-up, letting both
        // panels price the same hero.
        void offer(int hero)
        {
            GameConfig.instance.TryFreeHero = hero;
            Do("click IngameUIController.ShowPanelHero");
            List<int> locks = Data.HeroLocks;
            Random.InitState(Seed(locks.Count, locks.IndexOf(hero)));
            Do("click SaleOffUI.ShowPanel true");
        }
        // The in-game panel and the sale pop-up must show the same price, and the same percent
        // when there is a discount. A null percent means no discount, so the sale group and the
        // old price are hidden.
        void check(string inapp, string percent)
        {
            Assert.Equal(new[] { inapp, inapp }, new[] { ui.lbInapp.text, sale.lbInapp.text });
            Assert.Equal(percent != null, ui.saleGroup.activeSelf);
            Assert.Equal(percent != null, sale.lbOldPrice.gameObject.activeSelf);
            if (percent != null) Assert.Equal(new[] { percent, percent }, new[] { ui.lbPercent.text, sale.lbPercent.text });
            Assert.True(ui.buttonInappPurchase.activeSelf && !ui.buttonVideoPurchase.activeSelf);
            Assert.True(sale.buttonInapp.activeSelf && !sale.buttonVideo.activeSelf);
        }
        offer(0);
        // Hero 0 sells at 0.99 instead of 2.99: 1 - 0.99 / 2.99 is about 0.67, shown as -67%.
        check("0.99$", "[b]-67%");
        Assert.Equal("2.99$", ui.lbOldPrice.text);
        // The in-app button only sends a request, at 0.99; hero 0 stays locked.
        Do("click IngameUIController.unlockInapp");
        Assert.Equal(0.99f, PurchaseInappHandler.mInstance.lastPrice);
        Assert.False(Data.HasHero(0));
        offer(3);
        check("1.99$", "[b]-51%");
        offer(2);
        // Hero 2 has no discount in the default config, so it shows its full 4.99 without a
        // percent.
        check("4.99$", null);
        string ids = GameConfig.DiscountIDs, values = GameConfig.DiscountValues;
        try
        {
            // Remote config: hero 2 at 90% takes the value at its own index and clamps up to 1.
            GameConfig.DiscountIDs = "5:2";
            GameConfig.DiscountValues = "10:90";
            offer(2);
            // The price is clamped to 0.99, and the percent shown comes from the clamped price
            // instead of the configured 90.
            check("0.99$", "[b]-81%");
        }
        finally
        {
            // Restores the static config strings, even when an assertion fails, so the values set
            // here do not leak into other tests.
            GameConfig.DiscountIDs = ids;
            GameConfig.DiscountValues = values;
        }
        // Hero 1 already has 4 videos watched, so the sale pop-up offers videos, and one more
        // video both zeroes the label and unlocks the hero.
        offer(1);
        Assert.True(sale.buttonVideo.activeSelf && !sale.buttonInapp.activeSelf);
        Do("click ButtonAD.OnClick 7");
        Assert.Equal("0", sale.lbVideo.text);
        Assert.True(Data.HasHero(1));
    }

    [Fact]
    public void SpinPrizeFollowsTheWinrateBandsIsPaidOnceAndTheFreeSpinReturnsAfter1200Seconds()
    {
        ToMenu();
        LuckySpinUI spin = Find<LuckySpinUI>();
        // The text shown on a fresh start, before the free spin is used.
        Assert.Equal("Free spin ready", spin.lbTimeLeft.text);
        Do("click LuckySpinUI.ShowLuckySpin");
        Data.Coin = 5000;
        // Each key is the forced first Range(0, 99) draw. Each value lists the gains of coin,
        // heal, shield, buff and weapon. The pairs 29/30, 59/60 and 79/80 sit on either side of a
        // band edge.
        var bands = new Dictionary<int, string>
        {
            { 29, "100,0,0,0,0" }, { 30, "200,0,0,0,0" }, { 59, "0,1,0,0,0" }, { 60, "0,0,1,0,0" },
            { 79, "0,0,0,1,0" }, { 80, "0,0,0,0,1" }, { 93, "500,0,0,0,0" }, { 94, "0,1,1,1,1" }, { 98, "0,1,1,1,1" }
        };
        foreach (var band in bands)
        {
            Random.InitState(Seed(99, band.Key));
            Do("click LuckySpinUI.SpinWithCoin");
            // The snapshot is taken after the coin spin has charged its price, so the difference
            // holds only the prize.
            int[] before = Prizes();
            Do("click LuckySpinUI.HideLuckySpin");
            // The close pays the prize; the 8-second wait checks that the finished spin pays
            // nothing a second time.
            Wait(8);
            // The key is added to both sides so that a failed comparison names the band.
            Assert.Equal(band.Key + ":" + band.Value, band.Key + ":" + string.Join(",", Prizes().Zip(before, (a, b) => a - b)));
            Do("click LuckySpinUI.ShowLuckySpin");
        }
        Do("click LuckySpinUI.SpinWithFree");
        Do("click LuckySpinUI.HideLuckySpin");
        Wait(1);
        // The count starts at 20 minutes. One second later the label may read 20:00 or 19:59,
        // depending on where the second boundary falls.
        Assert.Matches(@"^\[b\](20:00|19:59)$", spin.lbTimeLeft.text);
        // After 1199 seconds, one or two seconds are left and the coin group shows. Two more
        // seconds pass 1200, and the free spin comes back with its tick icon.
        Wait(1198);
        Assert.Matches(@"^\[b\]00:0[12]$", spin.lbTimeLeft.text);
        Assert.True(spin.groupPayToSpin.activeSelf && !spin.groupFreeSpin.activeSelf);
        Wait(2);
        Assert.Equal("Free spin ready", spin.lbTimeLeft.text);
        Assert.True(spin.groupFreeSpin.activeSelf && spin.tickicon.activeSelf);
        Do("click LuckySpinUI.ShowLuckySpin");
        // Using the free spin again starts the 20-minute count once more.
        Do("click LuckySpinUI.SpinWithFree");
        Do("click LuckySpinUI.HideLuckySpin");
        Wait(1);
        Assert.Matches(@"^\[b\](20:00|19:59)$", spin.lbTimeLeft.text);
    }

    [Fact]
    public void SetDifficultySetsTheDecisionRateAndTheAttackRangeAndRateOfWhatIsHeld()
    {
        Play("ADVENTURE", 0, 1);
        StickmanAI ai = GameObject.Find("Bot").GetComponent<StickmanAI>();
        var rates = new List<float>();
        foreach (int diff in new[] { 0, -1, 1, 2, 3, 7 })
        {
            Do("click Bot/StickmanAI.SetDifficulty " + diff);
            rates.Add(ai.decideMoveRate);
        }
        // Difficulty 0 and -1 give 0.3, 1 gives 0.2, and 2, 3 and 7 all give 0.1.
        Assert.Equal(new List<float> { 0.3f, 0.3f, 0.2f, 0.1f, 0.1f, 0.1f }, rates);
        foreach (int diffculty in new[] { 0, 3 })
        {
            ai.diffculty = diffculty;
            Random.InitState(5);
            // The rate comes from the diffculty field, not from the argument 1. With seed 5 and a
            // draw r, field 3 gives r + 0.6, and field 0 gives r + 0.12 + 1.5.
            float expected = Random.Range(0.1f, 0.2f) + 0.04f * (3 - diffculty) + 0.3f * (5 - diffculty);
            // Re-seeding gives SetDifficulty the same draw r that the expected value used.
            Random.InitState(5);
            Do("click Bot/StickmanAI.SetDifficulty 1");
            // A range of 4 holds for both field values here.
            Assert.Equal(4f, ai.weaponAttackRange);
            Assert.Equal(expected, ai.attackRate, 4);
        }
        foreach (string weapon in new[] { "Sword(Clone)", "Pistol(Clone)" })
        {
            // Throwing the held weapon and hitting the arm with another makes the bot hold the new
            // weapon. Range and rate then come from that weapon's preferedRange and attackDelay.
            Do("click Bot/armR/StickmanHolder.ThrowWeapon");
            Do("hit Bot/armR " + weapon);
            Weapon w = GameObject.Find(weapon).GetComponent<Weapon>();
            Do("click Bot/StickmanAI.SetDifficulty 2");
            Assert.Equal((w.preferedRange, w.attackDelay), (ai.weaponAttackRange, ai.attackRate));
        }
        // The pistol, held last, gives a range of 15 and a rate of 0.3.
        Assert.Equal((15f, 0.3f), (ai.weaponAttackRange, ai.attackRate));
    }

    [Fact]
    public void ARefusedCoinCheckOrAnUnpaidPurchaseChangesNothingAndOpensTheCoinPage()
    {
        // The second launch of the day: no daily bonus panel to hold back the sale pop-up.
        ToMenu();
        Restart();
        ToMenu();
        MenuUI menu = Find<MenuUI>();
        ShopAllUI shop = ShopAllUI.instance;
        SaleOffUI sale = shop.saleOffUI;
        LuckySpinUI spin = Find<LuckySpinUI>();
        // 90 coins is too few for each purchase tried below, as the unchanged totals show.
        Data.Coin = 90;
        // Checks that nothing was granted and that the shop opened on its coin page. It then
        // switches tabs and hides the shop so the next refusal starts from a closed shop.
        void refused()
        {
            Assert.Equal(new[] { 90, 0, 0, 0, 0 }, Prizes());
            Assert.Equal(8, Data.HeroLocks.Count);
            Assert.False(Data.CheckHasWorld(1));
            Assert.True(shop.PanelAll.activeSelf);
            Assert.Same(shop.coinTF.gameObject, shop.centerShop.centeredObject);
            Do("click ShopAllUI.ShowHeroShop");
            Do("click ShopAllUI.HideShopAll");
        }
        // The first click centres the world, and the second tries to buy it and is refused.
        Do("click World2/WorldItem.Select");
        Do("click World2/WorldItem.Select");
        Assert.True(GameObject.Find("World2").GetComponent<WorldItem>().locker.activeSelf);
        refused();
        Do("click LuckySpinUI.ShowLuckySpin");
        Do("click LuckySpinUI.SpinWithCoin");
        Wait(10);
        // The back button shows after 10 seconds, so no spin began.
        Assert.True(spin.backButton.activeSelf);
        refused();
        Do("click SaleOffUI.ShowPanel true");
        Do("click SaleOffUI.UnlockSaleOffWithCoin");
        // The sale pop-up stays open after its coin price is refused.
        Assert.True(sale.panel.activeSelf);
        refused();
        int requests = PurchaseInappHandler.mInstance.requestCount;
        Do("click SaleOffUI.UnlockSaleOffWithInapp");
        // The in-app button still sends a request, but it unlocks no hero while unpaid.
        Assert.Equal(requests + 1, PurchaseInappHandler.mInstance.requestCount);
        Assert.True(sale.panel.activeSelf);
        Assert.Equal(8, Data.HeroLocks.Count);
        // This callback pays nothing here.
        Do("click ButtonAD.CallBack");
        Assert.Equal(new[] { 90, 0, 0, 0, 0 }, Prizes());
        Assert.Equal(1, menu.MenuLevel);
        Assert.Equal("menu", EngineLoop.CurrentScene);
    }
}
