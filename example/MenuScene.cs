/*
 * Builds the menu scene. Around the shared objects it adds a LifeShowAD object and a backdrop of
 * two ground groups with two stickmen. It also builds the world carousel with a three-level panel
 * and the daily bonus, plus the lucky spin with its button, pop-up and eight-slot wheel. Prefabs
 * go under a holder made with the false flag. The particles manager built from it supplies the
 * effect for the backdrop's dust loop.
 */
using UnityEngine;

/// <summary>The menu scene: backdrop fight, world carousel and levels, daily bonus, lucky spin, shop.</summary>
public static partial class Scenes
{
    static void BuildMenu()
    {
        Common();
        MusicPlayer();
        Shop();
        Transform prefabs = Make("Prefabs", null, 0, 0, false).transform;
        // Kept because its run particle prefab becomes the dust loop's chosen effect further down.
        GameParticlesManager particles = ParticlesManager(prefabs);
        Add<ButtonAD>(Make("ButtonAD"));
        LifeShowAD life = Add<LifeShowAD>(Make("LifeShowAD"));
        life.m_type = LifeType.START;
        life.m_ADIndex = 0;

        // Backdrop: one of two ground groups with its background, and two AI stickmen fighting on it.
        VisualMenu visual = Add<VisualMenu>(Make("VisualMenu"));
        visual.visualGroundGroup = new GameObject[2];
        // Both groups get a base ground at y -1; only group 1 also gets ground2 at (0, 6).
        for (int i = 0; i < 2; i++)
        {
            GameObject group = Make("GroundGroup" + i, visual.transform);
            GroundBox("ground", group.transform, 0, -1, 30);
            if (i == 1) GroundBox("ground2", group.transform, 0, 6, 8);
            visual.visualGroundGroup[i] = group;
        }
        visual.sprNen = new[] { new Sprite("nen0"), new Sprite("nen1") };
        visual.nenSprite = Part<UI2DSprite>("nenSprite", visual.transform);
        // The two stickmen start at x -3 and 3, one unit up.
        visual.stick1 = BuildStickman("Stick1", visual.transform, -3, 1);
        visual.stick2 = BuildStickman("Stick2", visual.transform, 3, 1);
        HyperbitArsenal.HyperbitLoopScript dust = Part<HyperbitArsenal.HyperbitLoopScript>("DustLoop", visual.transform, 0, -0.5f);
        dust.chosenEffect = particles.runParticlePrefab;

        Transform ui = UIRoot().transform;
        MenuUI menu = Add<MenuUI>(Make("Menu", ui));
        menu.worldItemPrefab = BuildWorldItem(prefabs);
        GameObject worlds = Make("Worlds", menu.transform);
        Add<UIScrollView>(worlds);
        GameObject grid = Make("WorldGrid", worlds.transform);
        menu.worldGrid = Add<UIGrid>(grid);
        // Cells are 300 apart, the same as the WorldItem collider width in BuildWorldItem.
        menu.worldGrid.cellWidth = 300;
        menu.centerer = Add<UICenterOnChild>(grid);

        menu.levelPanel = Make("levelPanel", menu.transform, 0, 0, false);
        menu.lbLevels = new UILabel[3];
        menu.levelLocks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            menu.lbLevels[i] = Label("lbLevel" + (i + 1), menu.levelPanel.transform);
            // Level labels sit at x -250, 0 and 250, each with a lock child.
            menu.lbLevels[i].transform.localPosition = new Vector3(-250 + 250 * i, 0, 0);
            menu.levelLocks[i] = Make("lock", menu.lbLevels[i].transform);
        }

        menu.dailyBonusPanel = Make("dailyBonusPanel", menu.transform);
        Label("lbDailyTitle", menu.dailyBonusPanel.transform, "[b]Daily bonus");
        menu.lbDailyBonus = Label("lbDailyBonus", menu.dailyBonusPanel.transform);

        // Lucky spin: the menu button with the timer, the tip pop-up, and the wheel panel.
        LuckySpinUI spin = Add<LuckySpinUI>(Make("LuckySpin", ui));
        spin.spinPrice = 100;
        Transform button = Make("SpinButton", spin.transform, -500, -250).transform;
        Fill(spin, button, "lbTimeLeft tickicon");
        Add<AnimatedColor>(Part<UISprite>("tick", spin.tickicon.transform).gameObject);
        spin.popupPanel = Make("popupPanel", spin.transform, -500, -150, false);
        Add<AnimatedAlpha>(spin.popupPanel).alpha = 1;
        Add<UIPanel>(spin.popupPanel);
        Label("lbSpinPopup", spin.popupPanel.transform, "[b]Free spin ready!");
        spin.panel = Make("panel", spin.transform, 0, 0, false);
        spin.wheel = Make("wheel", spin.panel.transform).transform;
        (SLOT_TYPE type, int num, int rate)[] prizes =
        {
            (SLOT_TYPE.COIN, 100, 30), (SLOT_TYPE.COIN, 200, 20), (SLOT_TYPE.HEALTH, 1, 10), (SLOT_TYPE.SHIELD, 1, 10),
            (SLOT_TYPE.BUFF, 1, 10), (SLOT_TYPE.WEAPON, 1, 9), (SLOT_TYPE.COIN, 500, 5), (SLOT_TYPE.ALLBOOSTER, 1, 5)
        };
        // The tuples give each slot's type, amount and win rate in wheel order, and the slots
        // array is sized to their count.
        spin.slots = new SpinSlot[prizes.Length];
        for (int i = 0; i < prizes.Length; i++)
        {
            // Slot i sits i × 45° clockwise from the top on radius 200: slot 0 at (0, 200), slot 2
            // at (200, 0), slot 4 at (0, -200). The fixed 45° step fits exactly eight slots around
            // the wheel.
            float a = i * 45f * Mathf.Deg2Rad;
            Transform place = Make("slot" + i, spin.wheel, 200 * Mathf.Sin(a), 200 * Mathf.Cos(a)).transform;
            spin.slots[i] = new SpinSlot
            {
                transfrom = place,
                lightUp = Make("light", place, 0, 0, false),
                sType = prizes[i].type,
                num = prizes[i].num,
                winrate = prizes[i].rate
            };
        }
        HyperbitArsenal.HyperbitRotation rays = Part<HyperbitArsenal.HyperbitRotation>("rays", spin.panel.transform);
        rays.rotateVector = new Vector3(0, 0, 30);
        // sprsang is read right after this Fill, so the call must set it; its AnimatedWidget then
        // gets 400 by 400.
        Fill(spin, spin.panel.transform);
        Add<AnimatedWidget>(spin.sprsang.gameObject).width = 400;
        spin.sprsang.GetComponent<AnimatedWidget>().height = 400;
    }
}
