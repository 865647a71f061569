/*
 * Builds the gameplay scene in one pass. It sets up the shared objects, a time manager, and the
 * GameplayController with its map, camera follow and every prefab it holds. It then builds the
 * in-game UI under the UI root. Most UI fields are bound by Fill from a space-separated list of
 * child names, and later lines read fields that earlier Fill calls set, so the order of the calls
 * matters. Labels go to IngameUIController or to IngameMultiLanguage depending on which component
 * is passed to Fill. Mission builds the labelled mission rows used in both pregame and postgame.
 */
using UnityEngine;

/// <summary>The gameplay scene: controller, maps and prefabs, controls, and the in-game UI with its panels.</summary>
public static partial class Scenes
{
    static void BuildGameplay()
    {
        // The object Common returns is the camera that CameraFollow is added to further down.
        GameObject cam = Common();
        MusicPlayer();
        Shop();
        // The holder is made with the false flag, the same one this file uses for panels that
        // start hidden. Every prefab below is parented to it, so the templates sit under an
        // inactive object.
        Transform prefabs = Make("Prefabs", null, 0, 0, false).transform;
        ParticlesManager(prefabs);
        Add<ButtonAD>(Make("ButtonAD"));
        GameTimeManager time = Add<GameTimeManager>(Make("GameTimeManager"));
        // These two fields are private on GameTimeManager, so they are set through SetPrivate by
        // name. A misspelled name here is not caught at compile time.
        SetPrivate(time, "fixedDeltaTime", 0.02f);
        SetPrivate(time, "slowTimeFactor", 0.3f);
        time.slowTimeDuration = 1;

        GameObject game = Make("GameplayController");
        GameplayController gc = Add<GameplayController>(game);
        gc.mapController = Add<Map>(game);
        gc.camFollow = Add<CameraFollow>(cam);
        gc.enableAI = true;
        // Layer numbers become bit masks, one bit per layer, so layer n gives 1 << n. The
        // controller receives masks, not layer indices.
        gc.stickmanLayer = 1 << StickmanLayer;
        gc.supplyBoxMask = 1 << SupplyBoxLayer;
        // Empties timesDrop, so the controller starts this scene with no entries in that list.
        gc.timesDrop.Clear();
        gc.bgSpr = Part<UI2DSprite>("Background", null);
        gc.gameBGSprites = new[] { new Sprite("bg0"), new Sprite("bg1") };

        // Prefabs.
        gc.stickmanPrefab = BuildStickman("Stickman", prefabs, 0, 0);
        // Pool weapons take ids 0 to 4 in array order. The trailing numbers are damage, attack
        // delay and preferred range, so the Shotgun has damage 10, delay 0.8 and range 15. The
        // Laser passes null because BuildWeapon makes its beam itself.
        gc.weaponPoolPrefab = new[]
        {
            BuildWeapon("Sword", prefabs, 0, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 15, 0.5f, 4, null),
            BuildWeapon("Pistol", prefabs, 1, WEAPON_TYPE.RANGED, GUN_TYPE.NORMAL, 10, 0.3f, 15, BuildBullet("PistolBullet", prefabs)),
            BuildWeapon("Shotgun", prefabs, 2, WEAPON_TYPE.RANGED, GUN_TYPE.SHOTGUN, 10, 0.8f, 15, BuildBullet("ShotgunPellet", prefabs)),
            BuildWeapon("Flamethrower", prefabs, 3, WEAPON_TYPE.RANGED, GUN_TYPE.FLAME, 10, 0.1f, 15, BuildBullet("Flame", prefabs)),
            BuildWeapon("Laser", prefabs, 4, WEAPON_TYPE.RANGED, GUN_TYPE.LASER, 5, 0.1f, 15, null)
        };
        // The six weapons outside the pool use ids 100 to 105, apart from the pool's 0 to 4. Only
        // the last one is ranged and given a bullet prefab (Arrow).
        gc.tuiqua = BuildWeapon("Tuiqua", prefabs, 100, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 12, 0.5f, 4, null);
        gc.cotdien = BuildWeapon("Cotdien", prefabs, 101, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 20, 0.7f, 5, null);
        gc.thanhgo = BuildWeapon("Thanhgo", prefabs, 102, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 14, 0.5f, 4, null);
        gc.khien = BuildWeapon("Khien", prefabs, 103, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 10, 0.5f, 3, null);
        gc.mongvuot = BuildWeapon("Mongvuot", prefabs, 104, WEAPON_TYPE.MELEE, GUN_TYPE.NORMAL, 15, 0.4f, 3, null);
        gc.cung = BuildWeapon("Cung", prefabs, 105, WEAPON_TYPE.RANGED, GUN_TYPE.NORMAL, 12, 0.6f, 15, BuildBullet("Arrow", prefabs));
        // Three maps with ids 0, 1 and 2; the first two carry world 0 and the third world 1.
        // BuildMap gives ids 1 and 2 extra ground boxes and a hazard each.
        gc.mapPoolPrefab = new[] { BuildMap(prefabs, 0, 0), BuildMap(prefabs, 1, 0), BuildMap(prefabs, 2, 1) };
        gc.supplyBoxPrefab = BuildSupplyBox(prefabs);

        Transform ui = UIRoot().transform;
        GameObject ingame = Make("Ingame", ui);
        IngameUIController ingameUI = Add<IngameUIController>(ingame);
        IngameMultiLanguage lang = Add<IngameMultiLanguage>(ingame);
        gc.ingameUI = ingameUI;
        // The flying-text prefab goes under the inactive prefab holder, not under the UI.
        ingameUI.flyingTextPrefab = BuildFlyingText(prefabs);

        // Controls: the controller stays active; its two schemes sit in joyButtons, shown while playing.
        Controller controller = Add<Controller>(Make("Controller", ui));
        // The same Controller is reachable both as gc.c and as ingameUI.stickController.
        gc.c = controller;
        ingameUI.stickController = controller;
        // This Fill sets pregame, playing, pause, postgame and dialog, whose transforms the next
        // lines read, so it must come first in the UI section. The dialog is then hidden at start.
        Fill(ingameUI, ingame.transform, "pregame playing pause postgame dialog");
        ingameUI.dialog.SetActive(false);
        Transform playing = ingameUI.playing.transform, pregame = ingameUI.pregame.transform;
        Transform postgame = ingameUI.postgame.transform, pause = ingameUI.pause.transform;
        gc.joyButtons = Make("joyButtons", playing);
        GameObject buttons = Make("Buttons", gc.joyButtons.transform), stick = Make("Joystick", gc.joyButtons.transform);
        // controlGroups holds the schemes in this order: buttons at index 0, joystick at index 1.
        controller.controlGroups = new[] { buttons, stick };
        controller.movementJoystick = Add<Joystick>(Make("MoveStick", stick.transform));
        // sprDown is looked up under Buttons only, not under the joystick.
        Fill(ingameUI, buttons.transform, "sprDown");

        // Game-wide labels and groups.
        gc.lbTimeCount = Label("lbTimeCount", playing);
        // The countdown label is set to pop from 1.5 times its size over 0.5 s. Both the tween and
        // the label start off, so nothing shows until other code turns them on.
        TweenScale countTween = Add<TweenScale>(gc.lbTimeCount.gameObject);
        countTween.from = Vector3.one * 1.5f;
        countTween.duration = 0.5f;
        countTween.enabled = false;
        gc.lbTimeCount.gameObject.SetActive(false);
        // lbWinOrLoose and groupItem sit directly under Ingame rather than in one of the five
        // state panels, so hiding a state panel does not hide them.
        gc.lbWinOrLoose = Label("lbWinOrLoose", ingame.transform);
        gc.groupItem = Make("groupItem", ingame.transform);
        gc.timeGroup = Make("timeGroup", playing);
        gc.killGroup = Make("killGroup", playing);
        gc.lbGameTime = Label("lbGameTime", gc.timeGroup.transform);
        gc.lbGameKill = Label("lbGameKill", gc.killGroup.transform);
        gc.instantKillObject = Make("instantKillObject", playing);

        // Boosters: a sliding panel of four items, each with its count ("Con") or its price ("Het").
        GameObject boosterPanel = Make("boosterPanel", gc.groupItem.transform);
        // The panel tweens toward y 150 over 0.3 s. The tween starts disabled, so the panel stays
        // put until it is enabled.
        ingameUI.boosterTween = Add<TweenPosition>(boosterPanel);
        ingameUI.boosterTween.to = new Vector3(0, 150, 0);
        ingameUI.boosterTween.duration = 0.3f;
        ingameUI.boosterTween.enabled = false;
        ingameUI.gridBooster = Add<UIGrid>(Make("gridBooster", boosterPanel.transform));
        // Each pass makes an item such as healItem and fills healCon and healHet under it. After
        // the loop, all eight Con and Het fields are set.
        foreach (string b in new[] { "heal", "shield", "damage", "weapon" })
        {
            Transform item = Make(b + "Item", ingameUI.gridBooster.transform).transform;
            Fill(ingameUI, item, b + "Con " + b + "Het");
        }
        // These read the fields the loop just filled, so they must come after it. The damage
        // item's count holder binds killBooster, not a damage-named field.
        Fill(ingameUI, ingameUI.healCon.transform, "healBooster");
        Fill(ingameUI, ingameUI.shieldCon.transform, "shieldBooster");
        Fill(ingameUI, ingameUI.damageCon.transform, "killBooster");
        Fill(ingameUI, ingameUI.weaponCon.transform, "weaponBooster");
        Fill(ingameUI, ingameUI.healHet.transform, "lbhealprice");
        Fill(ingameUI, ingameUI.shieldHet.transform, "lbshieldprice");
        Fill(ingameUI, ingameUI.damageHet.transform, "lbdamageprice");
        Fill(ingameUI, ingameUI.weaponHet.transform, "lbweaponprice");

        // Pregame: the level's missions (star as child 0, "got" mark as child 1), the tip, the mode groups.
        Fill(ingameUI, pregame, "normalPreGame endlessPregame tryfreepregame lbTip");
        // normalPreGame was set by the Fill just above, which also sets the endless and free-trial
        // groups read a few lines down.
        Fill(ingameUI, ingameUI.normalPreGame.transform, "worldPregame");
        Add<AnimatedAlpha>(ingameUI.lbTip.gameObject);
        // Missions are built in the normal group only; the endless and free-trial groups get none
        // in this scene.
        ingameUI.premission1 = Mission("premission1", ingameUI.normalPreGame.transform);
        ingameUI.premission2 = Mission("premission2", ingameUI.normalPreGame.transform);
        ingameUI.premission3 = Mission("premission3", ingameUI.normalPreGame.transform);
        Fill(ingameUI, ingameUI.tryfreepregame.transform, "lbpreTry");
        // Texts the language component sets are bound to lang, while labels the UI controller
        // updates are bound to ingameUI, often under the same group objects.
        Fill(lang, ingameUI.normalPreGame.transform, "lbtolevelpre pbstartpre");
        Fill(lang, ingameUI.endlessPregame.transform, "lbendessstart lbendlesstolevel");
        Fill(lang, ingameUI.tryfreepregame.transform, "lbtryfreepretitle lblater lbagain");

        // Playing: health bars, sleeping-enemy arrow, drop button, tutorial hints.
        Fill(ingameUI, playing, "skillBar namePlayer groupButton TutUnderlay TutMove TutWeapon sprHealth sprHealthEnemy");
        // skillBar was set by the Fill just above; sprSkill is looked up under it.
        Fill(ingameUI, ingameUI.skillBar, "sprSkill");
        // The indicator starts hidden, and sleepingTransformer is its child, so the transformer
        // shows only while the indicator is active.
        ingameUI.sleepingIndicator = Make("sleepingIndicator", playing, 0, 0, false).transform;
        ingameUI.sleepingTransformer = Make("sleepingTransformer", ingameUI.sleepingIndicator).transform;
        ingameUI.dropGroup = Make("dropGroup", playing);
        ingameUI.dropButton = Make("dropButton", ingameUI.dropGroup.transform);
        Fill(lang, ingameUI.sleepingIndicator, "lbSleeping");
        Fill(lang, ingameUI.namePlayer, "lbPlayer");
        // lbEnemy is found directly under playing, while lbPlayer sits under namePlayer.
        Fill(lang, playing, "lbEnemy");
        Fill(lang, gc.timeGroup.transform, "lbtime");
        Fill(lang, gc.killGroup.transform, "lbkillamount");
        Fill(lang, ingameUI.dropButton.transform, "lbDropWeapon");
        Fill(lang, ingameUI.TutMove.transform, "lbMoveLeft lbAttackRight");

        // Pause: sound and music sliders, the particles switch, the control scheme.
        Fill(ingameUI, pause, "slideSound slideMusic onoroff lbControl");
        Fill(lang, pause, "lbtomenupause lbreplaypause lbresumepause lbsoundpause lbmusicpause lbparticlepause lbon loboff lbpausetitle");

        // Postgame: missions, next level, endless results, and the offers after a free trial.
        Fill(ingameUI, postgame, "normalPostGame endlessPostGame tryfreepostgame");
        // As in pregame, only the normal group gets world info and missions. The endless group
        // gets kill, time and high-score fields, and the free-trial group gets its offer buttons.
        Fill(ingameUI, ingameUI.normalPostGame.transform, "worldPostgame");
        ingameUI.postmission1 = Mission("postmission1", ingameUI.normalPostGame.transform);
        ingameUI.postmission2 = Mission("postmission2", ingameUI.normalPostGame.transform);
        ingameUI.postmission3 = Mission("postmission3", ingameUI.normalPostGame.transform);
        // Both buttons must be set here, because the lines after read their transforms to find
        // their labels.
        Fill(ingameUI, ingameUI.normalPostGame.transform, "buttonNextLevel buttonUpgrade");
        Fill(lang, ingameUI.normalPostGame.transform, "lbtolevelpost lbreplaypost");
        Fill(lang, ingameUI.buttonNextLevel.transform, "lbnextlevelpost");
        Fill(lang, ingameUI.buttonUpgrade.transform, "lbUpgrade");
        Fill(ingameUI, ingameUI.endlessPostGame.transform, "killEndless timeEndless highScoreEndless");
        Fill(lang, ingameUI.endlessPostGame.transform, "lbendessreplay lbendlesstolevel2 lbendlesskill lbkillendless lbtimeendless lbhighscoreendless");
        Transform tryPost = ingameUI.tryfreepostgame.transform;
        Fill(ingameUI, tryPost, "lbposttry laterButton tryagainbutton continueButton heroGroup worldGroup");
        Fill(lang, tryPost, "lbtryfreeposttitle lblater1 lbagain1 lbmenu1 lbstart1");
        // heroGroup holds the hero offer: the sale group with old price and percent, the video and
        // in-app buttons, the spine objects and the hero's stats.
        Transform hero = ingameUI.heroGroup.transform;
        Fill(ingameUI, hero, "saleGroup buttonVideoPurchase buttonInappPurchase");
        Fill(ingameUI, ingameUI.saleGroup.transform, "lbOldPrice lbPercent");
        Fill(ingameUI, ingameUI.buttonVideoPurchase.transform, "lbVideoPrice");
        Fill(ingameUI, ingameUI.buttonInappPurchase.transform, "lbInapp");
        ingameUI.groupSpine = Make("groupSpine", hero).transform;
        // Eight spine objects under the offer; HeroHelp's own holder further down gets nine.
        Objects(ingameUI.groupSpine, "spine", 8, false);
        Fill(ingameUI, hero, "lbHealthtitle lbDamagetitle sprHealthBar sprDamage sprWeapon lbName lbCoin lbHealthAmount lbDamageAmount sprIcon");
        Fill(lang, hero, "lbbuynow lblater2");
        Fill(ingameUI, ingameUI.worldGroup.transform, "lbDoyouwant lbCoinWorld");

        // Rate dialog: its texts are the scene's own, the language code never sets them.
        Transform dialog = ingameUI.dialog.transform;
        // These five are created with their texts set directly instead of being bound through
        // Fill.
        lang.lbliketitle = Label("lbliketitle", dialog, "[b]Do you like this game?");
        lang.lbdescliketitle = Label("lbdescliketitle", dialog, "Rate it and get 1000 coins!");
        lang.lbrnow = Label("lbrnow", dialog, "Rate now");
        lang.lbrlater = Label("lbrlater", dialog, "Later");
        lang.lbrnever = Label("lbrnever", dialog, "Never");

        // Endless continue offer and hero help, each an active holder around an inactive panel.
        gc.pcontinue = Add<PanelContinueEndless>(Make("ContinueEndless", ui));
        gc.pcontinue.panel = Make("panel", gc.pcontinue.transform, 0, 0, false);
        Fill(lang, gc.pcontinue.panel.transform, "lbaskendless lbfreeendless");
        gc.helpUI = Add<HeroHelpUI>(Make("HeroHelp", ui));
        gc.helpUI.panel = Make("panel", gc.helpUI.transform, 0, 0, false);
        gc.helpUI.groupSpine = Make("groupSpine", gc.helpUI.panel.transform).transform;
        Objects(gc.helpUI.groupSpine, "spine", 9, false);
        // Fill is given no name list here. lbTitle is read on the next line, so this call has to
        // be what sets it.
        Fill(gc.helpUI, gc.helpUI.panel.transform);
        gc.helpUI.lbTitle.text = "[b]Need help?";
    }

    /// <summary>A mission label: child 0 its star sprite, child 1 the "got" mark.</summary>
    static UILabel Mission(string name, Transform parent)
    {
        // The star is added before the got mark, which gives them child indices 0 and 1; swapping
        // these two lines swaps the indices. The got mark starts hidden.
        UILabel label = Label(name, parent);
        Part<UISprite>("star", label.transform);
        Make("got", label.transform, 0, 0, false);
        return label;
    }
}
