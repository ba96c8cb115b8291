using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds weapon, projectile and effect prefabs as the game's prefabs hold them (built
// inactive, then registered, so Instantiate gives live copies).
public static class Weapons
{
    static int count;

    public static GameObject Register(GameObject go, string path = null)
    {
        Resources.Register(path ?? "Prefabs/" + go.name + ++count, go);
        return go;
    }

    public static GameObject New(string name, params Type[] parts)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in parts) go.AddComponent(t);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 at = default, params Type[] parts)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = at;
        foreach (Type t in parts) go.AddComponent(t);
        return go;
    }

    public static GameObject Effect(string name) => Register(New(name));

    // Clips of two frames at 10 fps; a name ending in ! plays once (0.2 s) and raises AnimationCompleted.
    public static tk2dSpriteAnimation Clips(params string[] names)
    {
        var lib = New("Clips").AddComponent<tk2dSpriteAnimation>();
        lib.clips = Array.ConvertAll(names, n => new tk2dSpriteAnimationClip
        {
            name = n.TrimEnd('!'), fps = 10,
            wrapMode = n.EndsWith("!") ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop,
            frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { spriteId = 1 } }
        });
        Register(lib.gameObject);
        return lib;
    }

    // A projectile on the Weapon layer: its sprite, a rigidbody, a small trigger, a tinted child sprite, its death particle.
    public static T Projectile<T>(string name = "Bullet", Action<T> setup = null, Type collider = null) where T : Projectile
    {
        GameObject go = New(name, typeof(Rigidbody2D), typeof(tk2dSprite));
        go.layer = Fighters.WeaponLayer;
        var col = (Collider2D)go.AddComponent(collider ?? typeof(BoxCollider2D));
        col.isTrigger = true;
        if (col is BoxCollider2D box) box.size = new Vector2(.05f, .05f);
        else ((CircleCollider2D)col).radius = .025f;
        Child(go, "Sprite", default, typeof(tk2dSprite));
        var p = go.AddComponent<T>();
        p.Speed = 4;
        Fighters.Set(p, "BulletDeathParticle", Effect(name + "Death"));
        setup?.Invoke(p);
        Register(go);
        return p;
    }

    public static Projectile Bullet(Action<Projectile> setup = null) => Projectile("Bullet", setup);

    // Makes go a weapon of type T: its sprite and "<name>_Fire"/"<name>_Idle" clips, WeaponAnimator,
    // the hit collector, and a muzzle that is ShootLocations[0] and ProjSpawnPoint.
    public static T Arm<T>(GameObject go, string name, Action<T> setup = null) where T : Weapon
    {
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dSpriteAnimator>().Library = Clips(name + "_Fire!", name + "_Idle");
        Fighters.Set(go.AddComponent<WeaponAnimator>(), "WeaponName", name);
        var w = go.AddComponent<T>();
        w.CollectorToSpawn = Register(New("HitTargetCollector", typeof(HitTargetCollector))).GetComponent<HitTargetCollector>();
        w.ProjSpawnPoint = Child(go, "Muzzle", new Vector3(.05f, 0));
        w.ShootLocations = new[] { w.ProjSpawnPoint };
        w.iAmmo = -1;
        w.iNumberOfAttacks = w.iBulletsPerAttack = 1;
        w.Speed = .1f;
        w.Cooldown = .3f;
        w.fDelayBetweenAttacks = .05f;
        w.Damage = w.Knockback = 2;
        setup?.Invoke(w);
        return w;
    }

    public static T Gun<T>(string name, Action<T> setup = null) where T : Weapon
    {
        T w = Arm(New(name), name, setup);
        Register(w.gameObject);
        return w;
    }

    // Extra muzzles, 0.1 apart in y.
    public static GameObject[] Muzzles(Weapon w, int n) =>
        w.ShootLocations = Enumerable.Range(0, n).Select(i => Child(w.gameObject, "Muzzle", new Vector3(.05f, .1f * i))).ToArray();

    public static RangedWeapon Ranged(Action<RangedWeapon> setup = null, Projectile bullet = null, string name = "Pistol") => Gun<RangedWeapon>(name, w =>
    {
        w.ProjectileList = new[] { (bullet ?? Bullet()).gameObject };
        setup?.Invoke(w);
    });

    // A beam weapon: its line and end-particle prefabs, 3 long, hitting players and Default-layer things.
    public static T Beam<T>(Action<T> setup = null) where T : Weapon => Gun<T>("Laser", w =>
    {
        Fighters.Set(w, "BeamParticle", Register(New("BeamLine", typeof(LineRenderer))));
        Fighters.Set(w, "BeamEndParticle", Effect("BeamEnd"));
        Fighters.Set(w, "fBeamLength", 3f);
        Fighters.Set(w, "fBeamPlayTime", .2f);
        Fighters.Set(w, "iNumberOfHitsPerBeam", -1);
        Fighters.Set(w, "BeamHitLayerMask", (LayerMask)(1 | 1 << Fighters.PlayerLayer));
        setup?.Invoke(w);
    });

    // The special portrait FireSpecial shows; its run (pausing, camera) is the specials issue's, so
    // here it holds still.
    public static void Portrait()
    {
        GameObject go = New("SpecialPortrait");
        var p = Child(go, "Portrait", default, typeof(RectTransform)).AddComponent<SpecialPortraitBehavior>();
        p.bg = Child(go, "Bg", default, typeof(Image)).GetComponent<Image>();
        p.attackingCharacter = Child(go, "Character", default, typeof(Image)).GetComponent<Image>();
        p.enabled = false;
        Register(go, "UI/SpecialPortrait");
    }
}

// A user on pad 0 at x = 0 holding a weapon, and a target fighter on pad 1 (at x = 1 by default).
public abstract class DuelTest : EngineTest
{
    protected KOpController user, target;

    protected void Duel(Component weapon, Action<GameObject> setup = null, float targetX = 1, Type movement = null)
    {
        Fighters.Floor();
        user = Fighters.Build(weapon: weapon.gameObject, movement: movement, setup: setup);
        if (!float.IsNaN(targetX)) target = Fighters.Target(x: targetX);
        Pad.Release(0);
        Pad.Release(1);
        Step(3);
    }

    protected Weapon Held => user.CurrentWep.GetComponent<Weapon>();

    protected static void Fire(float rx = 1, float ry = 0) => Pad.Set(0, Pad.State(rt: 1, rx: rx, ry: ry));
    protected static void Tap() { Fire(); Step(); Pad.Release(0); }
    protected static void Charge(float seconds) { Fire(); StepSeconds(seconds); Pad.Release(0); Step(); }

    protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    protected static GameObject[] Named(string name) => All<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();

    // A small collider at `at` with the given parts.
    protected static GameObject Thing(string name, Vector3 at, params Type[] parts)
    {
        var go = new GameObject(name, typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().size = new Vector2(.1f, .1f);
        go.transform.position = at;
        foreach (Type t in parts) go.AddComponent(t);
        return go;
    }

    // Hits send OnTakeDamage to what they touch; a fighter has no receiver, which Unity logs.
    protected static void OnlyUnreceivedDamage() =>
        Xunit.Assert.All(Debug.Errors, e => Xunit.Assert.Equal("SendMessage OnTakeDamage has no receiver!", e));
}
