using UnityEngine;

/// <summary>
/// The selection for this run (mode, world, level, free trials) and the settings kept in PlayerPrefs.
/// </summary>
public class GameConfig {
    static GameConfig _instance;
    public static GameConfig instance {
        get {
            if (_instance == null) _instance = new GameConfig();
            return _instance;
        }
    }

    // Defaults of the remote-config discount lists: parallel colon lists of hero ids and percents.
    public static string DiscountIDs = "0:3";
    public static string DiscountValues = "50:30";

    public GAME_MODE SelectingMode = GAME_MODE.ADVENTURE;
    public int SelectingWorld = 0;
    public int SelectingLevel = 0;
    public int TryFreeHero = -1;
    public int TryFreeMap = -1;
    public float SoundMultiplier = 1f;
    public bool fromGameplay;

    public int UsingHero {
        get { return PlayerPrefs.GetInt("UsingHero", -1); }
        set { PlayerPrefs.SetInt("UsingHero", value); PlayerPrefs.Save(); }
    }

    public int Control {
        get { return PlayerPrefs.GetInt("Control", 0); }
        set { PlayerPrefs.SetInt("Control", value); PlayerPrefs.Save(); }
    }

    public float Sound {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); PlayerPrefs.Save(); }
    }

    public float Music {
        get { return PlayerPrefs.GetFloat("Music", 1f); }
        set { PlayerPrefs.SetFloat("Music", value); PlayerPrefs.Save(); }
    }

    public bool Particles {
        get { return PlayerPrefs.GetInt("Particles", 1) == 1; }
        set { PlayerPrefs.SetInt("Particles", value ? 1 : 0); PlayerPrefs.Save(); }
    }
}
