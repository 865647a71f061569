/*
 * Shows a once-in-a-while prompt offering help from a hero the player does not own. Start resets a
 * daily prompt counter when the calendar day has moved on and localizes the button labels.
 * ShowHeroHelp picks a random unowned hero, sets the name label and shows that hero's child under
 * groupSpine. HelpMeNow forwards a click to a ButtonAD. callsuccesshelpheroes passes the chosen
 * hero to GameplayController and restarts; CancelHelp only hides the panel.
 */
using UnityEngine;
using System;

public class HeroHelpUI : MonoBehaviour {
    public Transform groupSpine;
    public UILabel lbName;
    public UILabel lbTitle;
    public UILabel lbTry;
    public UILabel lbLater;
    public GameObject panel;
    int showHelpID;
    /// <summary>
    /// Counts prompts shown today and is persisted in PlayerPrefs; Start resets it to 0 on a new
    /// day.
    /// </summary>
    private int dayShowHelpCount
    {
        get
        {
            return PlayerPrefs.GetInt("ShowHelpCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ShowHelpCount", value);
        }
    }
    public DateTime ShowHelpDay
    {
        get
        {
            // The value is stored as "day:month:year". The fixed past default makes the first
            // Start see today as later and reset the counter.
            string[] strs = PlayerPrefs.GetString("ShowHelpDay", "18:12:1995").Split(':');
            var day = int.Parse(strs[0]);
            var month = int.Parse(strs[1]);
            var year = int.Parse(strs[2]);
            return new DateTime(year, month, day);
        }
        set
        {
            // Day and month are written without zero padding, which the int.Parse calls in the
            // getter read back correctly.
            string vl = value.Day + ":" + value.Month + ":" + value.Year;
            PlayerPrefs.SetString("ShowHelpDay", vl);
        }
    }
    void Start()
    {
        // The time of day is dropped so the comparison is by calendar day; only a strictly later
        // day triggers the reset.
        DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        if (now > ShowHelpDay)
        {
            dayShowHelpCount = 0;
            ShowHelpDay = now;
        }
        lbTry.text=GameData.instance.usingLanguage["tryfree"].Value;
        lbLater.text = GameData.instance.usingLanguage["later"].Value;
    }
    public void ShowHeroHelp()
    {
        // The counter is incremented before any check, so it counts this call even when no panel
        // ends up shown.
        dayShowHelpCount++;
        var heroes = GameData.instance.shopHeroData;
        var lstHeroNotShow = new System.Collections.Generic.List<int>();
        foreach(var item in heroes)
        {
            // Each shop entry is cast to a JSON node. The placeholder id -1 and heroes already
            // owned are skipped.
            var data = (SimpleJSON.JSONNode)item;
            var id = data["id"].AsInt;
            if (GameData.instance.HasHero(id) == false && id!=-1)
            {
                lstHeroNotShow.Add(id);
            }
        }
        // If the player owns every hero, the method returns without opening the panel.
        if (lstHeroNotShow.Count == 0) return;
        panel.SetActive(true);
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1.
        showHelpID = lstHeroNotShow[UnityEngine.Random.Range(0, lstHeroNotShow.Count)];
        // Shifting by one maps ids -1 through 7 onto cases 0 through 8; for example, id 2 falls
        // into case 3 and uses the "hulk" text. Any other id leaves lbName unchanged.
        switch (showHelpID + 1)
        {
            case 0:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["defaultchar"].Value);
                break;
            case 1:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["santa"].Value);
                break;
            case 2:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["spiderman"].Value);
                break;
            case 3:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["hulk"].Value);
                break;
            case 4:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["ironman"].Value);
                break;
            case 5:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["zombie"].Value);
                break;
            case 6:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["captainamerica"].Value);
                break;
            case 7:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["wolverine"].Value);
                break;
            case 8:
                lbName.text = string.Format(GameData.instance.usingLanguage["gethelpfromhero"].Value, GameData.instance.usingLanguage["hawkeye"].Value);
                break;
        }
        // The child index is assumed to equal the hero id, so id 3 activates only the fourth child
        // and hides the rest.
        for (int i = 0; i < groupSpine.childCount; i++)
        {
            if (i == showHelpID)
            {
                groupSpine.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                groupSpine.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    public void HelpMeNow()
    {
        // Passes ClickType.T6 to the first ButtonAD found in the scene.
        FindObjectOfType<ButtonAD>().OnClick((int)ClickType.T6);
    }
    public void callsuccesshelpheroes()
    {
        GameplayController.instance.ineedhelp = true;
        // showHelpID holds the hero picked by the most recent ShowHeroHelp call, or 0 if none has
        // run yet.
        GameplayController.instance.helpHeroID = showHelpID;
        GameplayController.instance.Restart();
        panel.SetActive(false);
    }
    public void CancelHelp()
    {
        panel.SetActive(false);
    }
}
