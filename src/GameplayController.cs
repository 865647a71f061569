/*
 * Runs one round of a stickman fighting game in three modes (adventure, endless and try-free): it
 * builds the map, the player and the bots, runs a 3-2-1 countdown and a one-second game clock, and
 * reacts to every stickman's death by paying coins, moving to the next wave or ending the round.
 * PrepareNewGame (called from Start, NextLevel and Restart) clears the old scene, spawns the new
 * one and sets PREGAME. StartGame then starts the countdown, whose last tick calls
 * StartAfterCount, which releases the weapons and unfreezes everyone unless a bot is still asleep.
 * OnPlayerDie is subscribed on each spawned stickman; when only one stickman is left, CoroTweenMap
 * and OnDoneTweenMap bring in the next wave and restart the countdown, while PostGame ends the
 * round and moves State to POSTGAME two seconds later. The players and weapons lists, State,
 * gameTimeRun and the static instance are shared by all of these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AIThongMinhVaiCaLoz;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only while it is still null, so a second controller in the scene leaves it
    /// pointing at the first one.
    /// </summary>
    public static GameplayController instance;
    /// <summary>
    /// spawnStickman writes the requested scale into this prefab's localScale before each
    /// Instantiate, so the prefab keeps whatever scale was used last until the next spawn.
    /// </summary>
    public Stickman stickmanPrefab;
    /// <summary>
    /// Looked up by each Weapon's id field in SpawnSingleWeapon, not by its position in the array.
    /// </summary>
    public Weapon[] weaponPoolPrefab;
    /// <summary>
    /// Matched by prefabID in SpawnMap and CoroTweenMap; the array order does not matter.
    /// </summary>
    public MapPrefab[] mapPoolPrefab;

    public Controller c;
    public CameraFollow camFollow;
    /// <summary>
    /// Copied into each bot's StickmanAI.enabled at spawn time, so changing it later does not
    /// affect bots that already exist.
    /// </summary>
    public bool enableAI;

    /// <summary>
    /// Holds every live stickman, the player and the bots. OnPlayerDie removes an entry as soon as
    /// it dies and clearOlds empties the list, so the count always reflects the stickmen still
    /// fighting.
    /// </summary>
    public List<Stickman> players { get; set; }
    /// <summary>
    /// The last non-AI stickman spawned. Bots copy it as their target when they are created, which
    /// is why CreateEvironment spawns the player before SpawnBots.
    /// </summary>
    public Stickman controlStickman;
    /// <summary>
    /// Every weapon created through SpawnSingleWeapon, plus hero weapons, so that clearOlds can
    /// destroy them all when a new game is built.
    /// </summary>
    List<Weapon> weapons = new List<Weapon>();
    /// <summary>
    /// Written into each bot's allyFlag; KillOneEnemy treats any stickman whose flag differs from
    /// the caller's as an enemy.
    /// </summary>
    private int aiFlag = 1;
    private int playerFlag = 0;
    /// <summary>
    /// Countdown value: StartCount resets it to 3 and each Count tick lowers it by one.
    /// </summary>
    int timeCount = 3;
    /// <summary>
    /// Seconds of play, reset to 0 only in CreateEvironment, so it keeps running across waves.
    /// StartAfterCount treats 0 as the first start of a level.
    /// </summary>
    public int gameTimeRun = 0;

    public UILabel lbTimeCount;
    public UILabel lbGameTime;
    public UILabel lbWinOrLoose;
    public UILabel lbGameKill;

    /// <summary>
    /// Stored by PostGame and read two seconds later by toPostGameState to decide whether to run
    /// the loss counter.
    /// </summary>
    public bool lastWin = false;

    public GameObject joyButtons;

    public Map mapController;
    public EndlessData endlessModeData;

    public UI2DSprite bgSpr;
    public Sprite[] gameBGSprites;

    public GameObject groupItem;
    public IngameUIController ingameUI;
    public GameObject instantKillObject;
    public GameObject timeGroup;
    public GameObject killGroup;

    #region Supply box

    /// <summary>
    /// Seconds at which a supply box drops; CountGameTime compares only the first entry with
    /// gameTimeRun. PrepareNewGame clears the list for each new game.
    /// </summary>
    public List<int> timesDrop;
    /// <summary>
    /// Each box gets the other type from the previous box, so weapon and booster boxes alternate.
    /// </summary>
    SUPPLY_TYPE lastDropType;

    public SupplyBox supplyBoxPrefab;

    public LayerMask stickmanLayer;

    public Weapon tuiqua;
    public Weapon cotdien;
    public Weapon thanhgo;
    public Weapon khien;
    public Weapon mongvuot;
    public Weapon cung;

    #endregion

    /// <summary>
    /// Starts at 1 and adds the maxHealth of every bot. The extra 1 keeps percentEnemyHealth from
    /// dividing by zero when there are no bots. Example: two bots with 50 each give 101; with 50
    /// health left the bar shows 50/101 ≈ 0.495.
    /// </summary>
    int saveMaxTotalHealthEnemy = 1;

    private int[] greateWeaponPool = new int[] { 6, 10, 11, 9, 4 };

    /// <summary>
    /// Handle to the running wave transition, so that a new transition can stop the previous one
    /// before it starts.
    /// </summary>
    Coroutine cTweenMap;

    /// <summary>
    /// Sums currentHealth over the bots still in players. OnPlayerDie removes dead bots right away,
    /// so they stop counting at once.
    /// </summary>
    private int currentTotalEnemyHealth
    {
        get
        {
            int result = 0;
            foreach (Stickman player in players)
            {
                if (player.isBot)
                {
                    result += player.currentHealth;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Because the denominator carries the extra 1, this value stays just below 1.0 even when every
    /// bot is at full health.
    /// </summary>
    public float percentEnemyHealth
    {
        get
        {
            return (float)currentTotalEnemyHealth / saveMaxTotalHealthEnemy;
        }
    }

    #region Countinue

    public PanelContinueEndless pcontinue;
    /// <summary>
    /// Makes the continue panel show at most once per game; PrepareNewGame resets it.
    /// </summary>
    bool alreadyShowContinue = false;

    #endregion

    #region Try free

    /// <summary>
    /// Read once by the adventure branch of CreateEvironment, which clears it, spawns the player
    /// with helpHeroID as the skin and sets helpHeroing.
    /// </summary>
    public bool ineedhelp = false;
    public int helpHeroID = 0;
    public bool helpHeroing = false;

    #endregion

    /// <summary>
    /// Sets up the lists and the state before any Start runs. _state is written directly, so no
    /// OnStateChange is raised for NONE.
    /// </summary>
    void Awake()
    {
        if (instance == null) instance = this;
        players = new List<Stickman>();
        weapons = new List<Weapon>();
        _state = GAMEPLAY_STATE.NONE;
    }

    // Use this for initialization
    public virtual void Start()
    {
        // Sounds triggered while PrepareNewGame builds the first game play at multiplier 1;
        // everything after it plays at 0.75.
        GameConfig.instance.SoundMultiplier = 1f;
        PrepareNewGame();

        GameConfig.instance.SoundMultiplier = 0.75f;

        // The coin display is made unclickable and the shop panel is hidden while gameplay is
        // shown.
        ShopAllUI.instance.coinUI.SetClick(false);
        ShopAllUI.instance.HideShopAll();
    }

    GAMEPLAY_STATE _state;
    /// <summary>
    /// The setter raises OnStateChange only when the value actually changes, so assigning the
    /// current state again notifies nobody.
    /// </summary>
    public GAMEPLAY_STATE State
    {
        get { return _state; }
        set
        {
            if (_state != value)
            {
                _state = value;
                if (OnStateChange != null)
                    OnStateChange(value);
            }
        }
    }
    public event System.Action<GAMEPLAY_STATE> OnStateChange;

    /// <summary>
    /// Cancels the three string-named repeating invokes first, so timers from the previous round
    /// cannot fire on the rebuilt scene. It then rebuilds everything through CreateEvironment and
    /// sets PREGAME last, so listeners see a finished scene.
    /// </summary>
    public void PrepareNewGame()
    {
        GameMusicPlayer.instance.NextClip();

        CancelInvoke("CountGameTime");

        CancelInvoke("Count");

        CancelInvoke("SpawnOneWeapon");

        CreateEvironment();

        lbWinOrLoose.text = string.Empty;
        lbGameTime.text = "0";
        lbGameKill.text = "0";

        joyButtons.SetActive(false);

        // killGroup is shown in adventure only when the level needs a kill target, always in
        // endless and never in try-free.
        if (timeGroup != null && killGroup != null)
        {
            if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
            {
                if (mapController.fightUntilGetEnough > 0)
                {
                    killGroup.SetActive(true);
                }
                else
                {
                    killGroup.SetActive(false);
                }
            }
            else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
            {
                killGroup.SetActive(true);
                // Endless drops one extra weapon every 15 seconds, starting one second after
                // setup, so drops begin during PREGAME. InvokeRepeating finds the method by its
                // name string, so renaming SpawnOneWeapon silently stops the drops.
                InvokeRepeating("SpawnOneWeapon", 1f, 15f);
            }
            else if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
            {
                killGroup.SetActive(false);
            }
        }

        // Boxes left over from the last round are found by type in the scene and destroyed.
        foreach (var item in FindObjectsOfType<SupplyBox>())
        {
            Destroy(item.gameObject);
        }

        timesDrop.Clear();

        alreadyShowContinue = false;

        State = GAMEPLAY_STATE.PREGAME;
    }

    /// <summary>
    /// StartCount freezes every stickman and starts the countdown, but State becomes PLAYING at
    /// once. Deaths during the countdown are therefore handled as in-play deaths by OnPlayerDie.
    /// </summary>
    public void StartGame()
    {
        StartCount();

        ingameUI.SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);

        joyButtons.SetActive(true);

        instantKillObject.SetActive(true);

        camFollow.allowFollow = true;

        // Both health bars are reset to full for the new round.
        ingameUI.ShowPlayerHealth(1);
        ingameUI.ShowEnemyHealth(1);

        if (FindObjectOfType<Controller>() != null)
            FindObjectOfType<Controller>().ChangeControl();

        State = GAMEPLAY_STATE.PLAYING;

    }

    /// <summary>
    /// Differs from ResumeGame only in order: here the joystick buttons are already active when
    /// OnStateChange fires.
    /// </summary>
    public void ResumseGame()
    {
        joyButtons.SetActive(true);
        State = GAMEPLAY_STATE.PLAYING;
    }

    /// <summary>
    /// Hides the joystick buttons before listeners learn of the pause. The game clock invoke and
    /// the stickmen are left as they are.
    /// </summary>
    public void PauseGame()
    {
        joyButtons.SetActive(false);

        State = GAMEPLAY_STATE.PAUSE;
    }

    /// <summary>
    /// Ends the round. It shows the result text, cancels the countdown, clock and weapon-drop
    /// invokes, and in adventure unlocks the next level and saves stars. State only moves to
    /// POSTGAME when toPostGameState runs two seconds later.
    /// </summary>
    public void PostGame(bool win)
    {
        lastWin = win;

        joyButtons.SetActive(false);

        CancelInvoke("CountGameTime");

        CancelInvoke("Count");

        // Try-free uses the same win and loss text keys as adventure; endless always shows the
        // game-over text and counts one play toward the daily mission.
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE || GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
            lbWinOrLoose.text = win ? GameData.instance.usingLanguage["win"].Value : GameData.instance.usingLanguage["loose"].Value;
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            lbWinOrLoose.text = GameData.instance.usingLanguage["gameover"].Value;
            GameData.instance.AddDailyMission(DAILY_MISSION.PLAY_ENDLESS, 1);
        }

        if (win && GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            GameData.instance.UnlockNextLevel(GameConfig.instance.SelectingWorld, GameConfig.instance.SelectingLevel);

            // One star for each of the first three missions that passes. Example: missions 0 and 2
            // pass and mission 1 fails, so starEarn is 2 and SaveStar gets 2.
            int starEarn = 0;
            if (mapController.data.missions[0].CheckAchie(controlStickman, gameTimeRun, mapController.allEnemiesCount) && win) starEarn++;
            if (mapController.data.missions[1].CheckAchie(controlStickman, gameTimeRun, mapController.allEnemiesCount) && win) starEarn++;
            if (mapController.data.missions[2].CheckAchie(controlStickman, gameTimeRun, mapController.allEnemiesCount) && win) starEarn++;
            GameData.instance.SaveStar(GameConfig.instance.SelectingWorld, GameConfig.instance.SelectingLevel, starEarn);
        }

        ingameUI.dropGroup.SetActive(false);

        groupItem.SetActive(false);

        instantKillObject.SetActive(false);

        camFollow.allowFollow = false;

        // With numLooseCount at 1, the counter is back to 0 after every call.
        looseCount++;
        if (looseCount >= numLooseCount)
        {
            looseCount = 0;
        }

        
        ingameUI.groupButton.SetActive(false);

        CancelInvoke("SpawnOneWeapon");

        // Invoke finds toPostGameState by its name string, so the method name must stay in step
        // with this string.
        Invoke("toPostGameState", 2f);
    }

    int looseCount = 0;

    private int numLooseCount = 1;

    private int samelevelloosecount = 2;

    bool sameLevel;

    /// <summary>
    /// Shows the hero help panel after repeated losses. Trace from a fresh scene, where the counter
    /// is 2 and sameLevel is false: the first loss makes the counter 1 and sets sameLevel; the
    /// second makes it 0 and shows the panel, resetting the counter to 2. After NextLevel sets 3
    /// and clears sameLevel, the panel appears on the third loss. Restart resets neither value, so
    /// retries of the same level keep counting.
    /// </summary>
    void CheckLooseToShowTryHero()
    {
        samelevelloosecount--;
        if (!sameLevel)
        {
            sameLevel = true;
        }
        else
        {
            if (samelevelloosecount <= 0)
            {
                samelevelloosecount = 2;
                helpUI.ShowHeroHelp();
            }
        }
    }

    /// <summary>
    /// Reached only through the delayed Invoke in PostGame; the loss counter runs only when the
    /// stored result was a loss.
    /// </summary>
    void toPostGameState()
    {
        State = GAMEPLAY_STATE.POSTGAME;
        if (!lastWin)
            CheckLooseToShowTryHero();
    }

    /// <summary>
    /// State is set before the buttons are activated, so OnStateChange listeners still see the
    /// joystick buttons hidden.
    /// </summary>
    public void ResumeGame()
    {
        State = GAMEPLAY_STATE.PLAYING;

        joyButtons.SetActive(true);
    }

    /// <summary>
    /// Returns true and opens the panel the first time in a game; every later call returns false
    /// without showing it.
    /// </summary>
    public bool ShowContinuEndlessPanel(Stickman s)
    {
        if (!alreadyShowContinue)
        {
            pcontinue.ShowPanel(s);

            alreadyShowContinue = true;

            return true;
        }
        else
        {
            return false;
        }
    }

    #region Heroes Help

    public HeroHelpUI helpUI;

    #endregion

    /// <summary>
    /// Shows an interstitial ad, resets the loss counters, then moves to the next level and
    /// rebuilds the scene.
    /// </summary>
    public void NextLevel()
    {
        ShowAdmob.Instance.ShowInterstitial();

        sameLevel = false;

        samelevelloosecount = 3;

        // Example: a world with 10 levels at level 9 gives 10, which is at least the count, so
        // play moves to the next world at level 0. On the last world no wrap happens and the
        // raised level is passed on to PrepareNewGame as it is.
        GameConfig.instance.SelectingLevel++;

        if (GameConfig.instance.SelectingLevel >= GameData.instance.GetLevelCount(GameConfig.instance.SelectingWorld)
            && GameConfig.instance.SelectingWorld < GameData.instance.GetWorldCount() - 1)
        {
            GameConfig.instance.SelectingWorld++;
            GameConfig.instance.SelectingLevel = 0;
        }

        PrepareNewGame();
    }

    /// <summary>
    /// Rebuilds the same world and level after the ad; the loss counters are kept.
    /// </summary>
    public void Restart()
    {
		ShowAdmob.Instance.ShowInterstitial();

        PrepareNewGame();
    }

    public List<int> unlocksCustom;

    /// <summary>
    /// Destroys the old scene, then spawns the map and the player for the selected mode, then the
    /// bots and the weapons. The player has to exist first because each bot takes controlStickman
    /// as its target when it is spawned. In adventure, playingwave is 0 at this point, so only bots
    /// with order 0 appear now and wave 1 comes in StartAfterCount.
    /// </summary>
    void CreateEvironment()
    {
        clearOlds();

        int rnd = 0;

        //create level
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            //create map
            MapData data = GameData.instance.GetMap(GameConfig.instance.SelectingWorld, GameConfig.instance.SelectingLevel);

            // usingprefabindex 0 pairs with spawning prefabs[0]; CoroTweenMap later reads the
            // index to pick the next prefab.
            mapController.data = data;
            mapController.usingprefabindex = 0;
            SpawnMap(data.prefabs[0]);

            //create player
            rnd = Random.Range(0, mapController.usingPrefab.playerSpawnPosition.Count);
            // A fixed player position in the map data overrides the random spawn point.
            if (data.player.position != -1)
            {
                rnd = data.player.position;
            }

            // Hero 2 is spawned at 1.5 times the normal size; every other hero uses scale 1.
            float scale = GameConfig.instance.UsingHero == 2 ? 1.5f : 1f;

            int skin = GameConfig.instance.UsingHero;
            // The help request is used once: it is cleared here, so the next build goes back to
            // the selected hero.
            if (ineedhelp)
            {
                ineedhelp = false;
                skin = helpHeroID;
                scale = helpHeroID == 2 ? 1.5f : 1f;
                helpHeroing = true;
            }

            spawnStickman(mapController.usingPrefab.playerSpawnPosition[rnd].position, data.player.color, false, 0, data.player.costume, 0, true, data.player.weapon, true, data.player.health, skin, scale);
            mapController.playingwave = 0;
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            // A new EndlessData is built for every game, so endless progress starts over on each
            // PrepareNewGame.
            endlessModeData = new EndlessData(0, 1, GameData.instance.PrefabUnlocks, false, false);

            SpawnMap(endlessModeData.PrefabsIDs[endlessModeData.currentID]);

            rnd = Random.Range(0, endlessModeData.usingPrefab.playerSpawnPosition.Count);

            float scale = GameConfig.instance.UsingHero == 2 ? 1.5f : 1f;

            // The endless player gets 50 health, no costume (-1) and weapon id -1, whatever the
            // map data says.
            spawnStickman(endlessModeData.usingPrefab.playerSpawnPosition[rnd].position, Color.grey, false, 0, -1, 0, true, -1, true, 50, GameConfig.instance.UsingHero, scale);
        }
        else if(GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
        {
            MapData data = GameData.instance.GetMap(GameConfig.instance.SelectingWorld, GameConfig.instance.SelectingLevel);

            mapController.data = data;
            mapController.usingprefabindex = 0;
            SpawnMap(data.prefabs[0]);

            //create player
            rnd = Random.Range(0, mapController.usingPrefab.playerSpawnPosition.Count);

            float scale = GameConfig.instance.TryFreeHero == 2 ? 1.5f : 1f;

            spawnStickman(mapController.usingPrefab.playerSpawnPosition[rnd].position, data.player.color, false, 0, data.player.costume, 0, true, data.player.weapon, true, data.player.health, GameConfig.instance.TryFreeHero, scale);
            mapController.playingwave = 0;
        }

        SpawnBots();

        SpawnWeapon();

        // Resetting the clock here is what lets StartAfterCount tell the first countdown of a
        // level from the later wave countdowns.
        gameTimeRun = 0;

        CancelInvoke("CountGameTime");

        CancelInvoke("Count");
    }

    /// <summary>
    /// The background sprite is chosen by the current map prefab's prefabWorld. Try-free reads the
    /// adventure map controller; every other mode apart from adventure reads endlessModeData.
    /// </summary>
    public void ChangeBG()
    {
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE || GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
        {
            bgSpr.sprite2D = gameBGSprites[mapController.usingPrefab.prefabWorld];
        }
        else
        {
            bgSpr.sprite2D = gameBGSprites[endlessModeData.usingPrefab.prefabWorld];
        }
    }

    /// <summary>
    /// Destroys every stickman, every tracked weapon and both possible map prefabs, whichever mode
    /// built them, then empties the lists so nothing from the last round stays referenced.
    /// </summary>
    void clearOlds()
    {
        foreach (var item in players)
        {
            if (item.gameObject != null)
                Destroy(item.gameObject);
        }

        players.Clear();

        foreach (var item in weapons)
        {
            if (item != null && item.gameObject != null)
            {
                Destroy(item.gameObject);
            }
        }

        weapons.Clear();

        if (mapController.usingPrefab != null && mapController.usingPrefab.gameObject != null)
            Destroy(mapController.usingPrefab.gameObject);

        if (endlessModeData != null && endlessModeData.usingPrefab != null && endlessModeData.usingPrefab.gameObject != null)
            Destroy(endlessModeData.usingPrefab.gameObject);

        mapController.usingPrefab = null;
    }

    /// <summary>
    /// Prepares a countdown. The drop button matches whether the player holds a weapon, every
    /// stickman is frozen, "3" is shown and Count starts ticking every 0.75 s, first after 0.75 s.
    /// Item buttons stay hidden until StartAfterCount shows them.
    /// </summary>
    public void StartCount()
    {
        ingameUI.dropButton.SetActive(controlStickman.HasWeapon);

        foreach (var player in players)
        {
            player.movement.Freeze();
        }

        timeCount = 3;

        lbTimeCount.gameObject.SetActive(true);
        lbTimeCount.text = string.Empty + timeCount;

        CancelInvoke("Count");
        InvokeRepeating("Count", 0.75f, 0.75f);

        groupItem.SetActive(false);
    }

    /// <summary>
    /// Trace: the label starts at 3; tick 1 shows 2, tick 2 shows 1, tick 3 reaches 0 and shows the
    /// fight text. Tick 4 reaches -1, shows the fight text again, hides the label and calls
    /// StartAfterCount, so the countdown lasts 4 × 0.75 = 3 s.
    /// </summary>
    void Count()
    {
        timeCount--;
        if (timeCount > 0)
        {
            lbTimeCount.text = "[b]" + timeCount;
        }
        else
        {
            lbTimeCount.text = "[b]" + GameData.instance.usingLanguage["fight"].Value + "!";
        }

        // The scale tween restarts on every tick, so each number pops again.
        lbTimeCount.GetComponent<TweenScale>().ResetToBeginning();
        lbTimeCount.GetComponent<TweenScale>().PlayForward();

        if (timeCount < 0)
        {
            CancelInvoke("Count");

            lbTimeCount.gameObject.SetActive(false);

            StartAfterCount();
        }
    }

    /// <summary>
    /// Any running clock is cancelled first, so two clocks never count at once. The first tick
    /// comes straight away, so gameTimeRun becomes 1 at the start of play.
    /// </summary>
    public void StartGameTime()
    {
        CancelInvoke("CountGameTime");
        InvokeRepeating("CountGameTime", 0f, 1f);
    }

    public void CountGameTime()
    {
        gameTimeRun++;

        lbGameTime.text = "[b]" + gameTimeRun + string.Empty;

        // A drop happens only on the exact second in the first entry and only while all four
        // booster counts are below 3. Because the test is equality, a second that passes while a
        // booster count is 3 or more is not taken later.
        if (timesDrop.Count > 0 && gameTimeRun == timesDrop[0])
        {
            if (GameData.instance.HealBooster < 3 && GameData.instance.ShieldBooster < 3
                && GameData.instance.BuffBooster < 3 && GameData.instance.WeaponBooster < 3)
            {
                int firstTimeDrop = timesDrop[0];
                SpawnSupplyBox();
                timesDrop.Remove(gameTimeRun);
                if (timesDrop.Count > 0)
                {
                    // Reschedules the next entry from the one just used. Example: timesDrop is
                    // [20, 50]; at second 20 the 20 is removed and the 50 becomes (30 − 20) + 10 +
                    // 20 = 40.
                    timesDrop[0] = (30 - firstTimeDrop) + 10 + gameTimeRun;
                }
            }
        }
    }

    /// <summary>
    /// Drops a supply box at a random weapon spawn point of the current map. Every mode apart from
    /// adventure reads endlessModeData's prefab. The box type alternates through lastDropType.
    /// </summary>
    void SpawnSupplyBox()
    {
        List<Transform> tmpSpawnPosition = new List<Transform>();

        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            tmpSpawnPosition = mapController.usingPrefab.weaponsSpawnPosition.ShadowCopy();
        }
        else
        {
            tmpSpawnPosition = endlessModeData.usingPrefab.weaponsSpawnPosition.ShadowCopy();
        }

        Transform spawnTransform = GetSpawnPosition(tmpSpawnPosition, true);
        SupplyBox supply = Instantiate(supplyBoxPrefab, spawnTransform.position, Quaternion.identity);
        if (lastDropType == SUPPLY_TYPE.BOOSTER)
        {
            supply.SetBox(SUPPLY_TYPE.WEAPON);
            lastDropType = SUPPLY_TYPE.WEAPON;
        }
        else
        {
            supply.SetBox(SUPPLY_TYPE.BOOSTER);
            lastDropType = SUPPLY_TYPE.BOOSTER;
        }
    }

    /// <summary>
    /// Called at the end of SpawnBots, so the maximum includes the new wave plus any bots still
    /// alive from before.
    /// </summary>
    void ReCalculateTotalHealth()
    {
        saveMaxTotalHealthEnemy = 1;
        foreach (Stickman s in players)
        {
            if (s.isBot)
            {
                saveMaxTotalHealthEnemy += s.maxHealth;
            }
        }
    }

    /// <summary>
    /// Runs once the countdown ends. It releases the kinematic weapons so they fall (adventure and
    /// endless), spawns adventure wave 1 on the first start only, starts every CauGai swinging,
    /// shows the item buttons outside try-free and starts the clock. Stickmen unfreeze at once only
    /// if every bot is ready to attack.
    /// </summary>
    void StartAfterCount()
    {
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            foreach (var item in weapons)
            {
                if (item != null)
                    item.rigidBody.isKinematic = false;
            }

            // gameTimeRun is still 0 only after CreateEvironment, so later wave countdowns do not
            // spawn wave 1 again.
            if (gameTimeRun == 0)
            {
                mapController.playingwave = 1;
                SpawnBots();
            }
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            foreach (var item in weapons)
            {
                if (item != null)
                    item.rigidBody.isKinematic = false;
            }
        }

        foreach (var item in FindObjectsOfType<CauGai>())
        {
            item.StartSwing();
        }

        if (GameConfig.instance.SelectingMode != GAME_MODE.TRYFREE)
            groupItem.SetActive(true);

        StartGameTime();

        bool sleepingEnemy = false;

        //check sleeping enemy
        foreach (Stickman player in players)
        {
            // A bot with readyAttack false is marked on screen, and everyone stays frozen until
            // DefreezeAndPlay is called.
            if (player.isBot && player.sAI.readyAttack == false)
            {
                sleepingEnemy = true;
                ingameUI.ShowSleepingEnemy(player.hip);
            }
        }

        ingameUI.dropButton.SetActive(controlStickman.HasWeapon);

        if (!sleepingEnemy)
        {
            DefreezeAndPlay();
        }
    }

    /// <summary>
    /// Unfreezes every stickman and, two seconds later, calls HidePlayer on each non-bot by name.
    /// </summary>
    public void DefreezeAndPlay()
    {
        foreach (var stickman in players)
        {
            stickman.movement.DeFreeze();

            if (!stickman.isBot)
                stickman.Invoke("HidePlayer", 2f);
        }
    }

    bool CheckForHasObject(Vector3 position)
    {
        // Tests a 5-unit sphere around the position against the stickman layer only.
        return Physics.CheckSphere(position, 5f, stickmanLayer.value);
    }

    /// <summary>
    /// Spawns the bots for the current mode, then resets the enemy health total and the enemy bar.
    /// </summary>
    void SpawnBots()
    {
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            int tmpPlayingwave = mapController.playingwave;
            List<Transform> tmpSpawnPosition = mapController.usingPrefab.botSpawnPosition.ShadowCopy();
            foreach (var bot in mapController.data.bots)
            {
                // Spawning stops once every bot spawn point has been used, so bots listed beyond
                // the number of points are skipped.
                if (tmpSpawnPosition.Count == 0) break;

                // playingwave -1 spawns every listed bot; any other value spawns only bots whose
                // order matches it.
                if (tmpPlayingwave == -1 || (tmpPlayingwave != -1 && bot.order == tmpPlayingwave))
                {
                    Transform spawnTransform;
                    if (bot.position == -1 || tmpPlayingwave > 0)
                    {
                        // In wave 0 a random point is taken. In later waves GetSpawnPosition picks
                        // a point at least 8 units from every stickman, or any point when none
                        // qualifies.
                        spawnTransform = GetSpawnPosition(tmpSpawnPosition, tmpPlayingwave == 0);
                    }
                    else
                    {
                        spawnTransform = mapController.usingPrefab.botSpawnPosition[bot.position];
                    }

                    //force
                    if (bot.position != -1)
                    {
                        spawnTransform = mapController.usingPrefab.botSpawnPosition[bot.position];
                    }

                    tmpSpawnPosition.Remove(spawnTransform);
                    spawnStickman(spawnTransform.position, bot.color, true, bot.difficult, bot.costume, bot.moneykill, bot.status, bot.weapon, true, bot.health);
                }
            }
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            // Endless spawns botStage bots, each at a point at least 8 units from any stickman
            // when one exists.
            int botAmount = endlessModeData.botStage;

            List<Transform> tmpSpawnPosition = endlessModeData.usingPrefab.botSpawnPosition.ShadowCopy();

            for (int i = 0; i < botAmount; i++)
            {
                int rndWeapon = -1;
                // Example: with pickUpChance 30, Random.Range(0, 100) returns 0 to 99 and the
                // values 0 to 29 pass, which is a 30% chance of an armed bot.
                if (endlessModeData.weaponEquip && Random.Range(0, 100) < endlessModeData.pickUpChance)
                {
                    rndWeapon = Random.Range(0, endlessModeData.weaponPool);
                }

                Transform spawnTransform = GetSpawnPosition(tmpSpawnPosition, false);
                tmpSpawnPosition.Remove(spawnTransform);
                // Bot difficulty follows the map stage but is clamped to the range 1 to 3; every
                // endless bot has 50 health and pays 20.
                spawnStickman(spawnTransform.position, Color.black, true, Mathf.Clamp(endlessModeData.mapStage, 1, 3), -1, 20, true, rndWeapon, true, 50, -1, 1);
                endlessModeData.botCount++;
            }
        }
        else if(GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
        {
            int tmpPlayingwave = mapController.playingwave;
            List<Transform> tmpSpawnPosition = mapController.usingPrefab.botSpawnPosition.ShadowCopy();
            // Same as the adventure wave logic, but a bot's fixed position is used only in wave 0;
            // later waves always use GetSpawnPosition.
            foreach (var bot in mapController.data.bots)
            {
                if (tmpSpawnPosition.Count == 0) break;

                if (tmpPlayingwave == -1 || (tmpPlayingwave != -1 && bot.order == tmpPlayingwave))
                {
                    Transform spawnTransform;
                    if (bot.position == -1 || tmpPlayingwave > 0)
                    {
                        spawnTransform = GetSpawnPosition(tmpSpawnPosition, tmpPlayingwave == 0);
                    }
                    else
                    {
                        spawnTransform = mapController.usingPrefab.botSpawnPosition[bot.position];
                    }

                    tmpSpawnPosition.Remove(spawnTransform);
                    spawnStickman(spawnTransform.position, bot.color, true, bot.difficult, bot.costume, bot.moneykill, bot.status, bot.weapon, true, bot.health);
                }
            }
        }

        ReCalculateTotalHealth();
        ingameUI.ShowEnemyHealth(1);
    }

    /// <summary>
    /// Places the level's weapons and makes them kinematic, so they hang in place until
    /// StartAfterCount releases them.
    /// </summary>
    void SpawnWeapon()
    {
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            List<Transform> tmpSpawnPosition = mapController.usingPrefab.weaponsSpawnPosition.ShadowCopy();
            foreach (var weapon in mapController.data.weapons)
            {
                Transform spawnTransform;
                if (weapon.position == -1)
                {
                    spawnTransform = GetSpawnPosition(tmpSpawnPosition, true);
                }
                else
                {
                    spawnTransform = mapController.usingPrefab.weaponsSpawnPosition[weapon.position];
                }

                // Removing the used point keeps two weapons from being placed at the same spot in
                // this call.
                tmpSpawnPosition.Remove(spawnTransform);

                //force
                if (weapon.position != -1)
                {
                    spawnTransform = mapController.usingPrefab.weaponsSpawnPosition[weapon.position];
                }

                var w = SpawnSingleWeapon(weapon.weaponID, spawnTransform.position);

                if (w != null) w.rigidBody.isKinematic = true;
            }
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            // Endless places 1 to 3 random weapons, since Random.Range with ints excludes its
            // upper bound 4.
            if (endlessModeData.weaponDrop)
            {
                List<Transform> tmpSpawnPosition = endlessModeData.usingPrefab.weaponsSpawnPosition.ShadowCopy();
                int amount = Random.Range(1, 4);
                for (int i = 0; i < amount; i++)
                {
                    int rndWeapon = UnityEngine.Random.Range(0, endlessModeData.weaponPool);
                    if (rndWeapon > -1)
                    {
                        Transform spawnTransform = GetSpawnPosition(tmpSpawnPosition, true);
                        tmpSpawnPosition.Remove(spawnTransform);

                        Weapon spawned = SpawnSingleWeapon(rndWeapon, spawnTransform.position);
                        spawned.rigidBody.isKinematic = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used by the 15-second repeat in endless. The weapon is not made kinematic, so it falls at
    /// once. It picks from a fresh copy of all points, so it can land where an earlier weapon lies.
    /// </summary>
    void SpawnOneWeapon()
    {
        List<Transform> tmpSpawnPosition = endlessModeData.usingPrefab.weaponsSpawnPosition.ShadowCopy();
        int amount = Random.Range(1, 4);
        {
            int rndWeapon = UnityEngine.Random.Range(0, endlessModeData.weaponPool);
            if (rndWeapon > -1)
            {
                Transform spawnTransform = GetSpawnPosition(tmpSpawnPosition, true);
                tmpSpawnPosition.Remove(spawnTransform);

                SpawnSingleWeapon(rndWeapon, spawnTransform.position);
            }
        }
    }

    /// <summary>
    /// Shuffles the given list in place and, unless empty is true, returns the first point with no
    /// stickman torso within 8 units. The list must hold at least one point.
    /// </summary>
    Transform GetSpawnPosition(List<Transform> tList, bool empty)
    {
        Transform chosenTransform = null;
        if (!empty)
        {
            tList.Shuffle();
            foreach (var item in tList)
            {
                bool result = false;

                float safeDist = 8;
                foreach (var stickman in players)
                {
                    if (Vector3.Distance(stickman.torso.position, item.position) < safeDist)
                    {
                        result = true;
                    }
                }


                if (result == false)
                {
                    chosenTransform = item;
                    break;
                }
            }
        }

        // With empty set, or when every point lies within 8 units of a stickman, any point is taken,
        // whether or not it is occupied.
        if (chosenTransform == null)
            chosenTransform = tList[UnityEngine.Random.Range(0, tList.Count)];

        return chosenTransform;
    }

    /// <summary>
    /// Destroys the mode's current map prefab, then instantiates the first pool entry with a
    /// matching prefabID at the origin and updates the background. Only adventure records the
    /// prefab as unlocked. When no entry matches, the prefab reference stays null.
    /// </summary>
    void SpawnMap(int id)
    {
        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            if (mapController.usingPrefab != null)
                Destroy(mapController.usingPrefab.gameObject);

            mapController.usingPrefab = null;

            for (int i = 0; i < mapPoolPrefab.Length; i++)
            {
                if (mapPoolPrefab[i].prefabID == id)
                {
                    mapController.usingPrefab = Instantiate(mapPoolPrefab[i], Vector3.zero, Quaternion.identity);

                    ChangeBG();

                    GameData.instance.AddPrefabUnlock(id);

                    break;
                }
            }
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            if (endlessModeData.usingPrefab != null)
                Destroy(endlessModeData.usingPrefab.gameObject);

            endlessModeData.usingPrefab = null;

            for (int i = 0; i < mapPoolPrefab.Length; i++)
            {
                if (mapPoolPrefab[i].prefabID == id)
                {
                    endlessModeData.usingPrefab = Instantiate(mapPoolPrefab[i], Vector3.zero, Quaternion.identity);
                    ChangeBG();
                    break;
                }
            }
        }
        else if(GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
        {
            if (mapController.usingPrefab != null)
                Destroy(mapController.usingPrefab.gameObject);

            mapController.usingPrefab = null;

            for (int i = 0; i < mapPoolPrefab.Length; i++)
            {
                if (mapPoolPrefab[i].prefabID == id)
                {
                    mapController.usingPrefab = Instantiate(mapPoolPrefab[i], Vector3.zero, Quaternion.identity);

                    ChangeBG();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates one stickman and sets it up as a costumed fighter (skin -1) or as a hero (skin
    /// 0 and up). It then wires AI or player control, subscribes OnPlayerDie, optionally freezes it
    /// and adds it to players.
    /// </summary>
    protected Stickman spawnStickman(Vector3 position, Color color, bool AI, int difficulty, int costume, int money, bool isready, int weapon, bool freeze, int hp, int skin = -1, float scale = 1)
    {
        stickmanPrefab.transform.localScale = Vector3.one * scale;

        Stickman stickman = Instantiate(stickmanPrefab, position, Quaternion.identity);

        #region Movement Convert
        // Movement values grow with size. Example: scale 1.5 multiplies jumpForce by 1.35; at
        // scale 1 jumpForce is still multiplied by 0.9.
        stickman.movement.maintainHeight.desiredHeight *= scale;
        stickman.movement.jumpForce *= scale * 0.9f;
        stickman.movement.attackForce *= scale;
        #endregion        

        stickman.heroID = skin;
        // Heroes replace this hp with their own level-based health further down.
        stickman.maxHealth = hp;
        stickman.currentHealth = hp;

        if (skin == -1)
        {
            Color colorZone = Color.red;
            // The switch compares costume + 1 with the PLAYER_COSTUME values. Each case picks one
            // body colour for bots and another for the player and turns dai on or off. A costume
            // with no case keeps the colour passed in.
            switch (costume + 1)
            {
                case (int)PLAYER_COSTUME.Green:
                    if (AI)
                        color = Color.grey;
                    else
                        color = new Color32(150, 175, 150, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Brown:
                    if (AI)
                        color = new Color32(105, 28, 88, 255);
                    else
                        color = new Color32(166, 68, 53, 255);
                    stickman.dai.gameObject.SetActive(false);
                    stickman.hitColor = Color.gray;
                    break;
                case (int)PLAYER_COSTUME.BatMan:
                    if (AI)
                        color = new Color32(42, 42, 42, 255);
                    else
                        color = new Color32(0, 13, 29, 255);
                    stickman.dai.gameObject.SetActive(true);
                    stickman.dai.color = new Color32(223, 2, 2, 255);
                    break;
                case (int)PLAYER_COSTUME.Mentor:
                    if (AI)
                        color = new Color32(69, 69, 112, 255);
                    else
                        color = new Color32(149, 149, 222, 255);
                    stickman.dai.gameObject.SetActive(true);
                    stickman.dai.color = new Color32(32, 33, 43, 255);
                    break;
                case (int)PLAYER_COSTUME.Lux:
                    if (AI)
                        color = new Color32(76, 87, 74, 255);
                    else
                        color = new Color32(140, 153, 137, 255);
                    stickman.dai.gameObject.SetActive(true);
                    stickman.dai.color = new Color32(65, 65, 68, 255);
                    break;
                case (int)PLAYER_COSTUME.Naruto:
                    if (AI)
                        color = new Color32(132, 72, 35, 255);
                    else
                        color = new Color32(255, 106, 12, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Ultraman:
                    if (AI)
                        color = new Color32(23, 78, 132, 255);
                    else
                        color = new Color32(0, 130, 255, 255);
                    stickman.dai.gameObject.SetActive(true);
                    stickman.dai.color = new Color32(234, 4, 4, 255);
                    break;
                case (int)PLAYER_COSTUME.Tony:
                    if (AI)
                        color = new Color32(2, 90, 167, 255);
                    else
                        color = new Color32(3, 174, 128, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Hulk:
                    if (AI)
                        color = new Color32(24, 103, 19, 255);
                    else
                        color = new Color32(60, 222, 50, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Wolverine:
                    if (AI)
                        color = new Color32(128, 109, 53, 255);
                    else
                        color = new Color32(255, 225, 139, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Popeye:
                    if (AI)
                        color = new Color32(48, 57, 137, 255);
                    else
                        color = new Color32(99, 114, 255, 255);
                    stickman.dai.gameObject.SetActive(false);
                    break;
                case (int)PLAYER_COSTUME.Deadpool:
                    if (AI)
                    {
                        color = new Color32(114, 29, 29, 255);
                    }
                    else
                    {
                        color = new Color32(251, 53, 53, 255);
                    }
                    stickman.dai.gameObject.SetActive(true);
                    stickman.dai.color = new Color32(255, 255, 255, 255);
                    colorZone = Color.gray;
                    break;
                case (int)PLAYER_COSTUME.Hientuong:
                    if (AI)
                        color = new Color32(104, 107, 6, 255);
                    else
                        color = new Color32(250, 255, 0, 255);
                    stickman.dai.gameObject.SetActive(false);
                    // In this case the head's StickmanPart cannot be hit.
                    stickman.head.GetComponent<StickmanPart>().canGetHit = false;
                    break;
                default:
                    break;
            }
            stickman.SetColor(color, colorZone);

            #region set costume
            // Three costumes use a different costume index for bots than for the player: 11 stays
            // 11 for bots and becomes 12 for the player, 1 becomes 14 for bots, and 10 becomes 13
            // for bots.
            if (costume == 11)
            {
                if (AI)
                {
                    stickman.SetCostume(11);
                }
                else
                {
                    stickman.SetCostume(12);
                }
            }
            else if (costume == 1)
            {
                if (AI)
                {
                    stickman.SetCostume(14);
                }
                else
                    stickman.SetCostume(1);
            }
            else if (costume == 10)
            {
                if (AI)
                {
                    stickman.SetCostume(13);
                }
                else
                    stickman.SetCostume(10);
            }
            else
            {
                stickman.SetCostume(costume);
            }
            #endregion

            // The starting weapon is created at the origin and picked up right away.
            // SpawnSingleWeapon returns null when no prefab carries the id, and the stickman then
            // starts unarmed.
            Weapon w = SpawnSingleWeapon(weapon, Vector3.zero);
            if (w != null) stickman.Holder.PickUpWeapon(w, true);

            if (!AI)
            {
                if (ingameUI != null)
                    ingameUI.ShowSkillOrNot(false);
            }
        }
        else
        {
            // Each hero sets its own colours, weapon and skill button. Its health is the base plus
            // 10 per hero level; example: skin 2 at level 3 gives 120 + 30 = 150. Its unarmed
            // damage is the base plus the level.
            stickman.SetCostumeHero(skin);
            stickman.dai.gameObject.SetActive(false);
            Weapon heroWeapon = null;
            #region heroes stuff
            switch (skin)
            {
                case 0:
                    if (AI)
                    {
                        color = new Color32(105, 28, 88, 255);
                    }
                    else
                    {
                        color = new Color32(166, 68, 53, 255);
                    }

                    stickman.maxHealth = 60 + GameData.instance.GetHeroLevel(0, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    stickman.SetColor(color, Color.gray);

                    heroWeapon = Instantiate(tuiqua);
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 3 + GameData.instance.GetHeroLevel(0, true);
                    break;
                case 1:
                    stickman.maxHealth = 80 + GameData.instance.GetHeroLevel(1, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color spidermanPants = new Color32(214, 50, 9, 255);
                    Color spidermanTorso = new Color32(214, 50, 9, 255);
                    Color spidermanHead = new Color32(214, 50, 9, 255);
                    Color spidermanMask = new Color32(15, 41, 74, 255);
                    Color spidermanZone = new Color32(214, 50, 9, 255);
                    Color spidermanArmPart = new Color32(214, 50, 9, 255);
                    stickman.SetColorSpecial(spidermanPants, spidermanTorso, spidermanHead, spidermanMask, spidermanZone, spidermanArmPart, Color.white);

                    // Skins 1 and 3 get a special attack with this delay and the skill button
                    // shown; the others hide the button.
                    stickman.specialAttackTime = 3f;
                    stickman.DelayShoot = stickman.specialAttackTime;
                    ingameUI.ShowSkillOrNot(true);

                    stickman.unarmedAttackDamage = 4 + GameData.instance.GetHeroLevel(1, true);
                    break;
                case 2:
                    stickman.maxHealth = 120 + GameData.instance.GetHeroLevel(2, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color hulkPants = new Color32(119, 203, 29, 255);
                    Color hulkTorso = new Color32(119, 203, 29, 255);
                    Color hulkHead = new Color32(119, 203, 29, 255);
                    Color hulkMask = new Color32(119, 203, 29, 255);
                    Color hulkZone = new Color32(119, 203, 29, 255);
                    Color hulkArmPart = new Color32(119, 203, 29, 255);
                    stickman.SetColorSpecial(hulkPants, hulkTorso, hulkHead, hulkMask, hulkZone, hulkArmPart, Color.red);
                    heroWeapon = Instantiate(cotdien);
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 8 + GameData.instance.GetHeroLevel(2, true);
                    break;
                case 3:
                    stickman.maxHealth = 110 + GameData.instance.GetHeroLevel(3, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color ironmanPants = new Color32(165, 36, 36, 255);
                    Color ironmanTorso = new Color32(230, 182, 15, 255);
                    Color ironmanHead = new Color32(230, 182, 15, 255);
                    Color ironmanMask = new Color32(230, 182, 15, 255);
                    Color ironmanZone = new Color32(230, 182, 15, 255);
                    Color ironmanArmPart = new Color32(165, 36, 36, 255);
                    stickman.SetColorSpecial(ironmanPants, ironmanTorso, ironmanHead, ironmanMask, ironmanZone, ironmanArmPart, Color.red);

                    stickman.specialAttackTime = 2f;
                    stickman.DelayShoot = stickman.specialAttackTime;
                    ingameUI.ShowSkillOrNot(true);

                    stickman.unarmedAttackDamage = 6 + GameData.instance.GetHeroLevel(3, true);
                    break;
                case 4:
                    stickman.maxHealth = 100 + GameData.instance.GetHeroLevel(4, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color zombiePants = new Color32(12, 113, 89, 255);
                    Color zombieTorso = new Color32(12, 113, 89, 255);
                    Color zombieHead = new Color32(2, 142, 109, 255);
                    Color zombieMask = new Color32(12, 113, 89, 255);
                    Color zombieZone = new Color32(2, 142, 109, 255);
                    Color zombieArmPart = new Color32(2, 142, 109, 255);
                    stickman.SetColorSpecial(zombiePants, zombieTorso, zombieHead, zombieMask, zombieZone, zombieArmPart, Color.red);

                    heroWeapon = Instantiate(thanhgo);
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 5 + GameData.instance.GetHeroLevel(4, true);
                    stickman.movement.jumpForce *= 1.05f;
                    break;
                case 5:
                    stickman.maxHealth = 70 + GameData.instance.GetHeroLevel(5, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color captainAmericaPants = new Color32(19, 103, 157, 255);
                    Color captainAmericaTorso = new Color32(111, 163, 155, 255);
                    Color captainAmericaHead = new Color32(19, 103, 157, 255);
                    Color captainAmericaMask = new Color32(111, 163, 155, 255);
                    Color captainAmericaZone = new Color32(19, 103, 157, 255);
                    Color captainAmericaArmPart = new Color32(111, 163, 155, 255);
                    stickman.SetColorSpecial(captainAmericaPants, captainAmericaTorso, captainAmericaHead, captainAmericaMask, captainAmericaZone, captainAmericaArmPart, Color.red);

                    heroWeapon = Instantiate(khien);
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 4 + GameData.instance.GetHeroLevel(5, true);
                    break;
                case 6:
                    stickman.maxHealth = 80 + GameData.instance.GetHeroLevel(6, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color wolverinePants = new Color32(79, 7, 86, 255);
                    Color wolverineTorso = new Color32(150, 70, 147, 255);
                    Color wolverineHead = new Color32(150, 70, 147, 255);
                    Color wolverineMask = new Color32(32, 0, 37, 255);
                    Color wolverineZone = new Color32(32, 0, 37, 255);
                    Color wolverineArmPart = new Color32(150, 70, 147, 255);
                    stickman.SetColorSpecial(wolverinePants, wolverineTorso, wolverineHead, wolverineMask, wolverineZone, wolverineArmPart, Color.red);
                    // This hero's head cannot be hit.
                    stickman.head.GetComponent<StickmanPart>().canGetHit = false;

                    // Both claws are shown and the attack force is raised by 25%.
                    stickman.claw1.SetActive(true);
                    stickman.claw2.SetActive(true);
                    stickman.unarmedAttackDamage = 15;
                    stickman.movement.attackForce *= 1.25f;
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 10 + GameData.instance.GetHeroLevel(6, true);
                    break;
                case 7:
                    stickman.maxHealth = 80 + GameData.instance.GetHeroLevel(7, true) * 10;
                    stickman.currentHealth = stickman.maxHealth;

                    Color hawkeyePants = new Color32(79, 7, 86, 255);
                    Color hawkeyeTorso = new Color32(150, 70, 147, 255);
                    Color hawkeyeHead = new Color32(150, 70, 147, 255);
                    Color hawkeyeMask = new Color32(32, 0, 37, 255);
                    Color hawkeyeZone = new Color32(32, 0, 37, 255);
                    Color hawkeyeArmPart = new Color32(150, 70, 147, 255);
                    stickman.SetColorSpecial(hawkeyePants, hawkeyeTorso, hawkeyeHead, hawkeyeMask, hawkeyeZone, hawkeyeArmPart, Color.red);

                    heroWeapon = Instantiate(cung);
                    ingameUI.ShowSkillOrNot(false);

                    stickman.unarmedAttackDamage = 2 + GameData.instance.GetHeroLevel(7, true);
                    break;

                default:
                    break;
            }

            #endregion

            // Hero weapons are added to weapons directly, not through SpawnSingleWeapon, so
            // clearOlds still destroys them.
            if (heroWeapon != null)
            {
                weapons.Add(heroWeapon);
                stickman.Holder.PickUpWeapon(heroWeapon, true);
            }
        }

        stickman.isBot = AI;
        // Every stickman reports its own death to OnPlayerDie, which drives kills, coins, waves
        // and the end of the round.
        stickman.OnStickmanDie += OnPlayerDie;

        if (!AI)
        {
            stickman.name = "Player";
            stickman.allyFlag = playerFlag;
            // The player's movement is handed to the controller, and it becomes controlStickman
            // for the bots spawned after it.
            c.currentStickmanMovement = stickman.movement;
            controlStickman = stickman;
            stickman.ShowPlayer();
        }
        else
        {
            stickman.name = "Bot";
            stickman.allyFlag = aiFlag;
            // The AI component is added at runtime and targets controlStickman as it is at this
            // moment. readyAttack comes from isready; adventure bots pass their status, and those
            // with false stay asleep.
            StickmanAI sAI = stickman.gameObject.AddComponent<StickmanAI>();
            stickman.sAI = sAI;
            sAI.head = stickman.head;
            sAI.TargetStickman = controlStickman;
            sAI.listTarget = new List<Stickman>();
            sAI.listTarget.Add(controlStickman);
            sAI.moneyKill = money;
            sAI.diffculty = difficulty;
            sAI.readyAttack = isready;
            sAI.SetDifficulty(difficulty);
            sAI.enabled = enableAI;
        }

        if (freeze)
        {
            stickman.movement.Freeze();
        }

        players.Add(stickman);

        return stickman;
    }

    /// <summary>
    /// Linear search by Weapon.id; the first match is instantiated, tracked in weapons and
    /// returned. With no match it returns null.
    /// </summary>
    Weapon SpawnSingleWeapon(int id, Vector3 pos)
    {
        for (int i = 0; i < weaponPoolPrefab.Length; i++)
        {
            if (id == weaponPoolPrefab[i].id)
            {
                Weapon weapon = Instantiate(weaponPoolPrefab[i], pos, Quaternion.identity);
                weapons.Add(weapon);
                return weapon;
            }
        }
        return null;
    }

    /// <summary>
    /// Handles any stickman's death. The body is destroyed after one second but leaves players at
    /// once, so the counts below no longer include it.
    /// </summary>
    void OnPlayerDie(Stickman s, Stickman attacker)
    {
        Destroy(s.gameObject, 1f);
        players.Remove(s);

        // While the tutorial value is 0 or more, the tutorial checkpoints are reported, and a new
        // bot with 50 health and a random costume from -1 to 9 is spawned at the tutorial map's
        // first bot point after every death.
        if (GameData.instance.Tutorial >= 0)
        {
            if (s.isBot && GameData.instance.Tutorial == 1)
            {
                TutorialThongMinhVaiLoz.TutorialController tuto = this.gameObject.GetComponent<TutorialThongMinhVaiLoz.TutorialController>();
                if (tuto != null)
                    tuto.CompleteCheckPoint(1, 1);
            }
            else if (GameData.instance.Tutorial == (int)TUTORIAL_STEP.Endlessmode)
            {
                TutorialThongMinhVaiLoz.TutorialController tuto = this.gameObject.GetComponent<TutorialThongMinhVaiLoz.TutorialController>();
                if (tuto != null)
                    tuto.CompleteCheckPoint((int)TUTORIAL_STEP.Endlessmode, 4);
            }

            if (GameData.instance.Tutorial >= 0)
            {
                TutorialThongMinhVaiLoz.TutorialController tuto = this.gameObject.GetComponent<TutorialThongMinhVaiLoz.TutorialController>();
                if (tuto != null)
                {
                    spawnStickman(tuto.MapTutorial.botSpawnPosition[0].position, Color.black, true, 0, Random.Range(-1, 10), 10, true, -1, false, 50);
                }
            }
        }

        // Once the round is not PLAYING, deaths bring no kills, coins or results.
        if (instance.State != GAMEPLAY_STATE.PLAYING) return;

        // In try-free any death ends the round: a dead bot is a win, a dead player a loss.
        if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
        {
            PostGame(s.isBot);
            return;
        }

        if (s.isBot)
        {
            controlStickman.killCount++;
            lbGameKill.text = controlStickman.killCount + string.Empty;
            if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
            {
                GameData.instance.AddDailyMission(DAILY_MISSION.KILL_CAMPAIGN_MODE, 1);

                // The coins paid come from the amount set on the dead bot's StickmanAI at spawn.
                int money = s.GetComponent<StickmanAI>().moneyKill;

                int timerLevel = mapController.timerLevel;

                ingameUI.ShowFlyingText(s.torso, money);

                GameData.instance.Coin += money;

                // With the dead bot removed, a count of 1 means the wave is cleared.
                if (players.Count == 1)
                {
                    int remainEnemies = mapController.fightUntilGetEnough;

                    // && binds tighter than ||, so play goes on when the kill target is not yet
                    // met, when a timed level has not reached its time, or when waves remain.
                    // Example: target 10 with 4 kills continues; timer 60 at second 45 continues;
                    // wave 2 with maxOrder 3 continues.
                    if ((remainEnemies > 0 && controlStickman.killCount < remainEnemies)
                        || (timerLevel > 0 && gameTimeRun < timerLevel || mapController.playingwave < mapController.data.maxOrder))
                    {
                        if (cTweenMap != null)
                            StopCoroutine(cTweenMap);

                        cTweenMap = StartCoroutine(CoroTweenMap(0.75f));
                    }
                    else
                    {
                        PostGame(true);
                    }
                }
                else
                {
                    // allReady stays true only when no remaining bot has readyAttack set; in that
                    // case every bot is woken.
                    bool allReady = true;
                    foreach (var player in players)
                    {
                        if (player.sAI != null && player.sAI.readyAttack == true)
                        {
                            allReady = false;
                            break;
                        }
                    }

                    if (allReady)
                    {
                        foreach (var player in players)
                        {
                            if (player.sAI != null)
                                player.sAI.readyAttack = true;
                        }
                    }
                }
            }
            else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
            {
                // Endless pays 5 coins per stage. Example: mapStage 2 gives (2 + 1) × 5 = 15
                // coins.
                int money = (endlessModeData.mapStage + 1) * 5;

                ingameUI.ShowFlyingText(s.torso, money);

                GameData.instance.Coin += money;

                if (players.Count == 1)
                {
                    if (cTweenMap != null)
                        StopCoroutine(cTweenMap);

                    cTweenMap = StartCoroutine(CoroTweenMap(0.75f));
                }
            }
        }
        else
        {
            if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
            {
                // When the player dies in adventure, the result is whatever mission 0 reports at
                // that moment.
                bool win = mapController.data.missions[0].CheckAchie(controlStickman, gameTimeRun, mapController.allEnemiesCount);

                PostGame(win);
            }
            else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
            {
                PostGame(false);
            }
        }
    }

    /// <summary>
    /// Moves to the next wave. It stops the clock, shows a random one of six call texts and freezes
    /// the player. When the level has several map prefabs, it brings in the next one and tweens the
    /// player there; otherwise it waits and calls OnDoneTweenMap itself.
    /// </summary>
    IEnumerator CoroTweenMap(float delay)
    {
        CancelInvoke("CountGameTime");

        SimpleJSON.JSONNode lang = GameData.instance.usingLanguage;
        string[] tweenCaller = new string[]
        {
            lang["call1"].Value,
            lang["call2"].Value,
            lang["call3"].Value,
            lang["call4"].Value,
            lang["call5"].Value,
            lang["call6"].Value,
        };
        lbWinOrLoose.text = tweenCaller[Random.Range(0, tweenCaller.Length)];

        controlStickman.movement.Freeze();

        if (GameConfig.instance.SelectingMode == GAME_MODE.ADVENTURE)
        {
            // NextWave runs before usingprefabindex is read below, so the prefab chosen is the one
            // for the new wave.
            mapController.NextWave();

            if (mapController.data.prefabs.Count > 1)
            {
                MapPrefab oldPrefab = mapController.usingPrefab;

                MapPrefab newPrefab = null;
                for (int i = 0; i < mapPoolPrefab.Length; i++)
                {
                    if (mapPoolPrefab[i].prefabID == mapController.data.prefabs[mapController.usingprefabindex])
                    {
                        newPrefab = Instantiate(mapPoolPrefab[i], Vector3.zero, Quaternion.identity);
                        GameData.instance.AddPrefabUnlock(mapPoolPrefab[i].prefabID);
                        break;
                    }
                }

                newPrefab.tweenerP.ResetToBeginning();

                // With delay 0.75 each wait is 0.65 s, so the player tween starts 1.3 s after the
                // call. In this branch the next wave's spawning is left to a later OnDoneTweenMap
                // call.
                yield return new WaitForSeconds(delay - 0.1f);

                mapController.usingPrefab = newPrefab;

                int rnd = Random.Range(0, mapController.usingPrefab.playerSpawnPosition.Count);

                // Both tweens start from where the player is now; the root moves to a random spawn
                // point of the new prefab and the spine to a fixed height.
                controlStickman.rootTween.SetStartToCurrentValue();
                controlStickman.rootTween.to = mapController.usingPrefab.playerSpawnPosition[rnd].position;
                controlStickman.spineTween.SetStartToCurrentValue();
                controlStickman.spineTween.to = new Vector3(0, 4.25f, 0);

                yield return new WaitForSeconds(delay - 0.1f);

                controlStickman.rootTween.ResetToBeginning();
                controlStickman.rootTween.PlayForward();
                controlStickman.spineTween.ResetToBeginning();
                controlStickman.spineTween.PlayForward();

                lbWinOrLoose.text = string.Empty;

                oldPrefab.TweenHide();
                newPrefab.TweenShow();
            }
            else
            {
                yield return new WaitForSeconds(delay);

                lbWinOrLoose.text = string.Empty;
                OnDoneTweenMap();
            }
        }
        else if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            endlessModeData.NextEndless();

            if (endlessModeData.PrefabsIDs.Count > 1)
            {
                MapPrefab oldPrefab = endlessModeData.usingPrefab;

                MapPrefab newPrefab = null;
                for (int i = 0; i < mapPoolPrefab.Length; i++)
                {
                    if (mapPoolPrefab[i].prefabID == endlessModeData.PrefabsIDs[endlessModeData.currentID])
                    {
                        newPrefab = Instantiate(mapPoolPrefab[i], Vector3.zero, Quaternion.identity);
                        break;
                    }
                }

                newPrefab.tweenerP.ResetToBeginning();

                yield return new WaitForSeconds(delay - 0.1f);

                endlessModeData.usingPrefab = newPrefab;

                int rnd = Random.Range(0, endlessModeData.usingPrefab.playerSpawnPosition.Count);

                controlStickman.rootTween.SetStartToCurrentValue();
                controlStickman.rootTween.to = endlessModeData.usingPrefab.playerSpawnPosition[rnd].position;
                controlStickman.spineTween.SetStartToCurrentValue();
                controlStickman.spineTween.to = new Vector3(0, 4.25f, 0);

                yield return new WaitForSeconds(delay - 0.1f);

                controlStickman.rootTween.ResetToBeginning();
                controlStickman.rootTween.PlayForward();
                controlStickman.spineTween.ResetToBeginning();
                controlStickman.spineTween.PlayForward();

                lbWinOrLoose.text = string.Empty;

                oldPrefab.TweenHide();
                newPrefab.TweenShow();
            }
            else
            {
                yield return new WaitForSeconds(delay);

                lbWinOrLoose.text = string.Empty;
                OnDoneTweenMap();
            }
        }
    }

    /// <summary>
    /// Finishes a wave change: it sets the background for the new prefab, spawns that wave's bots
    /// and weapons and runs the countdown again. gameTimeRun is no longer 0, so StartAfterCount
    /// does not spawn wave 1 again. Endless also heals the player.
    /// </summary>
    public void OnDoneTweenMap()
    {
        ChangeBG();
        SpawnBots();
        SpawnWeapon();

        StartCount();

        if (GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS)
        {
            controlStickman.Heal();
        }
    }

    /// <summary>
    /// Only the first stickman in list order with a different allyFlag takes the special kill
    /// damage.
    /// </summary>
    public void KillOneEnemy(Stickman caller)
    {
        foreach (var player in players)
        {
            if (player.allyFlag != caller.allyFlag)
            {
                player.TakeDamage(caller, (int)AttackType.SpecialKill, null);
                break;
            }
        }
    }

    /// <summary>
    /// A random number from 0 to weaponPoolPrefab.Length − 1 is used as the weapon id, and the
    /// weapon is created at the origin and handed to the caller.
    /// </summary>
    public void CreateRandomWeapon(Stickman caller)
    {
        var selectedIndex = Random.Range(0, weaponPoolPrefab.Length);
        Weapon spawned = SpawnSingleWeapon(selectedIndex, Vector3.zero);
        caller.Holder.PickUpWeapon(spawned, true);
    }

    /// <summary>
    /// Shows an ad, sets timeScale back to 1 so the menu does not stay paused, and fades to the
    /// menu scene with fromGameplay set.
    /// </summary>
    public void ToMenu()
    {
        ShowAdmob.Instance.ShowInterstitial();

        Time.timeScale = 1;
        GameConfig.instance.fromGameplay = true;
        AutoFade.LoadLevel("menu", 0.5f, 0.5f, Color.clear);
    }

    /// <summary>
    /// Same as ToMenu but with no ad and with fromGameplay cleared.
    /// </summary>
    public void ToDirectMenu()
    {
        Time.timeScale = 1;
        GameConfig.instance.fromGameplay = false;
        AutoFade.LoadLevel("menu", 0.5f, 0.5f, Color.clear);
    }

    /// <summary>
    /// Opens the booster shop, stops the game clock and freezes every stickman. State is left
    /// unchanged, and the clock runs again only after StartGameTime or a new countdown.
    /// </summary>
    public void OpenFreeBoosterPanel()
    {
        ShopAllUI.instance.ShowShopAll();
        ShopAllUI.instance.ShowBoosterShop();
        CancelInvoke("CountGameTime");

        foreach (var stickman in players)
        {
            stickman.movement.Freeze();
        }
    }

    public LayerMask supplyBoxMask;

    /// <summary>
    /// Casts a ray from the main camera through the last UI touch point, at most 100 units and
    /// against the supply box layer only, and gives the hit box's reward to the player.
    /// </summary>
    public void OnClickPad()
    {
        Ray ray = Camera.main.ScreenPointToRay(UICamera.lastEventPosition);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, 100, supplyBoxMask.value))
        {
            if (hit.collider.gameObject.GetComponent<SupplyBox>() != null)
            {
                hit.collider.gameObject.GetComponent<SupplyBox>().Reward(controlStickman);
            }
        }
    }
}
