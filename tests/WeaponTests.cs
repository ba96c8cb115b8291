using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// Issue 5: weapons and projectiles. The user is on pad 0 at x = 0, the target on pad 1 at x = 1.
public class WeaponTests : EngineTest
{
    KOpController user, target;

    void Duel(Component weapon, System.Action<GameObject> setup = null, float targetX = 1, System.Type movement = null)
    {
        Fighters.Floor();
        user = Fighters.Build(weapon: weapon.gameObject, movement: movement, setup: go => { Weapons.Voices(go); setup?.Invoke(go); });
        if (!float.IsNaN(targetX)) target = Fighters.Target(x: targetX);
        Pad.Release(0);
        Pad.Release(1);
        Step(3);
    }

    Weapon Held => user.CurrentWep.GetComponent<Weapon>();

    static void Fire(float rx = 1, float ry = 0) => Pad.Set(0, Pad.State(rt: 1, rx: rx, ry: ry));
    static void Tap() { Fire(); Step(); Pad.Release(0); }
    static void Charge(float seconds) { Fire(); StepSeconds(seconds); Pad.Release(0); Step(); }
    static void Ultimate() { Pad.Set(0, Pad.State(x: true)); Step(); Pad.Release(0); Step(); }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    static GameObject[] Named(string name) => All<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();

    // Hits send OnTakeDamage to what they touch; a fighter has no receiver, which Unity logs.
    static void OnlyUnreceivedDamage() => Assert.All(Debug.Errors, e => Assert.Equal("SendMessage OnTakeDamage has no receiver!", e));

    [Fact]
    public void AttackSwingsAndHoldsUntilCooldown()
    {
        var sprite = new Sprite();
        Duel(Weapons.Ranged(w => { w.iAmmo = 5; w.wepsprite = sprite; }), targetX: float.NaN);
        Weapon w = Held;
        Fire();
        Step();
        SpriteRenderer swing = user.GetComponentInChildren<SpriteRenderer>();
        Assert.Same(sprite, swing.sprite);
        Assert.Same(user.transform, swing.transform.parent);
        Assert.Single(All<HitTargetCollector>());
        Assert.True(w.Attacking);
        Assert.Equal((.25f, .25f), GamePad.Vibration(PlayerIndex.One));
        Vector3 start = swing.transform.localPosition;
        StepSeconds(.2f);
        Assert.NotEqual(start, swing.transform.localPosition);
        Assert.True(w.Attacking);
        Assert.Equal(4, w.iAmmo);
        Assert.Single(All<HitTargetCollector>());
        Assert.Equal(2, w.SpawnedCollector.TotalPossibleHits);
        StepSeconds(.15f);
        Assert.False(swing);
        Assert.Equal(3, w.iAmmo);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ChargeGrowsWhileHeldAndStopsAtMax()
    {
        Duel(Weapons.Gun<RangedChargeWeapon>("Charger", w =>
        {
            w.bFireOnTriggerRelease = true;
            w.iChargeRate = 2;
            w.iChargeMax = 1;
            w.Projectile = Weapons.Bullet().gameObject;
        }), targetX: float.NaN);
        Fire();
        StepSeconds(.25f);
        Assert.InRange(Held.GetandIncreaseChargeNumber(), .4f, .6f);
        Assert.False(Held.MaxCharge);
        Assert.Equal((0f, 0f), GamePad.Vibration(PlayerIndex.One));
        while (!Held.MaxCharge) Step();
        Assert.Equal((.15f, .15f), GamePad.Vibration(PlayerIndex.One));
        StepSeconds(.2f);
        Assert.Equal(1, Held.GetandIncreaseChargeNumber());
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void RangedFireSpendsAmmoFiresVolleysAndEmptyGoesBackToPrimary()
    {
        RangedWeapon gun = Weapons.Ranged(w =>
        {
            w.iAmmo = 2;
            w.iNumberOfAttacks = w.iBulletsPerAttack = 2;
            Weapons.Muzzles(w, 2);
        });
        Duel(Weapons.Ranged(name: "Primary"), targetX: float.NaN);
        user.EquipWeapon(gun.gameObject);
        Step();
        Fire(.6f, .8f);
        Step();
        Pad.Set(0, Pad.State(rx: .6f, ry: .8f));
        Assert.Equal(1, Held.iAmmo);
        Step();
        Assert.Equal(Held.ShootLocations.Select(l => l.transform.position), All<Projectile>().Select(p => p.transform.position));
        StepSeconds(.1f);
        Projectile[] shots = All<Projectile>();
        Assert.Equal(4, shots.Length);
        Assert.All(shots, p => Assert.True((p.GetComponent<Rigidbody2D>().velocity - new Vector2(2.4f, 3.2f)).magnitude < 1e-3f));

        Pad.Release(0);
        StepSeconds(.3f);
        Assert.Same(gun.gameObject, user.EquippedWeapon);
        Tap();
        Assert.Equal(0, Held.iAmmo);
        StepSeconds(.1f);
        Assert.Same(gun.gameObject, user.EquippedWeapon);
        StepSeconds(.3f);
        Assert.Same(user.PrimaryWeapon, user.EquippedWeapon);
        Tap();
        StepSeconds(.4f);
        Tap();
        Step();
        Assert.Equal(-3, Held.iAmmo);
        Assert.Same(user.PrimaryWeapon, user.EquippedWeapon);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ChargeAddsVolleysShotsDamageAndKnockbackAndAtMaxTheChildWeaponFires()
    {
        RangedWeapon cannon = Weapons.Ranged(bullet: Weapons.Projectile<Projectile>("Shell"), name: "Cannon");
        Duel(Weapons.Gun<RangedChargeWeapon>("Charger", w =>
        {
            w.bFireOnTriggerRelease = true;
            w.iChargeRate = 2;
            w.iChargeMax = 3;
            w.iAmmo = 5;
            w.bChargeAttacks = w.bChargeProjectiles = true;
            w.fChargeDamageBoost = 3;
            w.fKnockbackBoost = 1.5f;
            w.Projectile = Weapons.Bullet().gameObject;
            Weapons.Muzzles(w, 3);
            w.iChangeAtMaxCharge = 1;
            w.WeapChangeAtMaxCharge = cannon.gameObject;
        }), targetX: float.NaN);
        Fire();
        StepSeconds(.6f);
        float charge = Held.GetandIncreaseChargeNumber();
        Assert.InRange(charge, 1.05f, 1.5f);
        Pad.Release(0);
        StepSeconds(.12f);
        Projectile[] shots = All<Projectile>();
        Assert.Equal(4, shots.Length);
        Assert.All(shots, p => Assert.Equal(2 + 3 * charge / 3, p.fDamage, 3));
        Assert.All(shots, p => Assert.Equal(2 + 1.5f * charge / 3, p.fKnockback, 3));
        Assert.Equal(4, Held.iAmmo);

        StepSeconds(.5f);
        Charge(1.6f);
        Assert.Equal(Held.transform, Named("Cannon(Clone)").Single().transform.parent);
        StepSeconds(.05f);
        Assert.Single(Named("Shell(Clone)"));
        Assert.Equal(4, Held.iAmmo);
        Assert.False(Held.MaxCharge);
        Assert.Equal(0, Held.GetandIncreaseChargeNumber());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void BeamHitsTheTargetAndTheBlockBehindButNotItsUser()
    {
        // The beam starts inside its user.
        Duel(Weapons.Beam<BeamWeapon>(w => w.ProjSpawnPoint.transform.localPosition = new Vector3(-.1f, 0)));
        BlockBehavior block = Weapons.Block(new Vector3(2, .16f));
        Tap();
        StepSeconds(.05f);
        Assert.Equal(0, user.damage);
        Assert.Equal(2, target.damage);
        Assert.Equal(5, user.CurrentPoints);
        Assert.Equal(0, target.GetLAstHitIndex());
        Assert.Contains(RuntimeManager.Instances, i => i.AttachedTo == target.gameObject && i.Started);
        Assert.False(block);
        LineRenderer[] lines = Held.GetComponentsInChildren<LineRenderer>();
        Assert.NotEmpty(lines);
        Assert.All(lines, l => Assert.Equal(new Vector3(2, .16f), l.GetPosition(1)));
        StepSeconds(.2f);
        Assert.Empty(Held.GetComponentsInChildren<LineRenderer>());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DeflectorTakesTheBeamsOnlyHit()
    {
        Duel(Weapons.Beam<BeamWeapon>(w => Fighters.Set(w, "iNumberOfHitsPerBeam", 1)));
        var deflector = new GameObject("Deflector", typeof(BoxCollider2D), typeof(Deflector));
        deflector.GetComponent<BoxCollider2D>().size = new Vector2(.1f, .1f);
        deflector.transform.position = new Vector3(.5f, .16f);
        Tap();
        StepSeconds(.05f);
        Assert.Equal(0, target.damage);
        Assert.Equal(0, user.CurrentPoints);
        Assert.Equal(new Vector3(.5f, .16f), Held.GetComponentInChildren<LineRenderer>().GetPosition(1));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ChargedBeamScalesWithChargeAndHoldsItsUser()
    {
        Duel(Weapons.Beam<BeamChargeWeapon>(w =>
        {
            w.bFireOnTriggerRelease = true;
            w.iChargeRate = 4;
            w.iChargeMax = 2;
            w.bChargeAttacks = true;
            w.fChargeDamageBoost = 2;
            w.fKnockbackBoost = 1;
            w.fWinduptoAttack = w.fDelayBetweenAttacks = .1f;
            w.Cooldown = .5f;
        }));
        Charge(.7f);
        Assert.True(user.controls_frozen);
        Assert.Equal(0, user.gravity);
        StepSeconds(.1f);
        Assert.Equal(4, target.damage);
        StepSeconds(.3f);
        Assert.Equal(3, Named("BeamEnd(Clone)").Length);
        StepSeconds(.1f);
        Assert.False(user.controls_frozen);
        Assert.Equal(user.gravityDefault, user.gravity);
    }

    [Fact]
    public void ShotHitsAnotherFighterButNotItsOwner()
    {
        // The shot starts inside its owner.
        Duel(Weapons.Ranged(w => w.ProjSpawnPoint.transform.localPosition = new Vector3(-.1f, 0)));
        Tap();
        StepSeconds(.3f);
        Assert.Equal(0, user.damage);
        Assert.Equal(2, target.damage);
        Assert.Equal(5, user.CurrentPoints);
        Assert.Equal(0, target.GetLAstHitIndex());
        Assert.Empty(All<Projectile>());
        Assert.Single(Named("BulletDeath(Clone)"));
        float x = target.transform.position.x;
        StepSeconds(.1f);
        Assert.True(target.transform.position.x > x);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void ShotBreaksABlockAndAnIceShotFreezes()
    {
        Projectile ice = Weapons.Projectile<Projectile>("Ice", p =>
        {
            Fighters.Set(p, "InflictsFreeze", true);
            p.fStunDuration = .5f;
        });
        Duel(Weapons.Ranged());
        BlockBehavior block = Weapons.Block(new Vector3(.6f, .16f));
        Tap();
        StepSeconds(.2f);
        Assert.False(block);
        Assert.Equal(0, target.damage);
        Assert.Single(Named("BulletDeath(Clone)"));

        user.EquipWeapon(Weapons.Ranged(w => w.Damage = w.Knockback = 0, ice).gameObject);
        Step();
        Tap();
        StepSeconds(.3f);
        Assert.True(target.controls_frozen);
        Assert.Equal(StatusEffect.Frozen, target.curStatusEffect);
        Assert.Equal(target.transform, Named("Ice_StatusEffect(Clone)").Single().transform.parent);
        Assert.Equal(0, target.damage);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void BouncingShotTurnsOffABlockAndDiesOnTime()
    {
        Duel(Weapons.Ranged(bullet: Weapons.Bullet(p =>
        {
            p.iNumberofCollisions = 3;
            p.BounceForce = 4;
            p.fTimedDeath = .6f;
        })), targetX: float.NaN);
        BlockBehavior block = Weapons.Block(new Vector3(1, .16f), hp: 2);
        Tap();
        StepSeconds(.3f);
        Projectile shot = All<Projectile>().Single();
        Assert.Equal(new Vector2(-4, 0), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(2, shot.iNumberofCollisions);
        Assert.False(block);
        StepSeconds(.35f);
        Assert.False(shot);
        Assert.Equal(0, user.damage);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void BoomerangTurnsOnItsFirstHitAndEndsAtItsOwner()
    {
        Duel(Weapons.Ranged(bullet: Weapons.Bullet(p => p.Boomerang = true)));
        Tap();
        StepSeconds(.25f);
        Projectile shot = All<Projectile>().Single();
        Assert.Equal(2, target.damage);
        Assert.Equal(1, shot.fKnockback);
        float far = shot.transform.position.x;
        StepSeconds(.05f);
        Assert.True(shot.transform.position.x < far);
        StepSeconds(.25f);
        Assert.False(shot);
        Assert.Equal(0, user.damage);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void EnemyReflectorSendsTheShotBackForItsOwner()
    {
        Duel(Weapons.Ranged());
        var mirror = new GameObject("Mirror", typeof(BoxCollider2D));
        mirror.GetComponent<BoxCollider2D>().size = new Vector2(.1f, .1f);
        mirror.transform.position = new Vector3(.6f, .16f);
        mirror.AddComponent<ReflectorScript>().User = target.gameObject;
        Tap();
        StepSeconds(.4f);
        Assert.Equal(2, user.damage);
        Assert.Equal(0, target.damage);
        Assert.Equal(5, target.CurrentPoints);
        Assert.Equal(0, user.CurrentPoints);
        Assert.Equal(1, user.GetLAstHitIndex());
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void InstaKillShotDropsTheTargetOffTheStage()
    {
        Duel(Weapons.Ranged(bullet: Weapons.Projectile<Projectile_InstaKill>("Sword")));
        Tap();
        StepSeconds(.3f);
        Assert.True(target.controls_frozen_perm);
        Assert.False(target.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0, (int)target.GetComponent<CharacterController2D1>().platformMask);
        Assert.Equal(0, target.GetLAstHitIndex());
        StepSeconds(.6f);
        Assert.True(target.transform.position.y < 0);
        OnlyUnreceivedDamage();
    }

    static MineLayerWeapon MineLayer() => Weapons.Gun<MineLayerWeapon>("MineLayer", w => w.ProjectileList = new[]
    {
        Weapons.Projectile<Projectile_Mines>("Mine", p =>
        {
            p.Speed = 2;
            p.fTimedDeath = .2f;
            p.MineLifeTime = 1;
            p.gameObject.AddComponent<tk2dSpriteAnimator>().Library = Weapons.Clips("Summon", "Idle");
            p.gameObject.AddComponent<FlickerScript>();
            Fighters.Set(p, "SummonAnimName", "Summon");
            Fighters.Set(p, "IdleAnimName", "Idle");
            Fighters.Set(p, "Drop", Weapons.Effect("MineDrop"));
        }).gameObject
    });

    [Fact]
    public void MineStopsIsKeptFlickersAndExpiresIntoItsDrop()
    {
        Duel(MineLayer(), targetX: float.NaN);
        var layer = (MineLayerWeapon)Held;
        Tap();
        StepSeconds(.3f);
        Projectile_Mines mine = All<Projectile_Mines>().Single();
        Assert.Equal(Vector2.zero, mine.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new[] { mine.gameObject }, layer.Mines);
        var anim = mine.GetComponent<tk2dSpriteAnimator>();
        Assert.Equal("Summon", anim.CurrentClip.name);
        StepSeconds(.25f);
        Assert.Equal("Idle", anim.CurrentClip.name);
        Assert.Equal(1, mine.GetComponent<tk2dSprite>().color.a);
        StepSeconds(.5f);
        Assert.True(mine.GetComponent<tk2dSprite>().color.a < 1);
        StepSeconds(.3f);
        Assert.False(mine);
        Assert.Empty(layer.Mines);
        Assert.Single(Named("MineDrop(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void MineHitsTheFirstFighterToWalkIntoIt()
    {
        Duel(MineLayer(), targetX: 1.5f);
        Tap();
        StepSeconds(.3f);
        Projectile_Mines mine = All<Projectile_Mines>().Single();
        Pad.Set(1, Pad.State(lx: -1));
        StepSeconds(.6f);
        Assert.False(mine);
        Assert.Equal(2, target.damage);
        Assert.Equal(5, user.CurrentPoints);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void MaxChargePlacesTurretsThatFireWithTheirHolder()
    {
        Duel(Weapons.Gun<TurretWeapon>("TurretGun", w =>
        {
            w.bFireOnTriggerRelease = true;
            w.iChargeRate = 10;
            w.iChargeMax = 1;
            w.Turret = Weapons.Beam<BeamWeapon>().gameObject;
            w.iTotalTurrets = 1;
            w.TurretList = new List<GameObject>();
        }));
        var gun = (TurretWeapon)Held;
        Charge(.2f);
        GameObject first = gun.TurretList.Single();
        Assert.Same(gun.transform, first.transform.parent);
        Charge(.2f);
        Charge(.2f);
        // The count check is "<=", so it keeps iTotalTurrets + 1, replacing one from then on.
        Assert.Equal(2, gun.TurretList.Count);
        Assert.False(first);
        Tap();
        StepSeconds(.05f);
        Assert.Equal(2 * 2, target.damage);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UltimateTurretFiresWithItsHolderAndDiesAfterItsTimedLife()
    {
        TurretWeapon_Yoko ult = Weapons.Gun<TurretWeapon_Yoko>("Yoko", w =>
        {
            w.UltimateTurret = true;
            w.TimedLife = .5f;
            w.Cooldown = .1f;
            w.Turret = Weapons.Beam<BeamWeapon>(b => b.Damage = 3).gameObject;
            w.TurretList = new List<GameObject>();
        });
        Weapons.Portrait();
        Duel(Weapons.Beam<BeamWeapon>(), f => f.GetComponent<SpecialMove>().WeaponToUse = ult.gameObject);
        user.IncreasePoints(50);
        Ultimate();
        TurretWeapon_Yoko yoko = All<TurretWeapon_Yoko>().Single();
        Assert.Null(yoko.transform.parent);
        Assert.Single(yoko.TurretList);
        Assert.Equal(0, user.CurrentPoints);
        Tap();
        StepSeconds(.05f);
        Assert.Equal(2 + 3, target.damage);
        StepSeconds(.6f);
        Assert.False(yoko);
        Assert.Single(Named("Ninja_SmokeExplosion(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void CyclingWeaponTakesTurnsSlowsItsUserAndItsShotsDie()
    {
        Duel(Weapons.Gun<ProjectileCyclingWeapon>("Cycler", w =>
        {
            w.ProjectileList = new[] { Weapons.Projectile<Projectile>("Red").gameObject, Weapons.Projectile<Projectile>("Blue").gameObject };
            w.fWinduptoAttack = .1f;
            w.fSlowOnWindup = .5f;
            w.fSlowOnShoot = .25f;
            w.fSlowOnCooldown = .75f;
            w.Cooldown = .4f;
        }));
        float force = user.moveForce;
        Tap();
        Assert.Equal(force * .5f, user.moveForce, 4);
        StepSeconds(.12f);
        Assert.Single(Named("Red(Clone)"));
        Assert.Equal(force * .25f, user.moveForce, 4);
        StepSeconds(.1f);
        Assert.Equal(force * .75f, user.moveForce, 4);
        StepSeconds(.25f);
        Assert.Equal(force, user.moveForce, 4);
        Assert.Empty(Named("Red(Clone)"));
        Assert.Equal(2, target.damage);
        Tap();
        StepSeconds(.15f);
        Assert.Single(Named("Blue(Clone)"));
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void NinjaBombFromATeleportDiesOnItsTimer()
    {
        Weapons.Register(Weapons.Projectile<Projectile>("Dynomite", p =>
        {
            p.GetComponent<Rigidbody2D>().gravityScale = 0;
            p.fTimedDeath = .3f;
        }).gameObject, "Ninja_Dynomite");
        var cheeves = new GameObject("Steam").AddComponent<SteamCheeves>();
        Duel(Weapons.Ranged(), targetX: float.NaN, movement: typeof(NinjaSpecial));
        Pad.Set(0, Pad.State(a: true));
        Step(2);
        Random.InitState(9022); // its first three values are below 0.06: the bomb, not the decoy
        Pad.Release(0);
        Step();
        GameObject bomb = Named("Dynomite(Clone)").Single();
        Assert.True(cheeves.Cheeve_Bomb);
        StepSeconds(.35f);
        Assert.False(bomb);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SaitoGunsFireFromTheSpawnPointAndOnlyTheFirstLeavesReflectors()
    {
        Projectile orb = Weapons.Projectile<Projectile>("Orb", null, typeof(CircleCollider2D));
        GameObject mirror = Weapons.New("Mirror", typeof(BoxCollider2D), typeof(ReflectorScript));
        mirror.GetComponent<BoxCollider2D>().size = new Vector2(.05f, .05f);
        mirror.GetComponent<ReflectorScript>().TimedLife = .3f;
        Weapons.Register(mirror);
        SaitoGun saito = Weapons.Gun<SaitoGun>("Saito", w =>
        {
            w.Projectile = orb.gameObject;
            w.ReflectorToMake = mirror;
            w.iNumberOfAttacks = 2;
        });
        SaitoGunUlt ult = Weapons.Gun<SaitoGunUlt>("SaitoUlt", w =>
        {
            w.Projectile = orb.gameObject;
            w.iNumberOfAttacks = 2;
        });
        Duel(saito, targetX: float.NaN);
        Tap();
        Step();
        Vector3 spawn = Held.ProjSpawnPoint.transform.position;
        Assert.Equal(spawn, Named("Orb(Clone)").Single().transform.position);
        ReflectorScript left = All<ReflectorScript>().Single();
        Assert.Equal(spawn, left.transform.position);
        Assert.Same(user.gameObject, left.User);
        StepSeconds(.1f);
        Assert.Equal(2, Named("Orb(Clone)").Length);
        Assert.Equal(2, All<ReflectorScript>().Length);
        StepSeconds(.4f);
        Assert.Empty(All<ReflectorScript>());

        user.EquipWeapon(ult.gameObject);
        Step();
        Tap();
        StepSeconds(.1f);
        Assert.Equal(4, Named("Orb(Clone)").Length);
        Assert.Empty(All<ReflectorScript>());
        Assert.Equal(4, Held.SpawnedCollector.TotalPossibleHits);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SnowShooterFiresItsCloudsDownUntilItsTimerEnds()
    {
        GameObject snow = Weapons.New("Snow");
        var shooter = snow.AddComponent<SnowShooter>();
        shooter.FireRate = .1f;
        shooter.Timer = .5f;
        shooter.ChildWeaponArray = new[] { -1f, 1f }.Select(x => Weapons.Arm<RangedWeapon>(Weapons.Child(snow, "Cloud", new Vector3(x, 0)), "Cloud",
            w => w.ProjectileList = new[] { Weapons.Bullet().gameObject })).ToArray();
        Weapons.Register(snow);
        Weapons.Portrait();
        Duel(Weapons.Ranged(), f => f.GetComponent<SpecialMove>().WeaponToUse = snow, float.NaN);
        user.IncreasePoints(50);
        Ultimate();
        SnowShooter live = All<SnowShooter>().Single();
        Assert.Equal(user.CurrentWep.transform.position.y + 6, live.transform.position.y, 4);
        StepSeconds(.15f);
        Projectile[] flakes = All<Projectile>();
        Assert.Equal(2, flakes.Length);
        Assert.All(flakes, p => Assert.True(p.GetComponent<Rigidbody2D>().velocity.y < -3));
        Assert.Contains(RuntimeManager.Instances, i => i.Path == "event:/sfx/weapons/weapon_magicalGirl_ult" && i.Started);
        StepSeconds(.4f);
        Assert.False(live);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void PickupEquipsOnPickupPressThenHidesAndComesBack()
    {
        RangedWeapon shotgun = Weapons.Ranged(w => w.GetComponent<tk2dSprite>().spriteId = 7, name: "Shotgun");
        Duel(Weapons.Ranged(), f => f.AddComponent<Rigidbody2D>().isKinematic = true, float.NaN);
        var stand = new GameObject("WeaponPickup");
        stand.SetActive(false);
        stand.transform.position = user.transform.position;
        stand.AddComponent<BoxCollider2D>().isTrigger = true;
        stand.AddComponent<tk2dSprite>();
        var pickup = stand.AddComponent<WeaponPickup>();
        pickup.pickups = new[] { shotgun.gameObject };
        pickup.fRefreshRate = .5f;
        pickup.iNumberOfUses = 2;
        stand.SetActive(true);
        Step(2);
        Assert.Equal(7, stand.GetComponent<tk2dSprite>().spriteId);
        Assert.NotSame(shotgun.gameObject, user.EquippedWeapon);
        for (int use = 1; use <= 2; use++)
        {
            // The press lasts one frame and the trigger is read in the physics step: a frame of
            // one physics step sees it.
            Pad.Set(0, Pad.State(rb: true));
            Step(2, .02f);
            Pad.Release(0);
            Assert.Same(shotgun.gameObject, user.EquippedWeapon);
            Assert.False(stand.GetComponent<MeshRenderer>().enabled);
            user.EquipWeapon(user.PrimaryWeapon);
            StepSeconds(.55f);
            Assert.True(use == 1 ? stand.GetComponent<MeshRenderer>().enabled : !stand);
        }
    }

    [Fact]
    public void EquippingUpgradesTheWeaponAndPlaysTheAura()
    {
        RangedWeapon burst = Weapons.Ranged(w =>
        {
            w.iAmmo = 4;
            w.iNumberOfAttacks = 2;
        }, name: "Burst");
        Duel(Weapons.Ranged(), f =>
        {
            var mod = f.AddComponent<Weapon_Modification>();
            mod.DamageBoost = 1;
            mod.KnockbackBoost = 2;
            mod.AmmoBoost = 3;
            mod.NumberOfAttacksBoost = 1;
            var aura = Weapons.Child(f, "Aura", default, typeof(tk2dSprite)).AddComponent<tk2dSpriteAnimator>();
            aura.Library = Weapons.Clips("Aura");
            Fighters.Set(mod, "CosmoWepAuraAnimator", aura);
        }, float.NaN);
        Assert.Equal((3f, 4f, 2, 1), (Held.Damage, Held.Knockback, Held.iAmmo, Held.iNumberOfAttacks));
        Assert.Equal("Aura", user.transform.Find("Aura").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        user.EquipWeapon(burst.gameObject);
        Assert.Equal((3f, 4f, 7, 3), (Held.Damage, Held.Knockback, Held.iAmmo, Held.iNumberOfAttacks));
    }

    [Fact]
    public void WeaponPlaysFireThenIdleAndThrownWeaponsPlayTheArm()
    {
        RangedWeapon knife = Weapons.Ranged(w =>
        {
            w.gameObject.AddComponent<FlickerScript>();
            Fighters.Set(w.GetComponent<WeaponAnimator>(), "NoFireAnim", true);
            Fighters.Set(w.GetComponent<WeaponAnimator>(), "RequiresArmAnim", true);
        }, name: "Knife");
        Duel(Weapons.Ranged(), f => f.transform.Find("Arm").GetComponent<tk2dSpriteAnimator>().Library =
            Weapons.Clips("Arm_Fire", "Arm_Attack", "Arm_Idle"), float.NaN);
        var anim = user.CurrentWep.GetComponent<tk2dSpriteAnimator>();
        Tap();
        Step();
        Assert.Equal("Pistol_Fire", anim.CurrentClip.name);
        StepSeconds(.25f);
        Assert.Equal("Pistol_Idle", anim.CurrentClip.name);

        StepSeconds(.2f);
        user.EquipWeapon(knife.gameObject);
        var arm = user.GetArm().GetComponent<tk2dSpriteAnimator>();
        Step();
        Tap();
        Step();
        Assert.Equal("Arm_Fire", arm.CurrentClip.name);
        Assert.False(user.CurrentWep.GetComponent<MeshRenderer>().enabled);
        StepSeconds(.25f);
        Assert.Equal("Arm_Idle", arm.CurrentClip.name);
        Assert.True(user.CurrentWep.GetComponent<MeshRenderer>().enabled);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void CardGlidesToItsPlaceWithItsColliderOff()
    {
        GameObject card = Weapons.New("CardBlock", typeof(BoxCollider2D), typeof(tk2dTiledSprite), typeof(ParticleSpawner), typeof(BlockBehavior), typeof(CardBehavior));
        card.GetComponent<BlockBehavior>().chosenBlockType = BlockType.Card;
        Weapons.Register(card);
        var c = (GameObject)Object.Instantiate(card, new Vector3(0, 1), Quaternion.identity);
        Vector3 end = new Vector3(-.24f, .52f);
        c.GetComponent<CardBehavior>().finalPos = end;
        StepSeconds(.08f);
        Assert.False(c.GetComponent<BoxCollider2D>().enabled);
        Assert.InRange(c.transform.position.y, .6f, .95f);
        StepSeconds(.1f);
        Assert.Equal(end, c.transform.position);
        Assert.True(c.GetComponent<BoxCollider2D>().enabled);
    }
}
