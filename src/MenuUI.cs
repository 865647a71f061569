/*
 * Builds the world carousel at start, one WorldItem per world, showing the stars earned over its
 * levels out of three per level. It centres the carousel on the first world and, on return from
 * gameplay, reopens the level list of GameConfig.SelectingWorld. ShowLevels fills the fixed label
 * and lock arrays for one world. LoadGame writes the chosen mode, world and level to GameConfig
 * before fading to the gameplay scene. The daily bonus panel and its double payout are each
 * limited to once per calendar day by their own date string in PlayerPrefs.
 */
using System;
using UnityEngine;

/// <summary>
/// Menu screen: the world carousel, the level list of a world, the daily bonus and starting a game.
/// </summary>
public class MenuUI : MonoBehaviour
{
    public UICenterOnChild centerer;
    public GameObject dailyBonusPanel;
    public UILabel lbDailyBonus;
    public int MenuLevel;

    public WorldItem worldItemPrefab;
    public UIGrid worldGrid;

    public GameObject levelPanel;
    public UILabel[] lbLevels;
    public GameObject[] levelLocks;

    /// <summary>
    /// The local date as Day:Month:Year without padding; it is only compared for equality, so any
    /// change of day gives a different string.
    /// </summary>
    static string Today
    {
        get { return DateTime.Now.Day + ":" + DateTime.Now.Month + ":" + DateTime.Now.Year; }
    }

    void Start()
    {
        WorldItem first = null;
        for (int w = 0; w < GameData.instance.GetWorldCount(); w++)
        {
            WorldItem item = Instantiate(worldItemPrefab, worldGrid.transform);
            item.name = "World" + (w + 1);
            item.gameObject.SetActive(true);
            int levels = GameData.instance.GetLevelCount(w);
            int stars = 0;
            for (int l = 0; l < levels; l++)
            {
                stars += GameData.instance.GetStar(w, l);
            }
            // The maximum is three stars per level, so a world of 10 levels gives 30.
            item.SetItem(w, stars, 3 * levels, GameData.instance.worldShopData[w]["price"].AsInt, this);
            // Only the first world created is kept, as the centring target.
            if (first == null)
            {
                first = item;
            }
        }
        worldGrid.Reposition();
        if (first != null)
        {
            centerer.CenterOn(first.transform);
        }

        if (GameConfig.instance.fromGameplay)
        {
            ShowLevels(GameConfig.instance.SelectingWorld);
        }

        // The day is stored as soon as the panel shows, so the bonus appears once per day even if
        // it is never collected.
        bool showBonus = PlayerPrefs.GetString("DailyBonusShownDay", string.Empty) != Today;
        dailyBonusPanel.SetActive(showBonus);
        if (showBonus)
        {
            PlayerPrefs.SetString("DailyBonusShownDay", Today);
            PlayerPrefs.Save();
            lbDailyBonus.text = "[b]" + GameData.instance.DailyBonus;
        }
    }

    /// <summary>
    /// The first level is open when the world is owned; any other level is open when the level
    /// before it reports its next level as unlocked.
    /// </summary>
    bool IsLevelOpen(int world, int level)
    {
        if (level == 0)
        {
            return GameData.instance.CheckHasWorld(world);
        }
        return GameData.instance.CheckNextLevelUnlocked(world, level - 1);
    }

    public void ShowLevels(int world)
    {
        GameConfig.instance.SelectingWorld = world;
        levelPanel.SetActive(true);
        int count = GameData.instance.GetLevelCount(world);
        // Labels past the world's level count are hidden, so 12 labels and 10 levels hide the last
        // two. levelLocks may be shorter than lbLevels, so it is bounds-checked.
        for (int i = 0; i < lbLevels.Length; i++)
        {
            bool used = i < count;
            lbLevels[i].gameObject.SetActive(used);
            if (used)
            {
                lbLevels[i].text = "[b]" + (i + 1) + "  " + GameData.instance.GetStar(world, i) + "/3";
            }
            if (i < levelLocks.Length)
            {
                levelLocks[i].SetActive(used && !IsLevelOpen(world, i));
            }
        }
    }

    public void UnlockLevel(int world, int price, WorldItem item)
    {
        // The coin check goes through the shop's coin display; with too few coins nothing changes.
        if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price))
        {
            GameData.instance.Coin -= price;
            GameData.instance.SaveNewWorldUnlock(world, 0);
            item.UnlockThis();
        }
    }

    public void LoadGame(GAME_MODE mode, int world, int level)
    {
        GameConfig.instance.SelectingMode = mode;
        GameConfig.instance.SelectingWorld = world;
        GameConfig.instance.SelectingLevel = level;
        AutoFade.LoadLevel("gameplay", 0.5f, 0.5f, Color.clear);
    }

    public void CollectPrizeX2()
    {
        // A separate key lets twice the bonus be paid at most once per day, whatever the shown-day
        // key says. The panel closes in either case.
        if (PlayerPrefs.GetString("DailyBonusPaidDay", string.Empty) != Today)
        {
            PlayerPrefs.SetString("DailyBonusPaidDay", Today);
            GameData.instance.Coin += 2 * GameData.instance.DailyBonus;
        }
        dailyBonusPanel.SetActive(false);
    }
}
