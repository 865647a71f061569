/*
 * Builds the prefab templates the scenes hold: a seven-part stickman, weapons with bullets or a
 * laser beam, the supply box, the two particle templates, maps with spawn points and a sliding
 * layout, the world carousel item and the flying text. Each builder creates its object tree, adds
 * components and wires their fields. It then returns the main component so the scene can store it
 * on a controller or UI field. BuildWeapon reuses BuildBullet for the laser beam.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The prefabs the scenes hold: stickman, weapons, bullets, maps, supply box, particles.</summary>
public static partial class Scenes
{
    /// <summary>
    /// PartNames and PartPlaces pair up by index, so they must keep the same length and order.
    /// BuildStickman looks parts up by these names.
    /// </summary>
    static readonly string[] PartNames = { "torso", "hip", "head", "armL", "armR", "legL", "legR" };
    // The torso rests at (0, 4.25), where GameplayController tweens the spine back after a map change.
    static readonly Vector2[] PartPlaces = { new Vector2(0, 4.25f), new Vector2(0, 3.25f), new Vector2(0, 5.25f), new Vector2(-0.6f, 4.25f), new Vector2(0.6f, 4.25f), new Vector2(-0.3f, 2.25f), new Vector2(0.3f, 2.25f) };

    /// <summary>A standing stickman: seven parts with bodies and colliders, the weapon hand, markers and costumes.</summary>
    public static Stickman BuildStickman(string name, Transform parent, float x, float y)
    {
        GameObject root = Make(name, parent, x, y);
        Stickman s = Add<Stickman>(root);
        s.movement = Add<StickmanMovement>(root);
        s.movement.maintainHeight = Add<MaintainHeight>(root);
        s.stepSource = Add<AudioSource>(root);
        s.stepClip = new AudioClip("step");
        s.rootTween = Add<TweenPosition>(root);
        s.rootTween.duration = 0.5f;
        s.rootTween.enabled = false;
        s.groundLayerMask = 1 << GroundLayer;

        var parts = new Dictionary<string, StickmanPart>();
        // Each part is placed at its paired position, tagged Stickman and put on the stickman
        // layer. It gets a renderer, a rigidbody and a 1×1×1 collider, and is linked back to s.
        // listStickmanPart receives the parts in PartNames order, torso first.
        for (int i = 0; i < PartNames.Length; i++)
        {
            GameObject go = Make(PartNames[i], root.transform, PartPlaces[i].x, PartPlaces[i].y);
            go.tag = "Stickman";
            go.layer = StickmanLayer;
            Add<SpriteRenderer>(go);
            Add<Rigidbody>(go);
            Add<BoxCollider>(go).size = new Vector3(1, 1, 1);
            StickmanPart part = Add<StickmanPart>(go);
            part.stickman = s;
            parts[PartNames[i]] = part;
            s.listStickmanPart.Add(part);
        }
        s.torso = parts["torso"].transform;
        s.hip = parts["hip"].transform;
        s.head = parts["head"].transform;
        // The spine tween sits on the torso with the same 0.5 s duration as the root tween, and
        // starts disabled.
        s.spineTween = Add<TweenPosition>(s.torso.gameObject);
        s.spineTween.duration = 0.5f;
        s.spineTween.enabled = false;

        // The weapon hand is the right arm; its hold point lies 0.5 along the arm's local x.
        s.Holder = Add<StickmanHolder>(parts["armR"].gameObject);
        s.Holder.part = parts["armR"];
        s.Holder.holdTransform = Make("hold", parts["armR"].transform, 0.5f, 0).transform;

        s.dai = Part<SpriteRenderer>("dai", s.hip);
        s.maskRenderer = Part<SpriteRenderer>("mask", s.head);
        s.playerMarker = Make("playerMarker", root.transform, 0, 3.2f, false);
        Add<SpriteRenderer>(s.playerMarker);
        // The head markers start hidden: two at (0.8, 0.8) relative to the head, one at (0, 1).
        // The claws start hidden at the end of each arm.
        s.stickngu = Make("stickngu", s.head, 0.8f, 0.8f, false);
        s.stickthuoc = Make("stickthuoc", s.head, 0.8f, 0.8f, false);
        s.stickchamthan = Make("stickchamthan", s.head, 0, 1, false);
        s.claw1 = Make("claw1", parts["armL"].transform, 0.5f, 0, false);
        s.claw2 = Make("claw2", parts["armR"].transform, 0.5f, 0, false);
        // Fifteen costume objects and eight hero objects, all hidden.
        s.costumes = Objects(Make("costumes", root.transform).transform, "costume", 15, false);
        s.heroCostumes = Objects(Make("heroCostumes", root.transform).transform, "hero", 8, false);
        return s;
    }

    static Bullet BuildBullet(string name, Transform parent, bool destroyOnHit = true)
    {
        GameObject go = Make(name, parent);
        go.tag = "Damage";
        Add<SpriteRenderer>(go);
        Rigidbody body = Add<Rigidbody>(go);
        // Bullets ignore gravity and carry the Damage tag.
        body.useGravity = false;
        Add<BoxCollider>(go).size = new Vector3(0.4f, 0.2f, 0.2f);
        Bullet bullet = Add<Bullet>(go);
        bullet.destroyOnHit = destroyOnHit;
        // Only bullets that vanish on hit get the flash; the laser beam is built with false and
        // gets none.
        if (destroyOnHit)
        {
            // Muzzle flash: a light that fades and removes itself.
            GameObject flash = Make("flash", go.transform);
            Add<Light>(flash);
            Add<HyperbitArsenal.HyperbitLightFade>(flash).life = 0.1f;
        }
        return bullet;
    }

    /// <summary>
    /// A weapon lying on the ground: child 0 the visual, child 1 the glow ("sang"), the muzzle, and for guns the
    /// shot prefab and the muzzle particles; the laser holds its beam (a Bullet that stays) instead.
    /// </summary>
    static Weapon BuildWeapon(string name, Transform parent, int id, WEAPON_TYPE type, GUN_TYPE gun, int damage, float delay, float range, Bullet bullet)
    {
        GameObject go = Make(name, parent);
        Weapon w = Add<Weapon>(go);
        w.rigidBody = go.GetComponent<Rigidbody>();
        Add<BoxCollider>(go).size = new Vector3(2, 0.4f, 0.4f);
        Add<AudioSource>(go);
        w.id = id;
        w.type = type;
        w.gType = gun;
        w.damage = damage;
        w.attackDelay = delay;
        w.preferedRange = range;
        w.maxRounds = 15;
        // Melee weapons get no recoil and ranged ones 5; every weapon gets maxRounds 15.
        w.recoilForce = type == WEAPON_TYPE.MELEE ? 0 : 5;
        w.AttackClip = new AudioClip(name + "Attack");
        Part<SpriteRenderer>("visual", go.transform);
        w.sang = Make("sang", go.transform);
        Add<SpriteRenderer>(w.sang);
        // The collider is 2 long and centred, so it reaches x 1; the muzzle sits just beyond, at
        // (1.1, 0.1).
        w.muzzleTransform = Make("muzzle", go.transform, 1.1f, 0.1f).transform;
        // Melee weapons never store the bullet argument, whatever is passed.
        if (type == WEAPON_TYPE.RANGED)
        {
            w.bulletPrefab = bullet;
            w.particle = Part<ParticleSystem>("fx", w.muzzleTransform);
        }
        // The beam's collider is 15 long and centred 7.5 ahead, so it spans from the muzzle out to
        // 15 units. It is kinematic so physics doesn't move it, and hidden at build. Because the
        // laser is also ranged, it gets the bullet argument and muzzle particles too.
        if (gun == GUN_TYPE.LASER)
        {
            w.laser = Part<Laser>("laser", w.muzzleTransform);
            w.bulletAttach = BuildBullet("LaserBeam", w.laser.transform, false);
            w.bulletAttach.transform.localPosition = new Vector3(7.5f, 0, 0);
            w.bulletAttach.GetComponent<BoxCollider>().size = new Vector3(15, 0.3f, 0.3f);
            w.bulletAttach.GetComponent<Rigidbody>().isKinematic = true;
            w.bulletAttach.gameObject.SetActive(false);
            w.laser.beam = w.bulletAttach.gameObject;
        }
        return w;
    }

    static SupplyBox BuildSupplyBox(Transform parent)
    {
        GameObject go = Make("SupplyBox", parent);
        // The box sits on SupplyBoxLayer, the same layer the gameplay scene turns into
        // gc.supplyBoxMask.
        go.layer = SupplyBoxLayer;
        Add<SpriteRenderer>(go);
        Add<Rigidbody>(go);
        Add<BoxCollider>(go).size = new Vector3(1.5f, 1.5f, 1.5f);
        SupplyBox box = Add<SupplyBox>(go);
        box.weaponIcon = Make("weaponIcon", go.transform);
        box.boosterIcon = Make("boosterIcon", go.transform);
        Add<SpriteRenderer>(box.weaponIcon);
        Add<SpriteRenderer>(box.boosterIcon);
        return box;
    }

    static GameObject Particle(string name, Transform parent, bool sprite)
    {
        GameObject go = Make(name, parent);
        Add<ParticleSystem>(go);
        // Of the two callers, only the hit particle asks for a SpriteRenderer.
        if (sprite) Add<SpriteRenderer>(go);
        return go;
    }

    static GameParticlesManager ParticlesManager(Transform prefabs)
    {
        GameParticlesManager manager = Add<GameParticlesManager>(Make("GameParticlesManager"));
        manager.runParticlePrefab = Particle("RunParticle", prefabs, false);
        manager.hitParticlePrefab = Particle("HitParticle", prefabs, true);
        return manager;
    }

    /// <summary>
    /// A map: spawn points for players near x 0, bots 15 and 25 units out, weapons between, and a layout
    /// (grounds on the ground layer) that tweenerP slides up into place and down out of it.
    /// </summary>
    static MapPrefab BuildMap(Transform parent, int id, int world)
    {
        GameObject go = Make("Map" + id, parent);
        MapPrefab map = Add<MapPrefab>(go);
        map.prefabID = id;
        map.prefabWorld = world;
        // Names use the list count before each add: playerSpawn0 at x -1 and playerSpawn1 at 1.
        // Likewise botSpawn0 to botSpawn3 are at -15, 15, -25 and 25, all at y 1.
        foreach (float x in new[] { -1f, 1f }) map.playerSpawnPosition.Add(Make("playerSpawn" + map.playerSpawnPosition.Count, go.transform, x, 1).transform);
        foreach (float x in new[] { -15f, 15f, -25f, 25f }) map.botSpawnPosition.Add(Make("botSpawn" + map.botSpawnPosition.Count, go.transform, x, 1).transform);
        // On map 1, the weapon spawns at x 8 and 20 are raised to y 6.5; all others sit at y 1.
        foreach (float x in new[] { -8f, 8f, -20f, 20f }) map.weaponsSpawnPosition.Add(Make("weaponSpawn" + map.weaponsSpawnPosition.Count, go.transform, x, id == 1 && x > 0 ? 6.5f : 1).transform);

        GameObject layout = Make("layout", go.transform);
        map.tweenerP = Add<TweenPosition>(layout);
        // The layout starts 30 units below its rest position and slides to it over 0.5 s once
        // enabled.
        map.tweenerP.from = new Vector3(0, -30, 0);
        map.tweenerP.to = Vector3.zero;
        map.tweenerP.duration = 0.5f;
        map.tweenerP.enabled = false;
        Part<SpriteRenderer>("art", layout.transform);
        GroundBox("ground", layout.transform, 0, -1, 60);
        // Map 1 adds ground2 at (14, 5) and a Damage-tagged 1×4×1 trap at (-8, 7). Map 2 adds
        // grounds at x -14 and 14 on y 5, plus water at y -4. Any other id keeps only the base
        // ground.
        if (id == 1)
        {
            GroundBox("ground2", layout.transform, 14, 5, 12);
            GameObject trap = Make("caugai", layout.transform, -8, 7);
            trap.tag = "Damage";
            Add<BoxCollider>(trap).size = new Vector3(1, 4, 1);
            Add<CauGai>(trap);
        }
        else if (id == 2)
        {
            GroundBox("ground2", layout.transform, -14, 5, 10);
            GroundBox("ground3", layout.transform, 14, 5, 10);
            GameObject water = Make("water", layout.transform, 0, -4);
            Add<SpriteRenderer>(water);
            Add<WaterUpDown>(water);
        }
        return map;
    }

    static WorldItem BuildWorldItem(Transform parent)
    {
        GameObject go = Make("WorldItem", parent);
        WorldItem item = Add<WorldItem>(go);
        // The 300×400 collider gives the drag scroll view an area to catch drags across the whole
        // item.
        Add<BoxCollider>(go).size = new Vector3(300, 400, 1);
        item.dragger = Add<UIDragScrollView>(go);
        item.sprWorld = Part<UISprite>("sprWorld", go.transform);
        item.lbName = Label("lbName", go.transform);
        item.lbStar = Label("lbStar", go.transform);
        item.locker = Make("locker", go.transform);
        // The price and trial labels are children of locker, so hiding locker hides both.
        item.lbprice = Label("lbprice", item.locker.transform);
        item.lbfreetryworld = Label("lbfreetryworld", item.locker.transform);
        return item;
    }

    static NGUIFlyingText BuildFlyingText(Transform parent)
    {
        NGUIFlyingText fly = Part<NGUIFlyingText>("FlyingText", parent);
        fly.lbCoin = Label("lbFlyingCoin", fly.transform);
        return fly;
    }
}
