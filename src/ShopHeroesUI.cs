/*
 * Shows one hero at a time: its localized name, coin price, videos still to watch and an owned
 * mark. A free trial stores the hero in GameConfig and loads gameplay in TRYFREE mode, through
 * MenuUI.LoadGame when a menu is in the scene. Each finished video adds one watch and unlocks the
 * hero once watches reach the video price.
 */
using UnityEngine;

/// <summary>
/// Hero page of the shop: shows one hero with its prices and offers a free trial or a buy with videos.
/// </summary>
public class ShopHeroesUI : MonoBehaviour
{
    public UILabel lbName;
    public UILabel lbCoin;
    public UILabel lbVideo;
    public GameObject ownedMark;
    public int showingID = 0;

    static readonly string[] nameKeys = { "defaultchar", "santa", "spiderman", "hulk", "ironman", "zombie", "captainamerica", "wolverine", "hawkeye" };

    void Start()
    {
        ShowHero(showingID);
    }

    public void ShowHero(int id)
    {
        showingID = id;
        HeroData hero = GameData.instance.GetHeroData(id);
        // Name keys are offset by one, so id -1 maps to the first key and ids 0 to 7 to the rest.
        // Any other id keeps the previous name.
        if (id + 1 >= 0 && id + 1 < nameKeys.Length)
        {
            lbName.text = GameData.instance.usingLanguage[nameKeys[id + 1]].Value;
        }
        lbCoin.text = hero.coinPrice + string.Empty;
        // The count is clamped to the range 0 to the price, so a price of 5 with 7 watched shows
        // 0.
        lbVideo.text = Mathf.Clamp(hero.videoPrice - hero.videoWatched, 0, hero.videoPrice) + string.Empty;
        ownedMark.SetActive(GameData.instance.HasHero(id));
    }

    public void callsucesstryfree()
    {
        GameConfig.instance.TryFreeHero = showingID;
        GameConfig.instance.TryFreeMap = -1;
        MenuUI menu = FindObjectOfType<MenuUI>();
        if (menu != null)
        {
            menu.LoadGame(GAME_MODE.TRYFREE, 0, 0);
        }
        else
        {
            GameConfig.instance.SelectingMode = GAME_MODE.TRYFREE;
            GameConfig.instance.SelectingWorld = 0;
            GameConfig.instance.SelectingLevel = 0;
            AutoFade.LoadLevel("gameplay", 0.5f, 0.5f, Color.clear);
        }
    }

    public void callsucessbuywithvideo()
    {
        HeroData hero = GameData.instance.GetHeroData(showingID);
        hero.videoWatched++;
        if (hero.videoWatched >= hero.videoPrice)
        {
            GameData.instance.UnlockHero(showingID);
        }
        ShowHero(showingID);
    }
}
