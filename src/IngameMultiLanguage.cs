/*
 * Fills the in-game screens' labels (pre-level, post-level, pause, endless mode, try-free prompts,
 * control hints) with text from the language table held in GameData.instance.usingLanguage. Start
 * fills them once when the component starts, and ChangeLanguage can be called again after the
 * language table changes to refresh them in place.
 */
using UnityEngine;

public class IngameMultiLanguage : MonoBehaviour
{
    public UILabel lbtolevelpre, pbstartpre;
    public UILabel lbtolevelpost, lbreplaypost, lbnextlevelpost;
    public UILabel lbtomenupause, lbreplaypause, lbresumepause, lbsoundpause, lbmusicpause, lbparticlepause, lbon, loboff, lbpausetitle;
    public UILabel lbtime, lbendessstart, lbendlesstolevel, lbendessreplay, lbendlesstolevel2;
    public UILabel lbendlesskill, lbkillendless, lbtimeendless, lbhighscoreendless;
    public UILabel lbkillamount;
    public UILabel lbliketitle, lbdescliketitle, lbrnow, lbrlater, lbrnever;
    public UILabel lbSleeping, lbPlayer, lbEnemy;
    public UILabel lbaskendless, lbfreeendless;
    public UILabel lbtryfreepretitle, lblater, lbagain;
    public UILabel lbtryfreeposttitle, lblater1, lbagain1, lbmenu1, lbstart1;
    public UILabel lbbuynow;
    public UILabel lbMoveLeft, lbAttackRight, lbDropWeapon, lbUpgrade;
    public UILabel lblater2;
    /// <summary>
    /// Unity calls this once before the first frame, so the labels show the current language from
    /// the start.
    /// </summary>
    void Start ()
    {
        ChangeLanguage();
    }

    public void ChangeLanguage()
    {
        // The table is looked up by string key and each entry's Value is read. Several keys feed
        // more than one label, so the same wording appears on every screen that uses it.
        var item = GameData.instance.usingLanguage;
        // The "[b]" prefix is label markup that makes the text bold, so a value X is shown as
        // "[b]X".
        lbtolevelpre.text = "[b]" + item["tolevel"].Value;
        pbstartpre.text = "[b]" + item["start"].Value;

        lbtolevelpost.text = "[b]" + item["tolevel"].Value;
        lbreplaypost.text = "[b]" + item["restart"].Value;
        lbnextlevelpost.text = "[b]" + item["nextlevel"].Value;

        // Each label field must be assigned in the Inspector. A null field throws here, and every
        // label after it keeps its old text.
        lbtomenupause.text = "[b]" + item["tolevel"].Value;
        lbreplaypause.text = "[b]" + item["restart"].Value;
        lbresumepause.text = "[b]" + item["resume"].Value;
        lbsoundpause.text = item["sound"].Value;
        lbmusicpause.text = item["music"].Value;
        lbparticlepause.text = item["particles"].Value;
        lbon.text = item["on"].Value;
        loboff.text = item["off"].Value;
        lbpausetitle.text = "[b]" + item["gamepaused"].Value;

        // The colon is appended after the value, so value X becomes "[b]X:" with the time shown
        // after it.
        lbtime.text = "[b]" + item["time"].Value + ":";
        lbendessstart.text = "[b]" + item["start"].Value;
        lbendlesstolevel.text = "[b]" + item["tomenu"].Value;
        lbendessreplay.text = "[b]" + item["restart"].Value;
        lbendlesstolevel2.text = "[b]" + item["tolevel"].Value;
        lbendlesskill.text = "[b]" + item["endlesskill"].Value;
        lbkillendless.text = "[b]" + item["killz"].Value;
        lbtimeendless.text = "[b]" + item["timez"].Value;
        lbhighscoreendless.text = "[b]" + item["highscorez"].Value;

        lbkillamount.text = "[b]" + item["killz"].Value;

        lbSleeping.text = "[b]" + item["sleepingzzz"].Value;
        lbPlayer.text = item["player"].Value;
        lbEnemy.text = item["enemy"].Value;

        lbaskendless.text = item["continuedieendless"].Value;
        lbfreeendless.text = "[b]" + item["freevalue"].Value;

        lbtryfreepretitle.text = item["tryfree"].Value;
        lblater.text = item["later"].Value;
        lbagain.text = item["tryagain"].Value;

        // The second try-free panel reuses the same "later" and "tryagain" keys as the first.
        lblater1.text = item["later"].Value;
        lbagain1.text = item["tryagain"].Value;
        lbstart1.text = "[b]" + item["start"].Value;
        lbmenu1.text = "[b]" + item["tolevel"].Value;
        lbtryfreeposttitle.text = item["youlikeit"].Value;

        lbMoveLeft.text = item["joymoveleft"].Value;
        lbAttackRight.text = item["joyattackright"].Value;
        lbDropWeapon.text = item["dropit"].Value;
        lbUpgrade.text = item["upgrade"].Value;

        lblater2.text = item["later"].Value;
    }
}
