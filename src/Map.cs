/*
 * Serializable classes describe a level: ids, time limit, player setup, bots grouped into waves by
 * order, weapons, prefab indices and missions. MapData records the highest bot order once, at
 * construction. Map cycles through waves and prefabs and reads mission targets from its data.
 * MapMission builds its localized text when constructed and checks completion through CheckAchie.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class MapData {
    public int worldID;
    public int mapID;
    public int mapTime;
    public MapPlayer player;
    public List<MapMission> missions;
    public List<MapBot> bots;
    public List<MapWeapon> weapons;
    public List<int> prefabs;
    /// <summary>
    /// Set only by the constructor from the bots given then. It stays 0 when no bot has a higher
    /// order.
    /// </summary>
    public int maxOrder;

    public MapData(int worldID, int mapID,int mapTime, List<MapMission> missions, List<MapBot> bots, List<MapWeapon> weapons, List<int> prefabs,MapPlayer player) {
        this.worldID = worldID;
        this.mapID = mapID;
        this.mapTime = mapTime;
        this.missions = missions;
        this.bots = bots;
        this.weapons = weapons;
        this.prefabs = prefabs;
        this.player = player;

        // A null bots list throws here, because foreach over null raises NullReferenceException.
        foreach(MapBot b in bots) {
            if(b.order>maxOrder) {
                maxOrder = b.order;
            }
        }
    }

    public bool HasBotWave(int wave) {
        foreach(MapBot b in bots) {
            if(b.order==wave) {
                return true;
            }
        }
        return false;
    }
}

[System.Serializable]
public class MapPlayer {
    public Color color;
    public int costume;
    public int weapon;
    public int position;
    public int health;

    public MapPlayer(Color color, int costume, int weapon, int position, int health) {
        this.color = color;
        this.costume = costume;
        this.weapon = weapon;
        this.position = position;
        this.health = health;
    }
}

[System.Serializable]
public class MapMission {
    public int missionID;
    public int num;
    public string mapString;

    public MapMission(int missionID, int num) {
        this.missionID = missionID;
        this.num = num;
        // GameData.instance and its language table must be ready at construction. Mission ids
        // outside 0 to 5 leave mapString null.
        switch(this.missionID) {
            case 0:
                mapString = GameData.instance.usingLanguage["mapkillall"].Value;
                break;
            case 1:
                mapString = GameData.instance.usingLanguage["mapnobooster"].Value;
                break;
            case 2:
                mapString = string.Format(GameData.instance.usingLanguage["maphealthleft"].Value, num);
                break;
            case 3:
                mapString = string.Format(GameData.instance.usingLanguage["mapdonein"].Value, num);
                break;
            case 4:
                mapString = string.Format(GameData.instance.usingLanguage["mapsurvive"].Value, num);
                break;
            case 5:
                mapString = string.Format(GameData.instance.usingLanguage["mapkillnum"].Value, num);
                break;

        }

    }

    public bool CheckAchie(Stickman player,int timeRun,int killAllRequire) {
        switch(missionID) {
            case 0:
                // The kill-all target comes from the caller, not from num.
                return player.killCount >= killAllRequire;
            case 1:
                return !player.boosted;
            case 2:
                // Integer percent, strictly above num. For example, 45 of 100 health gives 45,
                // which fails when num is 45.
                return player.currentHealth * 100 / player.maxHealth > num;
            case 3:
                // Mission 3 needs a finish before num; mission 4 needs a run lasting at least num.
                return timeRun < num;
            case 4:
                return timeRun >= num;
            case 5:
                return player.killCount>=num;
            // Unknown mission ids never count as achieved.
            default:
                return false;
        }
    }
}

[System.Serializable]
public class MapBot {
    public bool status;
    public int order;
    public Color color;
    public int costume;
    public int weapon;
    public int position;
    public int health;
    public int difficult;
    public int moneykill;
    public MapBot(bool status, int order, Color color, int costume, int weapon, int position, int health, int difficult, int moneykill) {
        this.status = status;
        this.order = order;
        this.color = color;
        this.costume = costume;
        this.weapon = weapon;
        this.position = position;
        this.health = health;
        this.difficult = difficult;
        this.moneykill = moneykill;
    }
}

public class Map : MonoBehaviour {
    public MapData data;
    public MapPrefab usingPrefab;
    public int usingprefabindex;
    public int playingwave;

    /// <summary>
    /// The largest kill target among kill-count missions (id 5), or 0 if there are none.
    /// </summary>
    public int fightUntilGetEnough {
        get {
            int ret = 0;
            foreach (MapMission m in data.missions) {
                if (m.missionID == 5 && m.num > ret)
                    ret = m.num;
            }
            return ret;
        }
    }

    public int timerLevel {
        get {
            // 100000 marks that no survive mission (id 4) exists.
            int ret = 100000;
            foreach(MapMission m in data.missions) {
                if(m.missionID==4) {
                    if(m.num<ret) {
                        ret = m.num;
                    }
                }
            }
            // Returns the smallest survive target, or 0 when there is none or when the smallest is
            // above 1000.
            if(ret>1000) {
                return 0;
            }
            else {
                return ret;
            }
        }
    }

    public int allEnemiesCount {
        get {
            return data.bots.Count;
        }
    }

    /// <summary>
    /// Moves to the next order that has bots, wrapping past maxOrder to 0. For example, with orders
    /// {0, 1, 3} and playingwave 1, it skips 2 and stops at 3.
    /// </summary>
    public void NextWave() {
        do
        {
            playingwave += 1;
            if (playingwave > data.maxOrder)
            {
                playingwave = 0;
            }
        } while (!data.HasBotWave(playingwave));
        // The prefab index advances by one per wave on its own cycle, wrapping to 0 at the end of
        // prefabs.
        usingprefabindex += 1;
        if (usingprefabindex >= data.prefabs.Count)
        {
            usingprefabindex = 0;
        }
    }
}
