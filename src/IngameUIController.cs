/*
 * Drives the in-game NGUI screens for a match: it listens to GameplayController state changes and
 * switches between the pregame, playing, pause and postgame panels, filling each one for the
 * current mode (normal, endless or try-free). In postgame it scores the three map missions,
 * decides whether to show the next-level button, records the endless best score, and offers the
 * trial hero or world for sale. The offer is paid for with coins, an in-app purchase or a run of
 * rewarded videos. The selected hero and world price are kept in fields between showing the offer
 * and the later button callbacks, so a show method must run before any purchase handler. It also
 * relays on-screen buttons to the stick controller, fills the health and skill bars, places
 * floating markers over world positions, and asks for a store rating every third finished game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class IngameUIController : MonoBehaviour {
    GameplayController gController;
    /// <summary>
    /// The four root panels; each state branch of OnStateChange activates exactly one of them and
    /// deactivates the other three.
    /// </summary>
    public GameObject pregame, playing, pause, postgame;

    // pregame elements
    public UILabel premission1, premission2, premission3;
    //postgame elements
    public UILabel postmission1, postmission2, postmission3;
    public UILabel worldPregame, worldPostgame;
    public GameObject normalPreGame, normalPostGame; // pregame/postgame elements
    public GameObject endlessPregame, endlessPostGame; // pregame/postgame elements
    public GameObject tryfreepregame, tryfreepostgame; // pregame/postgame elements
    public UILabel killEndless, timeEndless, highScoreEndless; // postgame elements
    public GameObject buttonNextLevel, buttonUpgrade; // postgame elements
    //playing elements
    public UILabel healBooster, shieldBooster, killBooster, weaponBooster;
    public UIGrid gridBooster;
    public NGUIFlyingText flyingTextPrefab;

    public UILabel lbTip;
    public Transform sleepingIndicator, sleepingTransformer;

    public UILabel lbpreTry, lbposttry, lbDoyouwant;

    [SerializeField] public GameObject dropButton, dropGroup, laterButton;
    [SerializeField] public GameObject tryagainbutton, continueButton;

    public GameObject TutUnderlay,TutMove,TutWeapon;

    /// <summary>
    /// Paired objects per booster: SetBoosters shows the Con object when that booster's count is
    /// nonzero and the Het object when it is zero.
    /// </summary>
    public GameObject healCon, healHet, shieldCon, shieldHet, damageCon, damageHet, weaponCon, weaponHet;
    public UILabel lbhealprice, lbshieldprice, lbdamageprice, lbweaponprice;

    private void Start()
    {
        // The controller is cached so OnDestroy can unsubscribe from the same instance it
        // subscribed to.
        gController = GameplayController.instance;
        gController.OnStateChange += OnStateChange;
        // The handler is invoked once by hand with the current state, because the state may
        // already be set before this component starts and no change event would arrive for it.
        OnStateChange(gController.State);

        // SelectingWorld is zero-based while the language keys start at 1, so world 0 reads the
        // "world1" entry.
        string worldname = GameData.instance.usingLanguage["world" + (GameConfig.instance.SelectingWorld + 1)].Value;
        string heroname = string.Empty;
        // Maps the trial hero index 0 to 7 onto its language key. Any other value, including -1,
        // leaves heroname empty.
        switch (GameConfig.instance.TryFreeHero)
        {
            case 0:
                heroname= GameData.instance.usingLanguage["santa"].Value;
                break;
            case 1:
                heroname = GameData.instance.usingLanguage["spiderman"].Value;
                break;
            case 2:
                heroname = GameData.instance.usingLanguage["hulk"].Value;
                break;
            case 3:
                heroname = GameData.instance.usingLanguage["ironman"].Value;
                break;
            case 4:
                heroname = GameData.instance.usingLanguage["zombie"].Value;
                break;
            case 5:
                heroname = GameData.instance.usingLanguage["captainamerica"].Value;
                break;
            case 6:
                heroname = GameData.instance.usingLanguage["wolverine"].Value;
                break;
            case 7:
                heroname = GameData.instance.usingLanguage["hawkeye"].Value;
                break;
            default:
                break;
        }

        // A TryFreeHero of -1 means the trial is for a world rather than a hero, so the same
        // format string is filled with the world name instead.
        if(GameConfig.instance.TryFreeHero != -1)
        {
            lbpreTry.text = string.Format(GameData.instance.usingLanguage["tryfreeformat"].Value, heroname);
            lbposttry.text = string.Format(GameData.instance.usingLanguage["tryfreeformat"].Value, heroname);
        }
        else
        {
            lbpreTry.text = string.Format(GameData.instance.usingLanguage["tryfreeformat"].Value, worldname);
            lbposttry.text = string.Format(GameData.instance.usingLanguage["tryfreeformat"].Value, worldname);


        }

        // The buy prompt always names the world, even when a hero is on trial.
        lbDoyouwant.text = string.Format(GameData.instance.usingLanguage["doyouwanttobuyaftertry"].Value, worldname);
        // Control indexes ControlList directly; NextControl and PrevControl keep it wrapped inside
        // the list's bounds.
        lbControl.text = GameData.instance.ControlList[GameConfig.instance.Control];
    }
    public void OnDropWeapon()
    {
        dropButton.SetActive(false);
    }
    public void OnPickUpWeapon()
    {
        dropButton.SetActive(true);
    }
    public void DropWeapon()
    {
        // Throws only for a living stickman under player control; a null or dead one is ignored.
        Stickman controlStickman = GameplayController.instance.controlStickman;
        if (controlStickman != null &&  controlStickman.isAlive )
        {
            controlStickman.Holder.ThrowWeapon();
        }
    }
    void OnDestroy()
    {
        gController.OnStateChange -= OnStateChange;
    }

    /// <summary>
    /// Each branch restores Time.timeScale. Only PAUSE sets it to 0, which also halts scaled-time
    /// waits such as the two-second delay in coroSleeping until play resumes.
    /// </summary>
    public void OnStateChange(GAMEPLAY_STATE newState)
    {
        switch (newState)
        {
            case GAMEPLAY_STATE.PREGAME:
                Time.timeScale = 1;
                GameplayController.instance.groupItem.SetActive(true);
                // setup text
                // setup mission
                string worldname = GameData.instance.usingLanguage["world" + (gController.mapController.data.worldID + 1)].Value + " " + GameData.instance.usingLanguage["level"].Value + " [b]" + (gController.mapController.data.mapID + 1) + "[/b]";
                worldPregame.text = worldname;
                worldPostgame.text = worldname;

                pregame.SetActive(true);
                playing.SetActive(false);
                pause.SetActive(false);
                postgame.SetActive(false);
                if (GameConfig.instance.SelectingMode == GAME_MODE.NORMAL)
                {
                    normalPreGame.SetActive(true);
                    endlessPregame.SetActive(false);
                    tryfreepregame.SetActive(false);
                    // In pregame every done flag is false, so all three missions appear as not yet
                    // achieved with empty stars.
                    ShowMission(premission1, premission2, premission3, false, false, false, false, false);
                }
                else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
                {
                    normalPreGame.SetActive(false);
                    endlessPregame.SetActive(true);
                    tryfreepregame.SetActive(false);
                }
                else if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
                {
                    normalPreGame.SetActive(false);
                    endlessPregame.SetActive(false);
                    tryfreepregame.SetActive(true);


                }


                {
                    // Random.Range with int arguments excludes the upper bound, so the key is one
                    // of tip0 through tip11.
                    string tip = "tip" + Random.Range(0, 12);
                    lbTip.text = GameData.instance.usingLanguage[tip].Value;
                }
                
                // The drop-weapon group is visible only while PLAYING; each other state hides it.
                dropGroup.SetActive(false);
                break;
            case GAMEPLAY_STATE.PLAYING:
                Time.timeScale = 1;
                dropGroup.SetActive(true);
                pregame.SetActive(false);
                playing.SetActive(true);
                pause.SetActive(false);
                postgame.SetActive(false);

                // Tutorial hints are set only in normal mode. The underlay shows only in the first
                // world; maps 0 to 3 show the move hint, and map 4 onward shows the weapon hint.
                if (GameConfig.instance.SelectingMode == GAME_MODE.NORMAL)
                {
                    TutUnderlay.SetActive(gController.mapController.data.worldID == 0);
                    TutMove.SetActive(gController.mapController.data.mapID < 4);
                    TutWeapon.SetActive(gController.mapController.data.mapID >= 4);
                }
               
                break;
            case GAMEPLAY_STATE.PAUSE:
                Time.timeScale = 0;
                dropGroup.SetActive(false);
                pregame.SetActive(false);
                playing.SetActive(false);
                pause.SetActive(true);
                postgame.SetActive(false);

                // A negative x scale mirrors the toggle graphic, so the switch appears flipped
                // whenever Particles is on; Particles() uses the same mapping.
                onoroff.transform.localScale=GameConfig.instance.Particles? new Vector3(-1,1,1) : new Vector3(1, 1, 1);
                slideSound.Set(GameConfig.instance.Sound, true);
                slideMusic.Set(GameConfig.instance.Music, true);
                break;
            case GAMEPLAY_STATE.POSTGAME:
                Time.timeScale = 1;
                GameplayController.instance.groupItem.SetActive(true);

                dropGroup.SetActive(false);
                pregame.SetActive(false);
                playing.SetActive(false);
                pause.SetActive(false);
                postgame.SetActive(true);
                ShopAllUI.instance.HideShopAll();
                if (GameConfig.instance.SelectingMode == GAME_MODE.NORMAL)
                {
                    normalPostGame.SetActive(true);
                    endlessPostGame.SetActive(false);
                    tryfreepostgame.SetActive(false);
                    // A mission counts as achieved only when its CheckAchie passes and the last
                    // round was won, so a loss shows every mission unachieved.
                    ShowMission(postmission1, postmission2, postmission3,
                        gController.mapController.data.missions[0].CheckAchie(gController.controlStickman, gController.gameTimeRun, gController.mapController.allEnemiesCount) && gController.lastWin,
                        gController.mapController.data.missions[1].CheckAchie(gController.controlStickman, gController.gameTimeRun, gController.mapController.allEnemiesCount) && gController.lastWin,
                        gController.mapController.data.missions[2].CheckAchie(gController.controlStickman, gController.gameTimeRun, gController.mapController.allEnemiesCount) && gController.lastWin,
                        true, gController.lastWin);

                    //Show panle hero sau khi replay
                    if(GameplayController.instance.helpHeroing)
                    {
                        laterButton.SetActive(false);
                        tryagainbutton.SetActive(false);
                        continueButton.SetActive(true);
                        normalPostGame.SetActive(false);
                        endlessPostGame.SetActive(false);
                        tryfreepostgame.SetActive(true);
                        heroGroup.SetActive(true);
                        worldGroup.SetActive(false);
                        GameplayController.instance.helpHeroing = false;
                        ShowPanelHeroAfterHelp();
                    }
                }
                else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
                {
                    //update best score
                    if (gController.controlStickman.killCount > (GameData.instance.EndlessBest))
                    {
                        GameData.instance.EndlessBest = gController.controlStickman.killCount;
                        GameData.instance.AddDailyMission(DAILY_MISSION.GET_ENDLESS_HIGHSCORE, 1);
                    }

                    normalPostGame.SetActive(false);
                    endlessPostGame.SetActive(true);
                    tryfreepostgame.SetActive(false);
                    killEndless.text = "[b]" + gController.controlStickman.killCount + "";
                    // gameTimeRun is printed as-is with no time formatting.
                    timeEndless.text = "[b]" + gController.gameTimeRun + "";
                    highScoreEndless.text = "[b]" + GameData.instance.EndlessBest + "";
                }
                else if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
                {
                    laterButton.SetActive(true);
                    tryagainbutton.SetActive(true);
                    continueButton.SetActive(false);
                    normalPostGame.SetActive(false);
                    endlessPostGame.SetActive(false);
                    tryfreepostgame.SetActive(true);
                    // As in Start, -1 selects the world offer; any other value shows the hero
                    // offer for TryFreeHero.
                    if (GameConfig.instance.TryFreeHero != -1)
                    {
                        heroGroup.SetActive(true);
                        worldGroup.SetActive(false);
                        ShowPanelHero();
                    }
                    else
                    {
                        heroGroup.SetActive(false);
                        worldGroup.SetActive(true);
                        ShowPanelWorld();

                    }


                }
                // Reached for all three modes, so every postgame entry counts toward the rating
                // prompt.
                ShowRateDialog();

                break;
            default:
                break;
        }
    }
    public void ShowFlyingText(Transform torso, int coin)
    {
        // Converts the world position to screen pixels and shifts the origin to the screen centre
        // to match the panel's local space. Unlike ShowSleepingEnemy, it does not rescale the
        // result to a reference resolution.
        Vector3 pos = Camera.main.WorldToScreenPoint(torso.position) + new Vector3(-Screen.width * 0.5f, -Screen.height * 0.5f, 0);
        NGUIFlyingText fly = Instantiate(flyingTextPrefab, playing.transform);
        fly.transform.localPosition = pos;
        fly.SetItem(coin);

    }

    /// <summary>
    /// The four counts map in order to heal, shield, damage and weapon, and so do shopBoosterData
    /// indices 0 to 3 for their prices.
    /// </summary>
    public void SetBoosters(int heal, int shield, int buff, int weapon)
    {
        healBooster.text = "[b]x" + heal;
        shieldBooster.text = "[b]x" + shield;
        killBooster.text = "[b]x" + buff;
        weaponBooster.text = "[b]x" + weapon;

        lbhealprice.text = GameData.instance.shopBoosterData[0]["price"].AsInt + "";
        lbshieldprice.text = GameData.instance.shopBoosterData[1]["price"].AsInt + "";
        lbdamageprice.text = GameData.instance.shopBoosterData[2]["price"].AsInt + "";
        lbweaponprice.text = GameData.instance.shopBoosterData[3]["price"].AsInt + "";

        healCon.SetActive(heal != 0);
        healHet.SetActive(heal == 0);
        shieldCon.SetActive(shield != 0);
        shieldHet.SetActive(shield == 0);
        damageCon.SetActive(buff != 0);
        damageHet.SetActive(buff == 0);
        weaponCon.SetActive(weapon != 0);
        weaponHet.SetActive(weapon == 0);
        // Re-enabling the grid and repositioning re-lays out the booster entries after their
        // Con/Het children change visibility.
        gridBooster.enabled = true;
        gridBooster.Reposition();
    }

    /// <summary>
    /// Expects at least three missions on the map and two children under each label: child 0 is the
    /// star sprite and child 1 is the object shown when the star is earned.
    /// </summary>
    public void ShowMission(UILabel m1, UILabel m2, UILabel m3, bool done1, bool done2, bool done3, bool end, bool win)
    {

        m1.text = gController.mapController.data.missions[0].mapString;
        m2.text = gController.mapController.data.missions[1].mapString;
        m3.text = gController.mapController.data.missions[2].mapString;
        UISprite star1 = m1.transform.GetChild(0).GetComponent<UISprite>();
        UISprite star2 = m2.transform.GetChild(0).GetComponent<UISprite>();
        UISprite star3 = m3.transform.GetChild(0).GetComponent<UISprite>();
        GameObject star1get = m1.transform.GetChild(1).gameObject;
        GameObject star2get = m2.transform.GetChild(1).gameObject;
        GameObject star3get = m3.transform.GetChild(1).gameObject;
        
        if (done1&&win)
        {
            // [s] is NGUI strikethrough markup, used to cross out an achieved mission.
            m1.text = "[s]" + m1.text + "[/s]";
            m1.color = Color.black;
            star1.spriteName = "star";
            star1get.SetActive(true);
        }
        else
        {
            m1.color = Color.white;
            star1.spriteName = "star 2";
            star1get.SetActive(false);
        }
        if (done2&&win)
        {
            m2.text = "[s]" + m2.text + "[/s]";
            m2.color = Color.black;
            star2.spriteName = "star";
            star2get.SetActive(true);
        }
        else
        {
            m2.color = Color.white;
            star2.spriteName = "star 2";
            star2get.SetActive(false);
        }
        if (done3&&win)
        {
            m3.text = "[s]" + m3.text + "[/s]";
            m3.color = Color.black;
            star3.spriteName = "star";
            star3get.SetActive(true);
        }
        else
        {
            m3.color = Color.white;
            star3.spriteName = "star 2";
            star3get.SetActive(false);
        }

        // check hoan thanh map
        bool workIsDone = win && (done1 || done2 || done3);
        // check co the next level
        bool nextLevelUnlocked = GameData.instance.CheckNextLevelUnlocked(GameConfig.instance.SelectingWorld, GameConfig.instance.SelectingLevel);

        //check het man
        bool isEndedWorld = (GameConfig.instance.SelectingWorld == GameData.instance.GetWorldCount()-1)
            && (GameConfig.instance.SelectingLevel == GameData.instance.GetLevelCount(GameConfig.instance.SelectingWorld)-1);
        if(isEndedWorld)
        {
            buttonNextLevel.SetActive(false);
        }else if ( workIsDone || nextLevelUnlocked) // show next
        {
            buttonNextLevel.SetActive(true);
            buttonUpgrade.SetActive(false);
        }
        else
        {
            buttonNextLevel.SetActive(false);
            buttonUpgrade.SetActive(false);
        }

        // The continue button mirrors the next-level button; it must run after the branch above
        // has set that button.
        continueButton.SetActive( buttonNextLevel.activeSelf);
    }

    public TweenPosition boosterTween;
    bool boosterShow;
    public void ShowHideBooster()
    {
        boosterTween.enabled = true;
        // boosterShow starts false, so the first call plays the tween forward and each later call
        // reverses direction.
        if (boosterShow)
        {
            boosterShow = false;
            boosterTween.PlayReverse();
        }
        else
        {
            boosterShow = true;
            boosterTween.PlayForward();
        }


    }

    public UISlider slideSound, slideMusic;
    public Transform onoroff;
    public void UpdateSound()
    {
        GameConfig.instance.Sound = slideSound.value;
    }
    public void UpdateMusic()
    {
        GameConfig.instance.Music = slideMusic.value;
    }
    public void Particles()
    {
        if (GameConfig.instance.Particles)
        {
            GameConfig.instance.Particles = false;
        }
        else
        {
            GameConfig.instance.Particles = true;

        }
        // The toggle graphic is mirrored with the same mapping as the pause branch, so the two
        // always agree.
        onoroff.transform.localScale = GameConfig.instance.Particles ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Counts finished games for the life of this component only; it restarts at 0 when the object
    /// is recreated.
    /// </summary>
    int playcount;
    /// <summary>
    /// Persisted through PlayerPrefs. 0 means the player has not yet rated or declined, and any
    /// nonzero value stops the prompt for good.
    /// </summary>
    int rateGame
    {
        get
        {
            return PlayerPrefs.GetInt("RateGame", 0);
        }
        set
        {
            PlayerPrefs.SetInt("RateGame", value);
        }
    }
    public GameObject dialog;
    public void ShowRateDialog()
    {
        // Every third finished game asks for a rating until the player rates or chooses never.
        playcount++;
        if (rateGame == 0 && playcount % 3 == 0)
        {
            dialog.SetActive(true);
        }
    }
    public void Rate()
    {
        // Opens the store page, grants 1000 coins and marks the rating as done, so ShowRateDialog
        // never shows the dialog again.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fightinggame");
        GameData.instance.Coin += 1000;
        rateGame = 1;
        dialog.SetActive(false);
    }
    public void Later()
    {
        // Closes the dialog without changing rateGame, so the prompt returns on a later third
        // game.
        dialog.SetActive(false);
    }
    public void Never()
    {
        rateGame = 1;
        dialog.SetActive(false);
    }

    public void ShowSleepingEnemy(Transform enemy)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(enemy.position);
        // Rescales screen pixels to a 1280x720 reference space. For example, on a 1920x1080 screen
        // a point at (1920, 540) becomes ((1920-960)*0.667, 0) = (640, 0).
        float scaleX = 1280f / Screen.width;
        float scaleY = 720f / Screen.height;
        Vector3 newPos = new Vector3((pos.x - Screen.width * 0.5f) * scaleX, (pos.y - Screen.height * 0.5f) * scaleY, 0);
        StartCoroutine(coroSleeping(newPos));
    }

    IEnumerator coroSleeping(Vector3 pos)
    {
        sleepingIndicator.localPosition = pos;

        // Flips the indicator art on each axis away from the side it sits on. Mathf.Sign returns 1
        // for zero, so a point at (640, 0) gives scale (-1, -1, 1).
        sleepingTransformer.localScale = new Vector3(-Mathf.Sign(pos.x), -Mathf.Sign(pos.y), 1);
        sleepingIndicator.gameObject.SetActive(true);
       
        yield return new WaitForSeconds(2);
        sleepingIndicator.gameObject.SetActive(false);
        // Play resumes only after the two-second indicator has finished.
        GameplayController.instance.DefreezeAndPlay();
        
    }


    public UISprite sprHealth;
    public UISprite sprHealthEnemy;
    public UISprite sprSkill;
    public Transform skillBar, namePlayer;
    public void ShowPlayerHealth(float percent)
    {
        if (sprHealth == null)
            return;
        // Clamp keeps out-of-range input valid for fillAmount; for example, 1.3 fills fully and
        // -0.2 empties the bar.
        percent = Mathf.Clamp01(percent);
        sprHealth.fillAmount = percent;
    }
    public void ShowEnemyHealth(float percent)
    {
        if (sprHealthEnemy == null)
            return;
        percent = Mathf.Clamp01(percent);
        sprHealthEnemy.fillAmount = percent;
    }
    public void ShowSpecialSKill(float percent)
    {
        if (sprSkill == null)
            return;
        percent = Mathf.Clamp01(percent);
        sprSkill.fillAmount = percent;

    }

    public void ShowSkillOrNot(bool flag)
    {
        skillBar.gameObject.SetActive(flag);
        // The name label sits 15 units lower when the skill bar is shown, making room for it.
        Vector3 pos = flag ? new Vector3(96, -50, 0) : new Vector3(96, -35, 0);
        namePlayer.transform.localPosition = pos;
    }


    public GameObject heroGroup, worldGroup;

    public UILabel lbHealthtitle, lbDamagetitle;
    public UISprite sprHealthBar, sprDamage, sprWeapon;
    public UILabel lbName, lbCoin, lbInapp;
    public UILabel lbOldPrice, lbPercent;
    public UILabel lbHealthAmount, lbDamageAmount, lbVideoPrice;
    public UISprite sprIcon;// icon,name

    public GameObject saleGroup;
    public GameObject groupButton;
    /// <summary>
    /// Set by ShowPanelHero or ShowPanelHeroAfterHelp and then read by UnlockCoin, unlockInapp,
    /// callsuccessunlockinapp and callsuccessbuyheroes.
    /// </summary>
    HeroData selectingHero;
    public Transform groupSpine;

    void UnlockCoin()
    {
        // Coins are deducted only when the check passes; otherwise the method does nothing.
        if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(selectingHero.coinPrice))
        {
            GameData.instance.Coin -= selectingHero.coinPrice;
            GameData.instance.UnlockHero(selectingHero.id);
            // In try-free mode a purchase returns to the menu. Otherwise the offer panel closes
            // back to the normal result panel.
            if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
                GameplayController.instance.ToMenu();
            else
                CloseDoYouLikeIt();

            GameConfig.instance.UsingHero = selectingHero.id;
        }
    }

   
    void unlockInapp()
    {
        // Wraps callsuccessunlockinapp in a UnityEvent and hands it to PurchaseCharacter together
        // with the realInappPrice computed by the show methods.
        UnityEngine.Events.UnityEvent unityEvent = new UnityEngine.Events.UnityEvent();
        unityEvent.AddListener(callsuccessunlockinapp);
        PurchaseInappHandler.mInstance.PurchaseCharacter(unityEvent, selectingHero.realInappPrice);
    }
    public void callsuccessunlockinapp()
    {
        GameData.instance.UnlockHero(selectingHero.id);
        if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
            GameplayController.instance.ToMenu();
        else
            CloseDoYouLikeIt();

        GameConfig.instance.UsingHero = selectingHero.id;
    }

    public void ShowPanelHero()
    {
        // Loads the trial hero and prices its offer. Heroes with a video price show only the video
        // button; the rest show only the in-app button.
        selectingHero = GameData.instance.GetHeroData(GameConfig.instance.TryFreeHero);

        //name + weapon + state

        buttonVideoPurchase.SetActive(selectingHero.videoPrice > 0);
        buttonInappPurchase.SetActive(selectingHero.videoPrice == 0);
        int percent = 0;
        // DiscountIDs and DiscountValues are parallel colon-separated lists, matched by position.
        // The first ID equal to this hero's ID supplies the percent, and int.Parse throws on any
        // entry that is not an integer.
        if (!string.IsNullOrEmpty(GameConfig.DiscountIDs))
        {
            string[] idDiscounted = GameConfig.DiscountIDs.Split(':');
            for (int i = 0; i < idDiscounted.Length; i++)
            {
                if (selectingHero.id == int.Parse(idDiscounted[i]))
                {
                    percent = int.Parse(GameConfig.DiscountValues.Split(':')[i]);
                    break;
                }


            }
            if (percent > 0)
            {
                saleGroup.SetActive(true);
                float rate = percent / 100f;
                // The discounted price is clamped to 1 to 10, cut to a whole number and given a
                // .99 ending; the shown percent is then recomputed from that price. For example, a
                // 4.99 base at 30% gives 3.493, which becomes 2.99; 2.99/4.99 is 0.599, so the
                // label reads -41%.
                selectingHero.realInappPrice = Mathf.Clamp(selectingHero.basePrice * (1 - rate), 1, 10);
                selectingHero.realInappPrice = (int)selectingHero.realInappPrice - 0.01f;
                rate = (selectingHero.realInappPrice / selectingHero.basePrice);
                percent = 100 - (int)(rate * 100);
                lbInapp.text = "[b]" + selectingHero.realInappPrice + "$";
                lbOldPrice.text = selectingHero.basePrice + "$";
                lbPercent.text = "[b]-" + percent + "%";
            }
            else
            {
                selectingHero.realInappPrice = selectingHero.basePrice;
                saleGroup.SetActive(false);

            }
        }
        else
        {
            selectingHero.realInappPrice = selectingHero.basePrice;
            saleGroup.SetActive(false);
        }

        // This replaces the bold sale text set above, so the final in-app label is always the
        // plain price.
        lbInapp.text = selectingHero.realInappPrice + "$";
        lbCoin.text = selectingHero.coinPrice + "";

        // The ID is offset by one, so ID -1 uses the default character entry and IDs 0 to 7 follow
        // the same order as the trial switch in Start.
        switch (selectingHero.id + 1)
        {
            case 0:
                lbName.text = GameData.instance.usingLanguage["defaultchar"].Value;
                sprIcon.spriteName = "madafakasprite";
                sprWeapon.spriteName = "madafakasprite"; break;
            case 1:
                lbName.text = GameData.instance.usingLanguage["santa"].Value;
                sprIcon.spriteName = "santa";
                sprWeapon.spriteName = "tui qua"; break;
            case 2:
                lbName.text = GameData.instance.usingLanguage["spiderman"].Value;
                sprIcon.spriteName = "spiderman";
                sprWeapon.spriteName = "mang nhen"; break;
            case 3:
                lbName.text = GameData.instance.usingLanguage["hulk"].Value;
                sprIcon.spriteName = "hulk";
                sprWeapon.spriteName = "cot dien"; break;
            case 4:
                lbName.text = GameData.instance.usingLanguage["ironman"].Value;
                sprIcon.spriteName = "ironman";
                sprWeapon.spriteName = "ban tay"; break;
            case 5:
                lbName.text = GameData.instance.usingLanguage["zombie"].Value;
                sprIcon.spriteName = "zombie";
                sprWeapon.spriteName = "gay go"; break;
            case 6:
                lbName.text = GameData.instance.usingLanguage["captainamerica"].Value;
                sprIcon.spriteName = "caption";
                sprWeapon.spriteName = "khien"; break;
            case 7:
                lbName.text = GameData.instance.usingLanguage["wolverine"].Value;
                sprIcon.spriteName = "xmen";
                sprWeapon.spriteName = "mong  vuot"; break;
            case 8:
                lbName.text = GameData.instance.usingLanguage["hawkeye"].Value;
                sprIcon.spriteName = "ban cung";
                sprWeapon.spriteName = "cung"; break;
            default:
                break;
        }
        sprIcon.MakePixelPerfect();
        sprWeapon.MakePixelPerfect();
        // MakePixelPerfect resets the icon to its native sprite size, so the 1.8x scale must be
        // applied after it.
        sprIcon.transform.localScale = Vector3.one * 1.8f;

        // Health is shown as ten times baseHealth on a 200-point bar; for example, baseHealth 10
        // shows 100 and fills half the bar. Damage fills against a maximum of 12, so 6 fills half.
        sprHealthBar.fillAmount = selectingHero.baseHealth * 10.0f / 200.0f;
        sprDamage.fillAmount = selectingHero.baseDamage / 12.0f;

        lbHealthAmount.text = "" + selectingHero.baseHealth * 10;
        lbDamageAmount.text = "" + selectingHero.baseDamage;

        // Shows the videos still needed, clamped so it never drops below 0 or exceeds videoPrice.
        lbVideoPrice.text = Mathf.Clamp(selectingHero.videoPrice - selectingHero.videoWatched, 0, selectingHero.videoPrice) + "";


        // groupSpine children are indexed by hero ID, and only the child at selectingHero.id stays
        // active; ID -1 hides them all.
        for (int i = 0; i < groupSpine.childCount; i++)
        {
            if (i == selectingHero.id)
                groupSpine.GetChild(i).gameObject.SetActive(true);
            else
                groupSpine.GetChild(i).gameObject.SetActive(false);
        }


    }
    public void ShowPanelHeroAfterHelp()
    {
        // Performs the same pricing and display as ShowPanelHero, but for the hero from the help
        // replay (helpHeroID) instead of the try-free hero.
        selectingHero = GameData.instance.GetHeroData(GameplayController.instance.helpHeroID);

        //name + weapon + state

        buttonVideoPurchase.SetActive(selectingHero.videoPrice > 0);
        buttonInappPurchase.SetActive(selectingHero.videoPrice == 0);
        int percent = 0;
        if (!string.IsNullOrEmpty(GameConfig.DiscountIDs))
        {
            string[] idDiscounted = GameConfig.DiscountIDs.Split(':');
            for (int i = 0; i < idDiscounted.Length; i++)
            {
                if (selectingHero.id == int.Parse(idDiscounted[i]))
                {
                    percent = int.Parse(GameConfig.DiscountValues.Split(':')[i]);
                    break;
                }


            }
            if (percent > 0)
            {
                saleGroup.SetActive(true);
                float rate = percent / 100f;
                selectingHero.realInappPrice = Mathf.Clamp(selectingHero.basePrice * (1 - rate), 1, 10);
                selectingHero.realInappPrice = (int)selectingHero.realInappPrice - 0.01f;
                rate = (selectingHero.realInappPrice / selectingHero.basePrice);
                percent = 100 - (int)(rate * 100);
                lbInapp.text = "[b]" + selectingHero.realInappPrice + "$";
                lbOldPrice.text = selectingHero.basePrice + "$";
                lbPercent.text = "[b]-" + percent + "%";
            }
            else
            {
                selectingHero.realInappPrice = selectingHero.basePrice;
                saleGroup.SetActive(false);

            }
        }
        else
        {
            selectingHero.realInappPrice = selectingHero.basePrice;
            saleGroup.SetActive(false);
        }

        lbInapp.text = selectingHero.realInappPrice + "$";
        lbCoin.text = selectingHero.coinPrice + "";

        switch (selectingHero.id + 1)
        {
            case 0:
                lbName.text = GameData.instance.usingLanguage["defaultchar"].Value;
                sprIcon.spriteName = "madafakasprite";
                sprWeapon.spriteName = "madafakasprite"; break;
            case 1:
                lbName.text = GameData.instance.usingLanguage["santa"].Value;
                sprIcon.spriteName = "santa";
                sprWeapon.spriteName = "tui qua"; break;
            case 2:
                lbName.text = GameData.instance.usingLanguage["spiderman"].Value;
                sprIcon.spriteName = "spiderman";
                sprWeapon.spriteName = "mang nhen"; break;
            case 3:
                lbName.text = GameData.instance.usingLanguage["hulk"].Value;
                sprIcon.spriteName = "hulk";
                sprWeapon.spriteName = "cot dien"; break;
            case 4:
                lbName.text = GameData.instance.usingLanguage["ironman"].Value;
                sprIcon.spriteName = "ironman";
                sprWeapon.spriteName = "ban tay"; break;
            case 5:
                lbName.text = GameData.instance.usingLanguage["zombie"].Value;
                sprIcon.spriteName = "zombie";
                sprWeapon.spriteName = "gay go"; break;
            case 6:
                lbName.text = GameData.instance.usingLanguage["captainamerica"].Value;
                sprIcon.spriteName = "caption";
                sprWeapon.spriteName = "khien"; break;
            case 7:
                lbName.text = GameData.instance.usingLanguage["wolverine"].Value;
                sprIcon.spriteName = "xmen";
                sprWeapon.spriteName = "mong  vuot"; break;
            case 8:
                lbName.text = GameData.instance.usingLanguage["hawkeye"].Value;
                sprIcon.spriteName = "ban cung";
                sprWeapon.spriteName = "cung"; break;
            default:
                break;
        }
        sprIcon.MakePixelPerfect();
        sprWeapon.MakePixelPerfect();
        sprIcon.transform.localScale = Vector3.one * 1.8f;

        sprHealthBar.fillAmount = selectingHero.baseHealth * 10.0f / 200.0f;
        sprDamage.fillAmount = selectingHero.baseDamage / 12.0f;

        lbHealthAmount.text = "" + selectingHero.baseHealth * 10;
        lbDamageAmount.text = "" + selectingHero.baseDamage;

        lbVideoPrice.text = Mathf.Clamp(selectingHero.videoPrice - selectingHero.videoWatched, 0, selectingHero.videoPrice) + "";


        for (int i = 0; i < groupSpine.childCount; i++)
        {
            if (i == selectingHero.id)
                groupSpine.GetChild(i).gameObject.SetActive(true);
            else
                groupSpine.GetChild(i).gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Set by ShowPanelWorld and charged by UnlockCoinTry, so the world offer must be shown before
    /// the buy button works.
    /// </summary>
    int priceMapCoin;
    public UILabel lbCoinWorld;

    void ShowPanelWorld()
    {

        // Looks up the world's entry in worldShopData by TryFreeMap and caches its price for
        // UnlockCoinTry.
        priceMapCoin = GameData.instance.worldShopData[GameConfig.instance.TryFreeMap]["price"].AsInt;

        lbCoinWorld.text = priceMapCoin + "";



    }

    public void LaterTry()
    {
        GameplayController.instance.ToMenu();
    }
    public void UnlockCoinTry()
    {

        // This takes the world's price and unlocks it once the coin check passes.
        if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(priceMapCoin))
        {
            GameData.instance.Coin -= priceMapCoin;
            GameData.instance.SaveNewWorldUnlock(GameConfig.instance.TryFreeMap, 0);
            GameplayController.instance.ToMenu();
        }



    }
    public GameObject buttonVideoPurchase, buttonInappPurchase;


    public int videoPrice;

    public void BuyWithVideo()
    {
        // T5 selects the rewarded-video reward that later calls callsuccessbuyheroes.
        UnityEngine.Object.FindObjectOfType<ButtonAD>().OnClick((int)ClickType.T5);
    }
    public void callsuccessbuyheroes()
    {
        // Each completed video adds one to videoWatched. For example, with videoPrice 3 and 2
        // already watched, this call reaches 3, shows 0 remaining and unlocks the hero.
        selectingHero.videoWatched++;

        lbVideoPrice.text = Mathf.Clamp(selectingHero.videoPrice - selectingHero.videoWatched, 0, selectingHero.videoPrice) + "";

        if (selectingHero.videoWatched >= selectingHero.videoPrice)
        {
            GameData.instance.UnlockHero(selectingHero.id);

            // Requires a ShopHeroesUI in the scene; FindObjectOfType returns null otherwise, and
            // this call would throw.
            UnityEngine.Object.FindObjectOfType<ShopHeroesUI>().ShowHero(selectingHero.id);

            if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
                GameplayController.instance.ToMenu();
            else
                CloseDoYouLikeIt();
            GameConfig.instance.UsingHero = selectingHero.id;
        }
    }

    /// <summary>
    /// Swaps the try-free offer panel back to the normal result panel without touching the other
    /// postgame groups.
    /// </summary>
    public void CloseDoYouLikeIt()
    {

        tryfreepostgame.SetActive(false);
        normalPostGame.SetActive(true);

    }
    public Controller stickController;
    int buttonMove;
    /// <summary>
    /// Toggle state of the down button; while it is true, Update calls Down on the current movement
    /// every frame.
    /// </summary>
    bool buttonDown;

    public UISprite sprDown;

    void Update()
    {

        if (buttonDown)
        {
            // With no movement target the toggle is dropped and the icon reset. This happens
            // without MakePixelPerfect, unlike the other reset paths.
            if (stickController.currentStickmanMovement == null)
            {
                sprDown.spriteName = "left";

                buttonDown = false;
            }
            else
            {
                stickController.currentStickmanMovement.Down();
            }
        }

    }

    public void ButtonLeft()
    {
        // Drives the joystick with a fixed full-left value; StopButtonMove zeroes it when the
        // button is released.
        stickController.movementJoystick.RawValue = new Vector2(-100, 0);
    }
    public void ButtonRight()
    {
        stickController.movementJoystick.RawValue = new Vector2(100, 0);
    }
    public void StopButtonMove()
    {
        stickController.movementJoystick.RawValue = new Vector2(0, 0);
    }
    public void ButtonUp()
    {
        // A jump cancels an active down toggle before jumping.
        if (buttonDown)
        {
            buttonDown = false;
            sprDown.spriteName = "left";
            sprDown.MakePixelPerfect();
        }

        if (stickController.currentStickmanMovement != null)
            stickController.currentStickmanMovement.Jump();
    }

    public void ButtonDown()
    {
        if (buttonDown)
        {

            sprDown.spriteName = "left";
            buttonDown = false;

        }
        else
        {

            sprDown.spriteName = "down";
            buttonDown = true;
        }
        sprDown.MakePixelPerfect();
    }

    public UILabel lbControl;
    public void NextControl()
    {
        GameConfig.instance.Control++;
        // Wraps past the end, so with three control schemes, Control 2 advances to 0.
        if(GameConfig.instance.Control >= GameData.instance.ControlList.Length)
        {
            GameConfig.instance.Control = 0;
        }
        showCurrentControl();
        // Movement is stopped and the down toggle cleared so that no held input carries over into
        // the new control scheme.
        StopButtonMove();
        buttonDown = false;
    }
    public void PrevControl()
    {
        GameConfig.instance.Control--;
        Debug.Log(GameConfig.instance.Control);
        // Wraps below zero, so with three control schemes, Control 0 goes back to 2.
        if (GameConfig.instance.Control < 0)
        {
            GameConfig.instance.Control = GameData.instance.ControlList.Length-1;
        }

        showCurrentControl();
        StopButtonMove();
        buttonDown = false;
    }

    private void showCurrentControl()
    {
        // The Controller is looked up twice: once to check it and once to call it.
        if (FindObjectOfType<Controller>() != null)
        {
            FindObjectOfType<Controller>().ChangeControl();
        }
        lbControl.text = GameData.instance.ControlList[GameConfig.instance.Control];
    }
}
