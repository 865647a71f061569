/*
 * Loads the game data and English texts from Resources once, when the cached instance is created.
 * The player's progress is kept in PlayerPrefs as plain ints or comma-separated string entries.
 * Each read parses the stored string afresh, and each write rebuilds and saves it. Level unlocks,
 * stars, seen map prefabs and owned heroes each use their own key. GetMap and GetHeroData turn
 * JSON entries into MapData and HeroData objects.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's data (Resources/data.json), its texts (Resources/language.json) and the player's
/// progress, which lives in PlayerPrefs and is saved after each change.
/// </summary>
public class GameData {
    static GameData _instance;
    public static GameData instance {
        get {
            // Built on first access; the constructor's parsing runs only then.
            if (_instance == null) _instance = new GameData();
            return _instance;
        }
    }

    JSONNode data;
    public JSONNode usingLanguage;
    public JSONNode shopHeroData;
    public JSONNode shopBoosterData;
    public JSONNode worldShopData;
    public string[] ControlList;
    public int DailyBonus;
    // Session value; -1200 makes the free spin ready at first launch.
    public float LastTimeFreeSpin = -1200;

    GameData() {
        data = JSON.Parse(Resources.Load<TextAsset>("data").text);
        usingLanguage = JSON.Parse(Resources.Load<TextAsset>("language").text)["English"];
        shopHeroData = data["heroes"];
        shopBoosterData = data["boosters"];
        worldShopData = data["worlds"];
        ControlList = new string[data["controls"].Count];
        for (int i = 0; i < ControlList.Length; i++)
            ControlList[i] = data["controls"][i].Value;
        DailyBonus = data["dailyBonus"].AsInt;
    }

    static void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        // Saving after every write means each change goes straight to disk.
        PlayerPrefs.Save();
    }

    static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    static string[] Entries(string key, string defaultValue) {
        // Empty items are dropped, so an empty string gives no entries; "0:0,1:0" gives two.
        return PlayerPrefs.GetString(key, defaultValue).Split(',', System.StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Each access reads PlayerPrefs, so Coin += x reads and then saves.
    /// </summary>
    public int Coin { get { return PlayerPrefs.GetInt("Coin", 0); } set { SetInt("Coin", value); } }
    public int HealBooster { get { return PlayerPrefs.GetInt("HealBooster", 0); } set { SetInt("HealBooster", value); } }
    public int ShieldBooster { get { return PlayerPrefs.GetInt("ShieldBooster", 0); } set { SetInt("ShieldBooster", value); } }
    public int BuffBooster { get { return PlayerPrefs.GetInt("BuffBooster", 0); } set { SetInt("BuffBooster", value); } }
    public int WeaponBooster { get { return PlayerPrefs.GetInt("WeaponBooster", 0); } set { SetInt("WeaponBooster", value); } }
    public int EndlessBest { get { return PlayerPrefs.GetInt("EndlessBest", 0); } set { SetInt("EndlessBest", value); } }
    // The running tutorial step; -1 when no tutorial runs.
    public int Tutorial { get { return PlayerPrefs.GetInt("Tutorial", -1); } set { SetInt("Tutorial", value); } }

    public bool DoneTutorialFirstTime { get { return Tutorial < 0; } }

    public void AddDailyMission(DAILY_MISSION mission, int amount) {
        string key = "DailyMission" + mission;
        // The key uses the enum name, as in DailyMissionPLAY_ENDLESS; amounts add up.
        SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
    }

    #region Worlds and levels

    public int GetWorldCount() {
        return data["worlds"].Count;
    }

    public int GetLevelCount(int world) {
        return data["worlds"][world]["levels"].Count;
    }

    // Unlocked levels as UnlockWorldData strings "world:level"; world 0 level 0 is open from the start.
    bool IsUnlocked(int world, int level) {
        // The "0:0" default makes world 0 level 0 unlocked before anything is saved.
        foreach (string s in Entries("WorldUnlocks", "0:0")) {
            UnlockWorldData u = new UnlockWorldData(s);
            if (u.world == world && u.level == level) return true;
        }
        return false;
    }

    public void SaveNewWorldUnlock(int world, int level) {
        if (IsUnlocked(world, level)) return;
        // Appends to the stored string with the same default, so the first unlock also writes the
        // 0:0 entry explicitly.
        SetString("WorldUnlocks", PlayerPrefs.GetString("WorldUnlocks", "0:0") + "," + new UnlockWorldData(world, level));
    }

    public bool CheckHasWorld(int world) {
        foreach (string s in Entries("WorldUnlocks", "0:0")) {
            if (new UnlockWorldData(s).world == world) return true;
        }
        return false;
    }

    public void UnlockNextLevel(int world, int level) {
        // Level 9 of a ten-level world opens level 0 of the next world; the last level of the last
        // world opens nothing.
        if (level + 1 < GetLevelCount(world))
            SaveNewWorldUnlock(world, level + 1);
        else if (world + 1 < GetWorldCount())
            SaveNewWorldUnlock(world + 1, 0);
    }

    public bool CheckNextLevelUnlocked(int world, int level) {
        if (level + 1 < GetLevelCount(world)) return IsUnlocked(world, level + 1);
        // For the last world this asks about a world that UnlockNextLevel never saves.
        return IsUnlocked(world + 1, 0);
    }

    // Stars as "world:level:stars" entries.
    MultiKeyDictionary<int, int, int> LoadStars() {
        MultiKeyDictionary<int, int, int> stars = new MultiKeyDictionary<int, int, int>();
        foreach (string s in Entries("Stars", "")) {
            string[] p = s.Split(':');
            // Each entry splits into world, level and stars; a malformed number makes int.Parse
            // throw.
            stars[int.Parse(p[0])][int.Parse(p[1])] = int.Parse(p[2]);
        }
        return stars;
    }

    public int GetStar(int world, int level) {
        MultiKeyDictionary<int, int, int> stars = LoadStars();
        // A level with no saved stars counts as 0.
        return stars.ContainsKey(world, level) ? stars[world][level] : 0;
    }

    public void SaveStar(int world, int level, int star) {
        MultiKeyDictionary<int, int, int> stars = LoadStars();
        // Stars only rise: replaying a 3-star level for 2 keeps 3.
        if (stars.ContainsKey(world, level) && stars[world][level] >= star) return;
        stars[world][level] = star;
        List<string> entries = new List<string>();
        // Every entry is written back, so the whole key is replaced.
        foreach (KeyValuePair<int, Dictionary<int, int>> w in stars)
            foreach (KeyValuePair<int, int> l in w.Value)
                entries.Add(w.Key + ":" + l.Key + ":" + l.Value);
        SetString("Stars", string.Join(",", entries));
    }

    static Color ToColor(JSONNode c) {
        // JSON components 0 to 255 are scaled to 0 to 1 with alpha 1; [255, 128, 0] gives (1,
        // 0.502, 0).
        return new Color(c[0].AsFloat / 255f, c[1].AsFloat / 255f, c[2].AsFloat / 255f);
    }

    public MapData GetMap(int world, int level) {
        JSONNode map = data["worlds"][world]["levels"][level];
        JSONNode p = map["player"];
        MapPlayer player = new MapPlayer(ToColor(p["color"]), p["costume"].AsInt, p["weapon"].AsInt, p["position"].AsInt, p["health"].AsInt);
        List<MapMission> missions = new List<MapMission>();
        foreach (JSONNode m in map["missions"])
            missions.Add(new MapMission(m[0].AsInt, m[1].AsInt));
        List<MapBot> bots = new List<MapBot>();
        foreach (JSONNode b in map["bots"])
            bots.Add(new MapBot(b["status"].AsBool, b["order"].AsInt, ToColor(b["color"]), b["costume"].AsInt, b["weapon"].AsInt,
                b["position"].AsInt, b["health"].AsInt, b["difficult"].AsInt, b["money"].AsInt));
        List<MapWeapon> weapons = new List<MapWeapon>();
        foreach (JSONNode w in map["weapons"])
            weapons.Add(new MapWeapon(w["id"].AsInt, w["position"].AsInt));
        List<int> prefabs = new List<int>();
        foreach (JSONNode id in map["prefabs"])
            prefabs.Add(id.AsInt);
        return new MapData(world, level, map["mapTime"].AsInt, missions, bots, weapons, prefabs, player);
    }

    // Map prefab ids seen so far; endless mode cycles through them.
    public List<int> PrefabUnlocks {
        get {
            List<int> ids = new List<int>();
            // With nothing saved, the list holds only the first prefab id of world 0 level 0.
            foreach (string s in Entries("PrefabUnlocks", data["worlds"][0]["levels"][0]["prefabs"][0].Value))
                ids.Add(int.Parse(s));
            return ids;
        }
    }

    public void AddPrefabUnlock(int prefabId) {
        List<int> ids = PrefabUnlocks;
        if (ids.Contains(prefabId)) return;
        ids.Add(prefabId);
        // The first save turns that default id into a stored entry beside the new one.
        SetString("PrefabUnlocks", string.Join(",", ids));
    }

    #endregion

    #region Heroes

    // Owned heroes as HeroData strings "id:health:damage".
    HeroData OwnedHero(int id) {
        // Scans and parses every owned-hero entry on each call.
        foreach (string s in Entries("Heroes", "")) {
            HeroData h = new HeroData(s);
            if (h.id == id) return h;
        }
        return null;
    }

    public bool HasHero(int id) {
        return OwnedHero(id) != null;
    }

    public void UnlockHero(int id) {
        if (HasHero(id)) return;
        string heroes = PlayerPrefs.GetString("Heroes", "");
        // A comma is added only when the string already holds an entry.
        SetString("Heroes", (heroes.Length > 0 ? heroes + "," : "") + new HeroData(id));
    }

    public int GetHeroLevel(int id, bool health) {
        HeroData h = OwnedHero(id);
        // Unowned heroes report level 0.
        if (h == null) return 0;
        return health ? h.healthLevel : h.damageLevel;
    }

    public HeroData GetHeroData(int id) {
        JSONNode n = null;
        foreach (JSONNode item in shopHeroData) {
            if (item["id"].AsInt == id) { n = item; break; }
        }
        // An id missing from the shop data gets a HeroData built from the id alone.
        if (n == null) return new HeroData(id);
        return new HeroData(id, n["coinPrice"].AsInt, n["inappPrice"].AsFloat, n["videoPrice"].AsInt,
            n["healthUpgrade"].AsInt, n["healthUpgradeInc"].AsInt, n["damageUpgrade"].AsInt, n["damageUpgradeInc"].AsInt,
            n["baseHealth"].AsInt, n["maxHealth"].AsInt, n["baseDamage"].AsInt, n["maxDamage"].AsInt);
    }

    public List<int> HeroLocks {
        get {
            List<int> locks = new List<int>();
            foreach (JSONNode item in shopHeroData) {
                int id = item["id"].AsInt;
                // Id −1 is skipped; locked ids come back in data order.
                if (id != -1 && !HasHero(id)) locks.Add(id);
            }
            return locks;
        }
    }

    #endregion
}
