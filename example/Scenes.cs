/*
 * Builds the splash, menu and gameplay scenes in code and registers each builder with EngineLoop
 * under its scene name. Make, Add, Label and Part create named objects under a parent and attach
 * components. Fill uses reflection to give a component's serialized fields new child objects, and
 * SetPrivate writes one private field. Common adds the camera and service objects, and UIRoot adds
 * a scaled UI root with its camera. Shop and GroundBox assemble the larger pieces from these
 * helpers.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes Unity would load from asset files, built in code from the game's classes with the values
/// the Inspector would hold: splash, menu and gameplay, and the persistent objects they share.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Layer indices given to GameObjects; GroundBox puts every ground piece on layer 10.
    /// </summary>
    public const int StickmanLayer = 8, SupplyBoxLayer = 9, GroundLayer = 10;

    /// <summary>NGUI's UIRoot scale for a 720-pixel-high screen: UI pixels to world units.</summary>
    const float UIScale = 2f / 720f;

    /// <summary>
    /// Maps each scene name to the builder that creates that scene's objects when it loads.
    /// </summary>
    public static void Register()
    {
        EngineLoop.RegisterScene("splash", BuildSplash);
        EngineLoop.RegisterScene("menu", BuildMenu);
        EngineLoop.RegisterScene("gameplay", BuildGameplay);
    }

    // ---- builder helpers ----

    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local transform, so x and y are measured in the parent's space;
        // a child of ShopAll at 500 lands about 500 × 2/720 ≈ 1.39 world units from its centre.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Deactivated only after positioning, so an inactive object still sits at its given place.
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(Make(name, parent));
        label.text = text;
        return label;
    }

    public static T Part<T>(string name, Transform parent, float x = 0, float y = 0, bool active = true) where T : Component
    {
        return Add<T>(Make(name, parent, x, y, active));
    }

    /// <summary>
    /// Fills the still-empty serialized fields of <paramref name="c"/> named in <paramref name="fields"/>
    /// (space-separated; all of them when null) with new children of <paramref name="parent"/> named after
    /// the field: widgets, plain objects, transforms, tweens (disabled) and sliders; sprites and clips get
    /// named placeholders.
    /// </summary>
    public static void Fill(Component c, Transform parent, string fields = null)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Extra spaces are dropped; a null list leaves names null, which means every serialized
        // field.
        string[] names = fields?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every requested name is checked before any field is written, so a misspelt name throws
        // instead of leaving a field empty.
        foreach (string n in names ?? Array.Empty<string>())
            if (c.GetType().GetField(n, flags) == null) throw new ArgumentException(c.GetType().Name + " has no field " + n);
        foreach (FieldInfo f in c.GetType().GetFields(flags))
        {
            // Only public or [SerializeField] fields, the ones the Inspector would fill.
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
            if (names != null && Array.IndexOf(names, f.Name) < 0) continue;
            // Unity's bool conversion treats destroyed objects as empty, and already-filled fields
            // are skipped. This lets Fill run again on one component, as Shop does for SaleOffUI.
            if (f.GetValue(c) is UnityEngine.Object o && o) continue;
            Type t = f.FieldType;
            object value = null;
            // Sprites and clips are bare named placeholders with no object in the scene.
            if (t == typeof(Sprite)) value = new Sprite(f.Name);
            else if (t == typeof(AudioClip)) value = new AudioClip(f.Name);
            else if (t == typeof(GameObject)) value = Make(f.Name, parent);
            else if (t == typeof(Transform)) value = Make(f.Name, parent).transform;
            else if (t == typeof(UILabel) || t == typeof(UISprite) || t == typeof(UI2DSprite) || t == typeof(UIGrid)
                || t == typeof(UISlider) || t == typeof(TweenPosition) || t == typeof(BoxCollider))
            {
                Component added = Make(f.Name, parent).AddComponent(t);
                // Only UITweener components start disabled, so a TweenPosition does not play until
                // something enables it.
                if (added is Behaviour b && added is UITweener) b.enabled = false;
                value = added;
            }
            // Fields of any other type keep their current value.
            if (value != null) f.SetValue(c, value);
        }
    }

    /// <summary>Sets a private [SerializeField] field, as the Inspector does.</summary>
    public static void SetPrivate(object target, string field, object value)
    {
        // A name the type lacks makes GetField return null, so the SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static GameObject[] Objects(Transform parent, string prefix, int count, bool active)
    {
        GameObject[] list = new GameObject[count];
        // Names run prefix0, prefix1 and so on, all at the parent's origin.
        for (int i = 0; i < count; i++) list[i] = Make(prefix + i, parent, 0, 0, active);
        return list;
    }

    // ---- what every scene holds ----

    static GameObject Common()
    {
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        // At z = −10 the camera sits in front of the z = 0 plane where Make places objects.
        cam.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(cam);
        Add<SDKManager>(Make("SDKManager")).m_SDKType = SDKType.NONE;
        Add<ServiceControl>(Make("ServiceControl"));
        return cam;
    }

    static GameObject UIRoot()
    {
        GameObject root = Make("UI Root");
        // One UI pixel becomes 2/720 world units, so a 720-pixel-high layout spans two units.
        root.transform.localScale = Vector3.one * UIScale;
        Add<UICamera>(Make("UI Camera", root.transform));
        return root;
    }

    static void BuildSplash()
    {
        Common();
        LoadScence load = Add<LoadScence>(Make("LoadScence"));
        // LoadScence's fields are private, so they are set by reflection: a one-second wait, then
        // the menu.
        SetPrivate(load, "WaitTime", 1f);
        SetPrivate(load, "ScenceName", "menu");
        Label("lbLoading", UIRoot().transform, "Loading...");
    }

    static void MusicPlayer()
    {
        GameObject go = Make("GameMusicPlayer");
        GameMusicPlayer player = Add<GameMusicPlayer>(go);
        // The music and the effects get separate AudioSources on the same object.
        player.music = Add<AudioSource>(go);
        player.sfx = Add<AudioSource>(go);
        player.clips = new[] { new AudioClip("music1"), new AudioClip("music2") };
        player.dragClip = new AudioClip("drag");
        player.spinRewardClip = new AudioClip("spinReward");
    }

    /// <summary>The persistent shop: ShopAllUI with its three pages inside PanelAll, the sale pop-up, the coin display.</summary>
    static ShopAllUI Shop()
    {
        GameObject root = Make("ShopAll");
        // Same scale as UIRoot, so shop positions are in UI pixels.
        root.transform.localScale = Vector3.one * UIScale;
        ShopAllUI shop = Add<ShopAllUI>(root);
        ButtonCallBack callBack = Add<ButtonCallBack>(root);

        CoinShow coinShow = Add<CoinShow>(Make("CoinShow", root.transform, 500, 320));
        coinShow.lbCoin = Label("lbCoins", coinShow.transform);

        // PanelAll starts inactive, so the shop is closed until it is opened.
        shop.PanelAll = Make("PanelAll", root.transform, 0, 0, false);
        Fill(shop, shop.PanelAll.transform, "lbBack lbShopCoin lbShopBooster lbShopHeroes");
        GameObject scroll = Make("ShopScroll", shop.PanelAll.transform);
        shop.scrView = Add<UIScrollView>(scroll);
        GameObject pages = Make("Pages", scroll.transform);
        UIGrid grid = Add<UIGrid>(pages);
        // Pages are placed at x = 0, 1280 and 2560 to match the cell width, and UICenterOnChild
        // snaps the scroll to one page.
        grid.cellWidth = 1280;
        shop.centerShop = Add<UICenterOnChild>(pages);

        // Coin page: five coin packs paid after a video.
        shop.coinTF = Make("CoinPage", pages.transform).transform;
        shop.coinUI = Add<ShopCoinUI>(shop.coinTF.gameObject);
        shop.coinUI.coinShow = coinShow;
        int[] coins = { 100, 200, 500, 1000, 2000 };
        shop.coinUI.items = new ShopCoinItem[coins.Length];
        for (int i = 0; i < coins.Length; i++)
        {
            // Items sit at x = −400, −200, 0, 200 and 400.
            ShopCoinItem item = Part<ShopCoinItem>("CoinItem" + (i + 1), shop.coinTF, -400 + i * 200);
            item.coin = coins[i];
            item.lbCoin = Label("lbItemCoin", item.transform);
            shop.coinUI.items[i] = item;
        }
        // The callback shares the same array, so both see the same items.
        callBack.shopCoinItems = shop.coinUI.items;

        shop.boosterTF = Make("BoosterPage", pages.transform, 1280).transform;
        shop.boosterUI = Add<ShopBoosterUI>(shop.boosterTF.gameObject);
        string[] boosters = { "Heal", "Shield", "Damage", "Weapon" };
        for (int i = 0; i < 4; i++)
        {
            Transform item = Make("Booster" + boosters[i], shop.boosterTF, -300 + i * 200).transform;
            // Writes indices 0 to 3, so lbPrices and lbAmounts must already hold four slots. Names
            // come out like lbHealPrice.
            shop.boosterUI.lbPrices[i] = Label("lb" + boosters[i] + "Price", item);
            shop.boosterUI.lbAmounts[i] = Label("lb" + boosters[i] + "Amount", item);
        }

        // The hero page shows the labels; ShopHeroesUI sits outside PanelAll so it is found while the shop is closed.
        shop.heroTF = Make("HeroPage", pages.transform, 2560).transform;
        shop.heroesUI = Add<ShopHeroesUI>(Make("HeroesUI", root.transform));
        // Every empty field of ShopHeroesUI becomes a child of the hero page.
        Fill(shop.heroesUI, shop.heroTF);

        SaleOffUI sale = Add<SaleOffUI>(Make("SaleOff", root.transform));
        shop.saleOffUI = sale;
        sale.panel = Make("panel", sale.transform, 0, 0, false);
        // These four are filled first because the next three calls use their transforms as
        // parents.
        Fill(sale, sale.panel.transform, "saleGroup buttonInapp buttonVideo maskBox");
        Fill(sale, sale.saleGroup.transform, "lbOldPrice lbPercent");
        Fill(sale, sale.buttonInapp.transform, "lbInapp");
        Fill(sale, sale.buttonVideo.transform, "lbVideo");
        sale.groupSpine = Make("groupSpine", sale.panel.transform).transform;
        Objects(sale.groupSpine, "spine", 8, false);
        // A final pass with no names fills whatever is still empty under panel; the fields already
        // set are skipped.
        Fill(sale, sale.panel.transform);
        return shop;
    }

    static void GroundBox(string name, Transform parent, float x, float y, float width)
    {
        GameObject go = Make(name, parent, x, y);
        go.layer = GroundLayer;
        Add<SpriteRenderer>(go);
        // Collider is width wide, one unit high and four deep.
        Add<BoxCollider>(go).size = new Vector3(width, 1, 4);
        Add<Ground>(go);
    }
}
