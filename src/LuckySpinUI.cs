/*
 * Runs a prize wheel panel. A spin can be paid with coins, started by a rewarded video callback,
 * or taken free once a cooldown has passed since GameData.instance.LastTimeFreeSpin. StartSpin
 * draws the prize first by weighted chance, coroSpin turns the wheel so that slot stops at the
 * pointer, and Reward adds the prize to GameData and refreshes the booster labels. A
 * once-per-second coroutine updates the countdown and chooses which spin button group is visible.
 * The spinning flag and phase keep that timer and HideLuckySpin from disturbing a spin in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class LuckySpinUI : MonoBehaviour
{
    public SpinSlot[] slots;
    public int spinPrice;
    public int freespinturns;
    private bool spinning;


    public Transform wheel;
    public UILabel lbTimeLeft;

    public GameObject panel;
    public GameObject tickicon;
    public GameObject popupPanel;
    public UISprite sprsang;
    public GameObject groupPayToSpin;
    public GameObject groupFreeSpin;
    public GameObject groupTimer;

    /// <summary>
    /// Free spin cooldown in seconds: 20 * 60 = 1200. It is compared against Time.time.
    /// </summary>
    float freespinduration = 20*60;

    Coroutine spinningcoro;
    /// <summary>
    /// savePrize and saveFree hold the current spin's prize and free flag, so HideLuckySpin can
    /// settle a spin whose coroutine it stops.
    /// </summary>
    SpinSlot savePrize;
    bool saveFree;

    private MenuUI mUI;

    /// <summary>
    /// Actions queued by any caller run in Update, so the video reward callback starts its spin
    /// from Unity's main loop.
    /// </summary>
    public static Queue<Action> ExecuteOnMainThread = new Queue<Action>();


    public GameObject backButton;

    /// <summary>
    /// 0 = fixed full turns, 1 = slowing down onto the prize, 2 = stopped and rewarded.
    /// </summary>
    int phase;
    float spinSpeed;
    /// <summary>
    /// Degrees per second, since coroSpin rotates by spinSpeed * Time.deltaTime.
    /// </summary>
    float baseSpeed = 750;

    /// <summary>
    /// The pointer's direction from the wheel centre; the chosen slot is turned to face it.
    /// </summary>
    Vector3 toPointerDirection = Vector3.up;

    public UILabel healBooster;
    public UILabel shieldBooster;
    public UILabel killBooster;
    public UILabel weaponBooster;

    void Start()
    {
        StartCoroutine(coroUpdateFreeSpin());
        mUI = FindObjectOfType<MenuUI>();
        StartToShowTip();
    }

    private void HidePopup() {
        popupPanel.SetActive(false);
    }

    public void ShowLuckySpin()
    {
        // MenuLevel is raised here and lowered in HideLuckySpin, so the two calls must stay
        // paired.
        if (freespinturns > 0)
        {
            groupPayToSpin.SetActive(false);
            groupFreeSpin.SetActive(true);
        }
        else
        {
            groupPayToSpin.SetActive(true);
            groupFreeSpin.SetActive(false);
        }

        SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
        popupPanel.SetActive(false);
        panel.SetActive(true);
        mUI.MenuLevel += 1;
    }

    public void HideLuckySpin()
    {
        mUI.MenuLevel -= 1;
        panel.SetActive(false);
        
        // Closing mid-spin stops the animation but still grants the prize saved in StartSpin, so
        // it is not lost. Once the wheel has stopped (phase 2), coroSpin has granted it already.
        if (spinningcoro != null)
        {
            StopCoroutine(spinningcoro);
        }

        if (spinning)
        {
            if (phase < 2)
                Reward(savePrize);

            // The countdown of a free spin is restarted here, since coroSpin's own timestamp step
            // is skipped once stopped.
            if (saveFree)
            {
                GameData.instance.LastTimeFreeSpin = Time.time;
                tickicon.SetActive(false);
            }

            backButton.SetActive(true);
            spinning = false;
        }
        ShopAllUI.instance.saleOffUI.RandomShowPanel();
    }
  
    IEnumerator coroUpdateFreeSpin()
    {
        while (true)
        {
            ShowTimeLeft();
            yield return new WaitForSecondsRealtime(1);
        }
    }

    private void StartToShowTip() {
        // Seconds left = cooldown - (now - last free spin). For example, a last free spin at t=100
        // and now t=700 gives 1200 - 700 + 100 = 600.
        int timeLeft = Mathf.RoundToInt(freespinduration - Time.time + GameData.instance.LastTimeFreeSpin);

        // The tip popup appears only when a free spin is ready, the tutorial is done and the wheel
        // panel is closed.
        if (timeLeft <= 0 && GameData.instance.DoneTutorialFirstTime && !panel.activeSelf) {
            popupPanel.SetActive(true);
        }
    }

    void ShowTimeLeft()
    {
        int timeLeft = Mathf.RoundToInt(freespinduration - Time.time + GameData.instance.LastTimeFreeSpin);
        if (timeLeft <= 0)
        {
            groupTimer.SetActive(false);
            lbTimeLeft.text = GameData.instance.usingLanguage["spinfreeready"].Value;

            // While spinning, both spin buttons stay hidden and the timer must not show them
            // again, nor give back the turn of a free spin whose cooldown starts at its end.
            if (!spinning)
            {
                freespinturns = 1;
                groupPayToSpin.SetActive(false);
                groupFreeSpin.SetActive(true);
            }
            tickicon.SetActive(true);
        }
        else
        {
            groupTimer.SetActive(true);

            if (!spinning)
            {
                groupPayToSpin.SetActive(true);
                groupFreeSpin.SetActive(false);
            }

            // For example, 615 seconds shows as 10:15.
            int phut = timeLeft / 60;
            int giay = timeLeft % 60;
            lbTimeLeft.text = "[b]" + phut.ToString("00") + ":" + giay.ToString("00");
            tickicon.SetActive(false);
        }
    }

    public void SpinWithCoin()
    {
        if (spinning)
            return;
        // Coins are deducted only when there are enough; otherwise no spin starts.
        if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(spinPrice))
        {
            GameData.instance.Coin -= spinPrice;
            StartSpin();
        }
    }

    public void SpinWithVideo() {
        if (spinning)
            return;
        // No spin starts here; it begins only when callsuccessspinwithvideo is called back.
        FindObjectOfType<ButtonAD>().OnClick((int)ClickType.T3);
    }

    public void callsuccessspinwithvideo()
    {
        ExecuteOnMainThread.Enqueue(() => {
            StartSpin();
        });
    }

    private void Update()
    {
        // Every queued action runs each frame, including any queued since the last frame.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue()();
        }
    }

    public void SpinWithFree()
    {
        if (spinning)
            return;
        if (freespinturns > 0)
        {
            // The turn is used up before spinning. ShowTimeLeft gives it back only after the
            // cooldown, which coroSpin restarts when the spin ends.
            freespinturns -= 1;
            StartSpin(true);
        }
    }

    void StartSpin(bool free = false)
    {
        groupPayToSpin.SetActive(false);
        groupFreeSpin.SetActive(false);
        backButton.SetActive(false);

        // The prize is decided before the animation; the wheel motion only shows it.
        SpinSlot prize = getRandomPrize();
        savePrize = prize;
        saveFree = free;
        spinning = true;
        spinSpeed = baseSpeed;
       

        spinningcoro = StartCoroutine(coroSpin(prize, free));
    }

    IEnumerator coroSpin(SpinSlot prize, bool free)
    {
        sprsang.spriteName = "spindenledtat";
        foreach (SpinSlot s in slots)
            s.lightUp.SetActive(false);

        // The integer Range excludes 5, so phase 0 runs 2, 3 or 4 full turns (720 to 1440
        // degrees).
        float totalAngle = UnityEngine.Random.Range(2,5) * 360;
        float maxTotalAnglePhase2 = 2;
        phase = 0;
        while (phase < 2 && spinning)
        {
            float z = spinSpeed * Time.deltaTime;
            wheel.Rotate(new Vector3(0, 0, z));
            totalAngle -= z;
            if (phase == 0)
            {
                if (totalAngle <= 0)
                {
                    phase = 1;
                    // Vector3.Angle gives an unsigned 0 to 180. The cross product's z sign tells
                    // which side the slot is on, and for one side the angle becomes 360 - angle,
                    // so the turn left ranges from 0 to 360.
                    Vector3 distanceToPrize = prize.transfrom.position - wheel.position;
                    float angle = Mathf.Abs(Vector3.Angle(distanceToPrize, toPointerDirection));
                    float sign = Vector3.Cross(distanceToPrize, toPointerDirection).z;
                    if (angle < 0) angle += 360;
                    if (sign < 0) angle = 360 - angle;
                    // Phase 1 covers one extra full turn plus the offset plus a jitter of -5 to 4
                    // degrees, so the stop point varies slightly within the slot.
                    totalAngle = 360 + angle + UnityEngine.Random.Range(-5, 5);
                    maxTotalAnglePhase2 = totalAngle;
                }
            }
            else
            {
                // Speed falls in line with the angle left. For example, with 500 at the start and
                // 250 left, speed = 750 * 250 / 500 = 375. Because speed never reaches exactly
                // zero, the wheel stops below 2 deg/s.
                spinSpeed = baseSpeed * totalAngle / maxTotalAnglePhase2;
                if (spinSpeed < 2 || totalAngle <= 0)
                {
                    phase = 2;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        prize.lightUp.SetActive(true);

        // The prize is granted as the wheel stops, before the blinking, so phase 2 tells
        // HideLuckySpin it is already paid.
        Reward(prize);
        GameMusicPlayer.instance.PlaySpinReward();

        // Ten alternations at 0.15 s of real time give about 1.5 s of blinking.
        for (int i = 0; i < 10; i++)
        {
            if (i % 2 == 0)
            {
                sprsang.spriteName = "spindenled";
            }
            else
            {
                sprsang.spriteName = "spindenledtat";
            }
            yield return new WaitForSecondsRealtime(0.15f);
        }
        sprsang.spriteName = "spindenled";

        // The free spin cooldown restarts when the animation ends, not when the spin starts.
        if (free)
            GameData.instance.LastTimeFreeSpin = Time.time;

        if (freespinturns > 0)
        {
            groupPayToSpin.SetActive(false);
            groupFreeSpin.SetActive(false);
        }

        // Once spinning is false, the next ShowTimeLeft tick shows the right spin button group
        // again.
        backButton.SetActive(true);
        spinning = false;
    }

    void Reward(SpinSlot prize)
    {
        // An sType not listed grants nothing, but the shop booster display is still refreshed.
        // ALLBOOSTER adds num to each of the four boosters.
        switch(prize.sType)
        {
            case SLOT_TYPE.COIN:
                GameData.instance.Coin += prize.num;
                break;
            case SLOT_TYPE.HEALTH:
                GameData.instance.HealBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.SHIELD:
                GameData.instance.ShieldBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.BUFF:
                GameData.instance.BuffBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.WEAPON:
                GameData.instance.WeaponBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.ALLBOOSTER:
                GameData.instance.HealBooster += prize.num;
                GameData.instance.ShieldBooster += prize.num;
                GameData.instance.BuffBooster += prize.num;
                GameData.instance.WeaponBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
        }
        ShopAllUI.instance.boosterUI.ShowBoostersAmount();
    }

    SpinSlot getRandomPrize()
    {
        // The draw is 0 to 98. Each slot's winrate is added to a running total, and the first slot
        // whose total exceeds the draw wins. For example, with winrates 50, 30, 20 and a draw of
        // 60, the second slot wins (80 > 60). If the totals never exceed the draw, slots[0] is
        // returned.
        int rate = UnityEngine.Random.Range(0,99);
        int curRate = 0;
        for (int i = 0; i < slots.Length; i++)
        {
            curRate += slots[i].winrate;
            if (rate < curRate)
            {
                return slots[i];
            }
        }
        return slots[0];
    }

    public void SetBoosters(int heal,int shield,int buff,int weapon)
    {
        healBooster.text = "[b]x" + heal;
        shieldBooster.text = "[b]x" + shield;
        // killBooster shows the buff booster count.
        killBooster.text = "[b]x" + buff;
        weaponBooster.text = "[b]x" + weapon;
    }
}
