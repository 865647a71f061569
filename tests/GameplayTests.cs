/*
 * Drives the game through the host's command lines (clicks on named methods, hits between named
 * objects, waits in game seconds) and checks scene objects, UI labels, GameData and settings after
 * each step. Each test starts on a fresh PlayerPrefs file set up by GameTest. The helpers here
 * open a level on its pregame panel (Open), start it and kill one side (StartAndLose), start free
 * trials (Trial) and play short won games (Games). The tests rely on fixed waits: 1.5 s for a
 * scene load, 3.5 s for the 3-2-1 countdown and 2.1 s after a death before the end panels are
 * read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    /// <summary>
    /// Language keys of the heroes, indexed by hero ID. The offer test looks up the name for
    /// gc.helpHeroID here, so the order must match the game's hero IDs; for example, ShowHero 4
    /// shows Zombie, which matches "zombie" at index 4.
    /// </summary>
    static readonly string[] HeroKeys = { "santa", "spiderman", "hulk", "ironman", "zombie", "captainamerica", "wolverine", "hawkeye" };

    /// <summary>
    /// Looked up by name on every call instead of cached, so after NextLevel or Restart it finds
    /// whichever Bot the scene holds at that moment.
    /// </summary>
    static Stickman Bot()
    {
        return GameObject.Find("Bot").GetComponent<Stickman>();
    }

    /// <summary>From the menu into the gameplay scene, still on the pregame panel.</summary>
    static GameplayController Open(string mode, int world, int level)
    {
        ToMenu();
        Do("click MenuUI.LoadGame " + mode + " " + world + " " + level);
        // The wait covers the scene load. Unlike GameTest.Play, this helper neither checks the
        // scene name nor presses Start, so callers can inspect or arrange the pregame state first.
        Wait(1.5f);
        return GameplayController.instance;
    }

    /// <summary>Starts the prepared game, lets the countdown run out, and the loser dies to a kill booster.</summary>
    static void StartAndLose(string loser)
    {
        Do("click GameplayController.StartGame");
        // Lets the 3-2-1 countdown run out, so the kill below happens during play.
        Wait(3.5f);
        // The argument names the side whose enemy dies: Player removes a bot and so wins, while
        // Bot kills the player.
        Do("click GameplayController.KillOneEnemy " + loser);
        // Gives the death time to lead into the end panels that callers then read.
        Wait(2.1f);
    }

    /// <summary>The player swings the held sword at the first live bot until it dies.</summary>
    static void SlashBot()
    {
        Stickman bot = Bot();
        Do("click Controller.Attack true");
        // Up to 20 swings, 0.2 s apart. A sword that never kills ends the loop after 4 s of game
        // time, and the assert below fails instead of the loop running forever.
        for (int i = 0; i < 20 && bot.isAlive; i++)
        {
            // The held clone is named Sword(Clone), so the pickup before this call must have been
            // the level's sword.
            Do("hit Sword(Clone) Bot/torso");
            Wait(0.2f);
        }
        Do("click Controller.Attack false");
        Assert.False(bot.isAlive);
    }

    [Fact]
    public void CampaignLevelCountsDownPaysTheKillSavesThreeStarsAndMovesOnThroughWavesAndMaps()
    {
        // World 0, level 0 of adventure mode. The pregame panel is still up because Open does not
        // press Start.
        GameplayController gc = Open("ADVENTURE", 0, 0);
        IngameUIController ui = gc.ingameUI;
        Assert.True(ui.normalPreGame.activeInHierarchy);
        Assert.Equal("Kill all enemies", ui.premission1.text);
        // Any of the twelve tip0 to tip11 texts in the current language is accepted, so the check
        // does not depend on which tip is shown.
        Assert.Contains(ui.lbTip.text, Enumerable.Range(0, 12).Select(i => Data.usingLanguage["tip" + i].Value));
        Do("click GameplayController.StartGame");
        Assert.Equal("3", gc.lbTimeCount.text);
        // The label is checked 0.75 s in, while it shows [b]2, and again 3.25 s in, after the
        // countdown, when its object has been switched off.
        Wait(0.75f);
        Assert.Equal("[b]2", gc.lbTimeCount.text);
        Wait(2.5f);
        Assert.False(gc.lbTimeCount.gameObject.activeSelf);
        // The player's torso touching the laid-out sword picks it up, which SlashBot needs because
        // it swings Sword(Clone).
        Do("hit Player/torso Sword(Clone)");
        SlashBot();
        // A campaign kill pays 10 coins, and the flying text shows the same +10; the first endless
        // kill in the next test pays 5.
        Assert.Equal(10, Data.Coin);
        Assert.Equal("+10", Find<NGUIFlyingText>().lbCoin.text);
        Assert.Equal("You win", gc.lbWinOrLoose.text);
        Wait(2.1f);
        Assert.Equal(3, Data.GetStar(0, 0));
        Assert.True(Data.CheckNextLevelUnlocked(0, 0));
        // [s] and [/s] are NGUI's strikethrough markup, so the finished mission shows struck out
        // on the post-game panel.
        Assert.Equal("[s]Kill all enemies[/s]", ui.postmission1.text);
        Assert.True(ui.buttonNextLevel.activeInHierarchy);

        // Level 2: wave 0 and 1 together, then a map change brings wave 2.
        Do("click GameplayController.NextLevel");
        Assert.Equal("Forest Level [b]2[/b]", ui.worldPregame.text);
        gc.controlStickman.transform.position = new Vector3(20, 1, 0); // near the spawn points at 15 and 25
        Bot().transform.position = new Vector3(-20, 1, 0); // near those at -15 and -25
        Do("click GameplayController.StartGame");
        Wait(3.5f);
        // Three players: the player plus the two bots of waves 0 and 1, which come together.
        Assert.Equal(3, gc.players.Count);
        // The first PunchBot kills one bot of the pair, and after 1.1 s the second call takes the
        // other one. The 2.5 s wait then lets the map change and wave 2 arrive.
        PunchBot();
        Wait(1.1f);
        PunchBot();
        Wait(2.5f);
        // Map prefab 1 has replaced Map0, whose clone is gone, and the wave 2 bot starts with a
        // weapon.
        Assert.Equal(1, gc.mapController.usingPrefab.prefabID);
        Assert.Null(GameObject.Find("Map0(Clone)"));
        Assert.True(Bot().HasWeapon);
        // Restart goes back to the pregame panel and to the first map of the level.
        Do("click GameplayController.Restart");
        Assert.Equal(GAMEPLAY_STATE.PREGAME, gc.State);
        Assert.Equal(0, gc.mapController.usingPrefab.prefabID);
        Do("click GameplayController.ToMenu");
        ToMenu();
        // The menu's level 1 label shows the level number and its 3 of 3 stars, read back after
        // the scene reload.
        Assert.Equal("[b]1  3/3", GameObject.Find("lbLevel1").GetComponent<UILabel>().text);
    }

    [Fact]
    public void EndlessModeBringsWavesPaysByStageHealsOffersOneContinueThenEndsWithTheBestScore()
    {
        GameplayController gc = Play("ENDLESS", 0, 0);
        Stickman player = gc.controlStickman;
        player.TakeDamage(null, 20); // a wound to heal
        PunchBot();
        // The first endless kill pays 5 coins.
        Assert.Equal(5, Data.Coin);
        Wait(1.5f);
        // Stage 1 begins 1.5 s after that kill, with three players on the field, the earlier wound
        // healed and weapons laid out.
        Assert.Equal(1, gc.endlessModeData.mapStage);
        Assert.Equal(3, gc.players.Count);
        Assert.Equal(player.maxHealth, player.currentHealth);
        Assert.NotEmpty(Object.FindObjectsOfType<Weapon>());
        Wait(3.5f);
        PunchBot();
        // The total goes from 5 to 15, so this second kill paid 10: the pay grows with the stage.
        Assert.Equal(15, Data.Coin);
        player.transform.position = new Vector3(20, 1, 0); // near the spawn points at 15 and 25
        // Player as the argument removes one of the player's enemies, which makes the next stage
        // come.
        Do("click GameplayController.KillOneEnemy Player");
        Wait(5);
        // Five seconds on, the field holds four players, one more than in stage 1.
        Assert.Equal(4, gc.players.Count);

        Do("click GameplayController.KillOneEnemy Bot");
        // The first death in endless opens the continue panel and stops time at timeScale 0.
        Assert.True(gc.pcontinue.panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Continuing by video revives the player at full health and resumes play. The second death
        // below then ends the run at once, so only one continue is offered.
        Do("click PanelContinueEndless.ContinueWithVideo");
        Assert.False(gc.pcontinue.panel.activeSelf);
        Assert.True(player.isAlive);
        Assert.Equal(player.maxHealth, player.currentHealth);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, gc.State);

        Do("click GameplayController.KillOneEnemy Bot");
        Assert.False(player.isAlive);
        Assert.Equal("Game over", gc.lbWinOrLoose.text);
        Wait(2.1f);
        // The best score is the run's three kills: two by PunchBot and one by KillOneEnemy Player.
        Assert.Equal(3, Data.EndlessBest);
        Assert.Equal("[b]3", gc.ingameUI.killEndless.text);
        // The expected text is built from gameTimeRun, so the check does not depend on the exact
        // seconds played.
        Assert.Equal("[b]" + gc.gameTimeRun, gc.ingameUI.timeEndless.text);
        Assert.Equal("[b]3", gc.ingameUI.highScoreEndless.text);
    }

    /// <summary>From the menu, starts a free trial with the given clicks and plays it until the loser dies.</summary>
    static IngameUIController Trial(string loser, params string[] clicks)
    {
        ToMenu();
        // Each click is typed as given, for example a shop hero page followed by the ad trial
        // button.
        foreach (string click in clicks) Do("click " + click);
        Wait(1.5f);
        // The clicks must have put the game into TRYFREE mode; otherwise the rest of the helper
        // would exercise another mode.
        Assert.Equal(GAME_MODE.TRYFREE, GameConfig.instance.SelectingMode);
        StartAndLose(loser);
        return GameplayController.instance.ingameUI;
    }

    [Fact]
    public void FreeTrialEndsAtTheFirstDeathThenSellsTheHeroOrTheWorld()
    {
        // The purchase request count is read first and compared relatively, not against zero.
        int requests = PurchaseInappHandler.mInstance.requestCount;
        // With Player as loser the bot dies, so the trial ends in a win, and the end panel offers
        // hero 0 by in-app purchase.
        IngameUIController ui = Trial("Player", "ShopHeroesUI.ShowHero 0", "ButtonAD.OnClick 1");
        Assert.Equal("You win", GameplayController.instance.lbWinOrLoose.text);
        Assert.True(ui.buttonInappPurchase.activeInHierarchy);
        Do("click IngameUIController.unlockInapp");
        Assert.Equal(requests + 1, PurchaseInappHandler.mInstance.requestCount);
        Assert.Equal(0.99f, PurchaseInappHandler.mInstance.lastPrice, 3);
        Do("click IngameUIController.LaterTry");
        // LaterTry declines the offer, so hero 0 stays locked.
        Assert.False(Data.HasHero(0));

        // Hero 4 is offered for videos only. After one BuyWithVideo the label reads 1 but the hero
        // is still locked, and ButtonAD.OnClick 5 then unlocks it.
        ui = Trial("Bot", "ShopHeroesUI.ShowHero 4", "ButtonAD.OnClick 1");
        Assert.Equal("You lose", GameplayController.instance.lbWinOrLoose.text);
        Assert.Equal("Zombie", ui.lbName.text);
        Assert.True(ui.buttonVideoPurchase.activeSelf && !ui.buttonInappPurchase.activeSelf);
        Do("click IngameUIController.BuyWithVideo");
        Assert.Equal("1", ui.lbVideoPrice.text);
        Assert.False(Data.HasHero(4));
        Do("click ButtonAD.OnClick 5");
        Assert.True(Data.HasHero(4));

        ui = Trial("Bot", "ShopHeroesUI.ShowHero 1", "ButtonAD.OnClick 1");
        // Going from 1600 coins to 100 shows that hero 1 costs 1500. The hero is then owned and
        // becomes the hero in use.
        Data.Coin = 1600;
        Do("click IngameUIController.UnlockCoin");
        Assert.Equal(100, Data.Coin);
        Assert.True(Data.HasHero(1));
        Assert.Equal(1, GameConfig.instance.UsingHero);

        // The trial button of World2 tries world index 1. Its price label reads 500, so 600 coins
        // minus 500 leaves 100 after the coin unlock.
        ui = Trial("Bot", "World2/WorldItem.TryForFree");
        Assert.True(ui.worldGroup.activeInHierarchy);
        Assert.Equal("500", ui.lbCoinWorld.text);
        Data.Coin = 600;
        Do("click IngameUIController.UnlockCoinTry");
        Assert.Equal(100, Data.Coin);
        Assert.True(Data.CheckHasWorld(1));
        ToMenu();
    }

    [Fact]
    public void SecondLossOnALevelOffersAHeroThatPlaysTheNextGameAndIsThenOfferedForSale()
    {
        // Heroes 0, 2, 3 and 6 are owned, so the help offer must pick from the remaining heroes.
        foreach (int owned in new[] { 0, 2, 3, 6 }) Data.UnlockHero(owned); // left to offer: heroes sold for videos
        GameplayController gc = Open("ADVENTURE", 0, 0);
        StartAndLose("Bot");
        // The first loss on the level shows no help panel; the second loss, after Restart, does.
        Assert.False(gc.helpUI.panel.activeSelf);
        Do("click GameplayController.Restart");
        StartAndLose("Bot");
        Assert.True(gc.helpUI.panel.activeSelf);
        Do("click HeroHelpUI.HelpMeNow");
        // The offered hero is read from the game rather than fixed, and its display name comes
        // from HeroKeys by that ID.
        int hero = gc.helpHeroID;
        string name = Data.usingLanguage[HeroKeys[hero]].Value;
        Assert.Equal("Get help from " + name, gc.helpUI.lbName.text);
        Assert.False(gc.helpUI.panel.activeSelf);
        // Accepting help returns to the pregame panel with the player switched to the offered
        // hero.
        Assert.Equal(GAMEPLAY_STATE.PREGAME, gc.State);
        Assert.Equal(hero, gc.controlStickman.heroID);
        // This time the bot dies, so the helped game ends in a win, and the end panel then offers
        // the helping hero for videos and coins.
        StartAndLose("Player");
        IngameUIController ui = gc.ingameUI;
        Assert.True(ui.heroGroup.activeInHierarchy);
        Assert.True(ui.continueButton.activeSelf);
        Assert.Equal(name, ui.lbName.text);
        Assert.True(ui.buttonVideoPurchase.activeSelf && !ui.buttonInappPurchase.activeSelf);
        // The coin label shows the hero's coinPrice from GameData, while the hero itself stays
        // unowned.
        Assert.Equal(Data.GetHeroData(hero).coinPrice.ToString(), ui.lbCoin.text);
        Assert.False(Data.HasHero(hero));
    }

    [Fact]
    public void PauseStopsTimeAndTheSoundMusicAndParticleSettingsAreKept()
    {
        GameplayController gc = Play("ADVENTURE", 0, 0);
        IngameUIController ui = gc.ingameUI;
        Do("click GameplayController.PauseGame");
        Assert.Equal(GAMEPLAY_STATE.PAUSE, gc.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.pause.activeSelf);
        Assert.False(gc.joyButtons.activeSelf);
        // The particle toggle shows its state by flipping its x scale: -1 while particles are on,
        // and 1 after the Particles click turns them off, which the saved false setting below
        // confirms.
        Assert.Equal(-1f, ui.onoroff.localScale.x);
        // The slider values are set directly, and the following Update click stores each one in
        // GameConfig.
        ui.slideSound.value = 0.3f;
        Do("click IngameUIController.UpdateSound");
        ui.slideMusic.value = 0.6f;
        Do("click IngameUIController.UpdateMusic");
        Do("click IngameUIController.Particles");
        Assert.Equal(1f, ui.onoroff.localScale.x);
        Do("click GameplayController.ResumeGame");
        Assert.Equal(GAMEPLAY_STATE.PLAYING, gc.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ui.playing.activeSelf && gc.joyButtons.activeSelf);

        Restart(); // the program starts again on the same profile
        // All three settings are expected to keep their values after the program starts again on
        // the same profile.
        Assert.Equal(0.3f, GameConfig.instance.Sound);
        Assert.Equal(0.6f, GameConfig.instance.Music);
        Assert.False(GameConfig.instance.Particles);
    }

    [Fact]
    public void ButtonsMoveJumpAndDropAndTheControlSchemeCycles()
    {
        GameplayController gc = Play("ADVENTURE", 0, 0);
        IngameUIController ui = gc.ingameUI;
        StickmanMovement m = gc.controlStickman.movement;
        Rigidbody hip = gc.controlStickman.hip.GetComponent<Rigidbody>();
        Do("click IngameUIController.ButtonLeft");
        Wait(0.2f);
        // Within 0.2 s the player faces left (lookSide below zero) and the hip moves left.
        Assert.True(m.lookSide < 0 && hip.velocity.x < 0);
        Do("click IngameUIController.ButtonRight");
        Wait(1f);
        Assert.True(m.lookSide > 0 && hip.velocity.x > 0);
        Do("click IngameUIController.StopButtonMove");
        Vector3 v = hip.velocity;
        Wait(0.2f);
        // The x velocity is expected to stay exactly the same over 0.2 s after StopButtonMove.
        Assert.Equal(v.x, hip.velocity.x);
        Do("click IngameUIController.ButtonUp");
        // A jump adds jumpForce to the vertical velocity held before the press; the check is to 3
        // decimals.
        Assert.Equal(v.y + m.jumpForce, hip.velocity.y, 3);
        Do("click IngameUIController.ButtonDown");
        // The first ButtonDown sets goingDown; after a second press and a 0.6 s wait it is
        // cleared.
        Assert.True(m.goingDown);
        Do("click IngameUIController.ButtonDown");
        Wait(0.6f);
        Assert.False(m.goingDown);

        GameObject[] groups = gc.c.controlGroups;
        // Two control schemes cycle and wrap: from 0, Next gives 1 (Joystick, with the second
        // group shown), Next again wraps to 0, and Prev wraps back to 1.
        Do("click IngameUIController.NextControl");
        Assert.Equal("Joystick", ui.lbControl.text);
        Assert.True(groups[1].activeSelf && !groups[0].activeSelf);
        Do("click IngameUIController.NextControl");
        Assert.Equal(0, GameConfig.instance.Control);
        Do("click IngameUIController.PrevControl");
        Assert.Equal(1, GameConfig.instance.Control);

        Do("hit Player/torso Sword(Clone)");
        // Picking up the sword shows the drop button, and dropping removes both the weapon and the
        // button.
        Assert.True(ui.dropButton.activeSelf);
        Do("click IngameUIController.DropWeapon");
        Assert.False(gc.controlStickman.HasWeapon);
        Assert.False(ui.dropButton.activeSelf);
    }

    [Fact]
    public void WeaponsArePickedOnTouchHitWhileSwungFireTheirShotsAndWaitBeforeARepick()
    {
        GameplayController gc = Play("ADVENTURE", 0, 0);
        Stickman player = gc.controlStickman, bot = Bot();
        // The level's sword is fetched before the pickup so that the very same object can be
        // compared after each pickup.
        Weapon sword = GameObject.Find("Sword(Clone)").GetComponent<Weapon>();
        Do("hit Player/torso Sword(Clone)");
        Assert.Same(sword, player.Holder.CurrentWeapon);
        Wait(4f); // past the 8 s that a new weapon keeps its glow off
        Assert.False(sword.sang.activeSelf);
        Do("hit Sword(Clone) Bot/torso");
        // A touch without Attack held still hurts the bot, leaving it at 30; with Attack held, the
        // same hit brings it to 15.
        Assert.Equal(30, bot.currentHealth);
        Do("click Controller.Attack true");
        Do("hit Sword(Clone) Bot/torso");
        Do("click Controller.Attack false");
        Assert.Equal(15, bot.currentHealth);

        Do("click IngameUIController.DropWeapon");
        Do("hit Player/torso Sword(Clone)");
        // A weapon just dropped cannot be picked up again at once.
        Assert.False(player.HasWeapon);
        Wait(2.1f);
        // The glow is still off 2.1 s after the drop and on again by 5.1 s, and from then on the
        // sword can be picked up again.
        Assert.False(sword.sang.activeSelf);
        Wait(3f);
        Assert.True(sword.sang.activeSelf);
        Do("hit Player/torso Sword(Clone)");
        Assert.Same(sword, player.Holder.CurrentWeapon);

        (int gun, string shot, int count)[] guns = { (1, "PistolBullet(Clone)", 1), (2, "ShotgunPellet(Clone)", 4), (3, "Flame(Clone)", 1) };
        // Each gun is spawned from weaponPoolPrefab by its index and fired with one press of
        // Attack. This leaves 14 rounds and creates its shots: one pistol bullet, four shotgun
        // pellets or one flame.
        foreach (var g in guns)
        {
            Do("click IngameUIController.DropWeapon");
            Weapon w = Object.Instantiate(gc.weaponPoolPrefab[g.gun], new Vector3(3, 1, 0), Quaternion.identity);
            Do("hit Player/torso " + w.name);
            Do("click Controller.Attack true");
            Do("click Controller.Attack false");
            Assert.Equal(14, w.currentNumRounds);
            Assert.Equal(g.count, Object.FindObjectsOfType<Bullet>().Count(b => b.name == g.shot));
            Wait(1f);
        }
        Do("hit Flame(Clone) Bot/torso");
        // The flame fired last hits the bot and takes it from 15 to 5.
        Assert.Equal(5, bot.currentHealth);

        Do("click IngameUIController.DropWeapon");
        Weapon laser = Object.Instantiate(gc.weaponPoolPrefab[4], new Vector3(3, 1, 0), Quaternion.identity);
        Do("hit Player/torso Laser(Clone)");
        Do("click Controller.Attack true");
        Do("hit LaserBeam Bot/torso");
        // The laser beam kills the bot outright. With Attack still held, its rounds run out within
        // 1.5 s and the player is left without the weapon.
        Assert.False(bot.isAlive);
        Wait(1.5f);
        Assert.True(laser.currentNumRounds <= 0);
        Assert.False(player.HasWeapon);
    }

    /// <summary>
    /// The sum of all four booster stocks, so a box's reward is counted whichever booster it gives.
    /// </summary>
    static int Boosters()
    {
        return Data.HealBooster + Data.ShieldBooster + Data.BuffBooster + Data.WeaponBooster;
    }

    [Fact]
    public void BoosterPanelShopKillWeaponAndSupplyBoxesHitOrTappedPayTheirReward()
    {
        Data.HealBooster = 2;
        GameplayController gc = Play("ADVENTURE", 0, 1);
        IngameUIController ui = gc.ingameUI;
        // Two heal boosters in stock show as [b]x2: heal uses healCon because it has stock, while
        // shield uses shieldHet because it has none.
        Assert.Equal("[b]x2", ui.healBooster.text);
        Assert.True(ui.healCon.activeSelf && !ui.healHet.activeSelf && ui.shieldHet.activeSelf);
        Assert.Equal("200", ui.lbweaponprice.text);
        Do("click IngameUIController.ShowHideBooster");
        Wait(0.5f);
        // Each ShowHideBooster click moves the panel within 0.5 s, up to y 150 and then back down
        // to 0.
        Assert.Equal(150f, ui.boosterTween.transform.localPosition.y, 3);
        Do("click IngameUIController.ShowHideBooster");
        Wait(0.5f);
        Assert.Equal(0f, ui.boosterTween.transform.localPosition.y, 3);

        Do("click GameplayController.KillOneEnemy Player"); // one of the two bots
        // This level starts with two bots, so one kill leaves two players.
        Assert.Equal(2, gc.players.Count);
        Random.InitState(0); // arms the player with a gun the level does not lay out, so its name is unique
        Do("click GameplayController.CreateRandomWeapon Player");
        Weapon held = gc.controlStickman.Holder.CurrentWeapon;
        Assert.NotNull(held);

        SupplyBox box = Object.Instantiate(gc.supplyBoxPrefab, new Vector3(2, 1, 0), Quaternion.identity);
        box.SetBox(SUPPLY_TYPE.BOOSTER);
        // The booster box needs three hits: the stock stays at 2 before each hit and is 3 after
        // the third, when the box is gone.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(2, Boosters());
            Do("hit " + held.name + " SupplyBox(Clone)");
        }
        Assert.Equal(3, Boosters());
        Assert.Equal("[b]x" + Data.HealBooster, ui.healBooster.text);
        Assert.Null(GameObject.Find("SupplyBox(Clone)"));

        box = Object.Instantiate(gc.supplyBoxPrefab, new Vector3(-4, 3, 0), Quaternion.identity);
        box.SetBox(SUPPLY_TYPE.WEAPON);
        // The tap position is the weapon box's screen point, so the OnClickPad tap lands on it.
        // The box opens and arms the player with a different weapon.
        UICamera.lastEventPosition = Camera.main.WorldToScreenPoint(box.transform.position);
        Do("click GameplayController.OnClickPad");
        Assert.Null(GameObject.Find("SupplyBox(Clone)"));
        Assert.NotSame(held, gc.controlStickman.Holder.CurrentWeapon);

        Do("click GameplayController.OpenFreeBoosterPanel");
        // The free booster panel opens the shop centred on its booster page, and every player's
        // movement is frozen while it is open.
        Assert.True(ShopAllUI.instance.PanelAll.activeSelf);
        Assert.Same(ShopAllUI.instance.boosterTF.gameObject, ShopAllUI.instance.centerShop.centeredObject);
        Assert.All(gc.players, s => Assert.True(s.movement.freeze));
    }

    /// <summary>Plays games won at once, each followed by Restart; whether the rate dialog showed after each.</summary>
    static string Games(int count)
    {
        string shown = "";
        for (int i = 0; i < count; i++)
        {
            // Each game is won at once by killing the player's enemy, and the dialog is sampled
            // 2.1 s later.
            Do("click GameplayController.StartGame");
            Do("click GameplayController.KillOneEnemy Player");
            Wait(2.1f);
            // R marks a game after which the rate dialog was open, and - marks one without it.
            shown += GameplayController.instance.ingameUI.dialog.activeSelf ? "R" : "-";
            // No Restart after the last game, so the caller's next click answers the dialog that
            // game may have opened.
            if (i < count - 1) Do("click GameplayController.Restart");
        }
        return shown;
    }

    [Fact]
    public void RateDialogOpensEveryThirdGameUntilRatedOrRefused()
    {
        GameObject dialog = Open("ADVENTURE", 0, 0).ingameUI.dialog;
        // Only the third game shows the dialog. Later closes it, and three more games bring it
        // back, again on the third.
        Assert.Equal("--R", Games(3));
        Do("click IngameUIController.Later");
        Assert.False(dialog.activeSelf);
        Do("click GameplayController.Restart");
        Assert.Equal("--R", Games(3));
        int coins = Data.Coin;
        Do("click IngameUIController.Rate");
        // Rating pays 1000 coins and opens the store URL, and after that no game shows the dialog.
        Assert.Equal(coins + 1000, Data.Coin);
        Assert.Contains("play.google.com", Application.lastOpenedURL);
        Assert.False(dialog.activeSelf);
        Do("click GameplayController.Restart");
        Assert.Equal("---", Games(3));

        PlayerPrefs.DeleteAll(); // a fresh install
        PlayerPrefs.Save();
        // Clearing and saving the prefs and then restarting begins the game count again, as on a
        // new install.
        Restart();
        dialog = Open("ADVENTURE", 0, 0).ingameUI.dialog;
        Assert.Equal("--R", Games(3));
        coins = Data.Coin;
        Do("click IngameUIController.Never");
        Assert.False(dialog.activeSelf);
        // Never closes the dialog without a reward and stops it from returning, as rating does.
        Assert.Equal(coins, Data.Coin);
        Do("click GameplayController.Restart");
        Assert.Equal("---", Games(3));
    }

    [Fact]
    public void InGameLabelsShowTheChosenLanguageTexts()
    {
        Open("ADVENTURE", 0, 0);
        // Labels of the pregame, post-game, pause, endless, trial and rate panels are all filled
        // while only the pregame panel is up.
        IngameMultiLanguage lang = Find<IngameMultiLanguage>();
        Assert.Equal("[b]Start", lang.pbstartpre.text);
        Assert.Equal("[b]Next level", lang.lbnextlevelpost.text);
        Assert.Equal("Particles", lang.lbparticlepause.text);
        Assert.Equal("[b]Time:", lang.lbtime.text);
        Assert.Equal("[b]Kills", lang.lbkillamount.text);
        Assert.Equal("Continue this run?", lang.lbaskendless.text);
        Assert.Equal("Do you like it?", lang.lbtryfreeposttitle.text);
        Assert.Equal("Drop", lang.lbDropWeapon.text);
        Assert.Equal("Later", lang.lblater2.text);
        Assert.Equal("[b]Do you like this game?", lang.lbliketitle.text);
    }

    [Fact]
    public void SlowMotionLastsItsScaledDurationAndFreezeAndNormalSetTheTimeScale()
    {
        Open("ADVENTURE", 0, 0);
        Do("click GameTimeManager.SlowTime");
        Assert.Equal(0.3f, Time.timeScale, 3);
        // 0.006 is 0.02 × 0.3, so the physics step shrinks in step with the slowed time scale.
        Assert.Equal(0.006f, Time.fixedDeltaTime, 4);
        Wait(2f);
        // The second SlowTime comes 2 s in. Time is still slow 3 s later and back to normal 0.5 s
        // after that, so the slow period ends between 3 and 3.5 s after the second call.
        Do("click GameTimeManager.SlowTime");
        Wait(3f);
        Assert.Equal(0.3f, Time.timeScale, 3);
        Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
        Do("click GameTimeManager.FreezeTime");
        Assert.Equal(0f, Time.timeScale);
        Do("click GameTimeManager.NormalTime");
        Assert.Equal(1f, Time.timeScale);
    }

    static int Count(string name)
    {
        // Counts every object of that name through its Transform, so all copies of the same clone
        // name are included.
        return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    }

    [Fact]
    public void EffectsLoopRotateFadeAnimateWidgetsScrollWaterAndRaiseDustWithASound()
    {
        ToMenu();
        GameObject dust = GameObject.Find("RunParticle(Clone)");
        // The menu's dust effect starts on DustLoop. Two seconds later that instance is destroyed
        // (Unity's == null holds for destroyed objects) and exactly one new one is there.
        Assert.Equal(GameObject.Find("DustLoop").transform.position, dust.transform.position);
        Wait(2.1f);
        Assert.True(dust == null);
        Assert.Equal(1, Count("RunParticle(Clone)"));
        Do("click LuckySpinUI.ShowLuckySpin");
        Transform rays = GameObject.Find("rays").transform;
        float angle = rays.eulerAngles.z;
        Wait(1f);
        // The rays turn by 30 degrees in one second; the check is to 1 decimal.
        Assert.Equal(angle + 30, rays.eulerAngles.z, 1);
        UISprite glow = Find<LuckySpinUI>().sprsang;
        Assert.True(glow.width == 400 && glow.height == 400);
        GameObject.Find("tick").GetComponent<AnimatedColor>().color = Color.red;
        Wait(0.1f);
        // AnimatedColor passes its color on to the sprite within 0.1 s.
        Assert.Equal(Color.red, GameObject.Find("tick").GetComponent<UISprite>().color);

        Do("click MenuUI.LoadGame ADVENTURE 1 0");
        Wait(1.5f);
        Material water = GameObject.Find("water").GetComponent<SpriteRenderer>().material;
        // The water offset follows Time.time × 0.5, checked at two moments 1 s apart.
        Assert.Equal(Time.time * 0.5f, water.GetTextureOffset("_MainTex").x, 3);
        Wait(1f);
        Assert.Equal(Time.time * 0.5f, water.GetTextureOffset("_MainTex").x, 3);
        GameplayController gc = GameplayController.instance;
        gc.ingameUI.lbTip.GetComponent<AnimatedAlpha>().alpha = 0.25f;
        Wait(0.1f);
        // AnimatedAlpha passes its alpha on to the tip label in the same way.
        Assert.Equal(0.25f, gc.ingameUI.lbTip.alpha);

        Do("click GameplayController.StartGame");
        Wait(5.6f); // the countdown, then 2 s pointing at the sleeping bot
        Do("hit Player/torso Shotgun(Clone)");
        Do("click Controller.Attack true");
        Do("click Controller.Attack false");
        // One shotgun shot makes four light fades, which are all gone 0.3 s later while the four
        // pellets remain.
        Assert.Equal(4, Object.FindObjectsOfType<HyperbitArsenal.HyperbitLightFade>().Length);
        Wait(0.3f);
        Assert.Empty(Object.FindObjectsOfType<HyperbitArsenal.HyperbitLightFade>());
        Assert.Equal(4, Count("ShotgunPellet(Clone)"));

        AudioSource steps = gc.controlStickman.stepSource;
        int played = steps.playCount;
        Do("hit Player/legL ground");
        // A leg touching the ground raises one dust effect and plays stepClip once through
        // stepSource.
        Assert.Equal(1, Count("RunParticle(Clone)"));
        Assert.Equal(played + 1, steps.playCount);
        Assert.Same(gc.controlStickman.stepClip, steps.lastPlayed);
        // The wait lets the first dust go, so the 0 count below comes from particles being
        // switched off.
        Wait(1.1f);
        Do("click IngameUIController.Particles");
        Do("hit Player/legL ground");
        Assert.Equal(0, Count("RunParticle(Clone)"));
        // With particles off, the step still plays its sound but raises no dust.
        Assert.Equal(played + 2, steps.playCount);
    }
}
