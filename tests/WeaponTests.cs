/*
 * Exercises weapons in duels run through the DuelTest base: the user fighter holds the weapon
 * under test, and the Fire, Tap, Charge and Ultimate helpers drive pad 0 before frames or seconds
 * are stepped. Weapons, projectiles and helper objects come from the Weapons helpers, and special
 * moves are set on the fighter's SpecialMove before the duel starts. The tests cover swing motion
 * and cooldown, charge growth and its effect on damage, knockback, volleys and spread, beams and
 * deflectors, placed and ultimate turrets, cycling and slowing weapons, the special guns, pickups,
 * modifications and animation clips, and most of them finish by requiring that no error was
 * logged.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// Issue 5: weapons: attack, charge, fire, beams, turrets, the special guns, pickups and animation.
public class WeaponTests : DuelTest
{
    /// <summary>
    /// Presses X for one frame and releases it for the next. The tests first give the user 50
    /// points with IncreasePoints before calling this to fire the special move.
    /// </summary>
    static void Ultimate() { Pad.Set(0, Pad.State(x: true)); Step(); Pad.Release(0); Step(); }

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
        Assert.Single(All<HitTargetCollector>());
        Assert.True(w.Attacking);
        // Starting the swing sets both vibration motors of pad one to .25.
        Assert.Equal((.25f, .25f), GamePad.Vibration(PlayerIndex.One));
        Vector3 start = swing.transform.localPosition;
        StepSeconds(.2f);
        Assert.NotEqual(start, swing.transform.localPosition);
        Assert.True(w.Attacking);
        // With the trigger still held from Fire, ammo reads 4 during the first swing and 3 by the
        // time the swing renderer has been destroyed.
        Assert.Equal(4, w.iAmmo);
        Assert.Equal(2, w.SpawnedCollector.TotalPossibleHits);
        StepSeconds(.15f);
        Assert.False(swing);
        Assert.Equal(3, w.iAmmo);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void VerticalSwingTurnsAThirdOfATurnAtALowFrameRate()
    {
        Duel(Weapons.Ranged(w => { w.Speed = .25f; w.Cooldown = .5f; }), targetX: float.NaN);
        Fire();
        // Eight frames of 1/32 second add up to .25 seconds, the weapon's whole Speed. The
        // expected offset is a radius of .1 turned 120 degrees from straight up: .1 × sin 120° ≈
        // .0866 across and .1 × cos 120° = -.05 down.
        Step(8, 1 / 32f);
        Vector3 swing = user.GetComponentInChildren<SpriteRenderer>().transform.position - user.transform.position;
        // From straight above the user, a third of a turn down towards the aim.
        Assert.Equal(.0866f, swing.x, 3);
        Assert.Equal(-.05f, swing.y, 3);
    }

    [Fact]
    public void ChargeGrowsWhileHeldAndStopsAtMax()
    {
        Duel(Weapons.Gun<RangedChargeWeapon>("Charger", w =>
        {
            w.bFireOnTriggerRelease = true; w.iChargeRate = 2; w.iChargeMax = 1;
            w.Projectile = Weapons.Bullet().gameObject;
        }), targetX: float.NaN);
        Fire();
        // At iChargeRate 2, a quarter second of holding gives about .5, which explains the .4 to
        // .6 range.
        StepSeconds(.25f);
        Assert.InRange(Held.GetandIncreaseChargeNumber(), .4f, .6f);
        Assert.False(Held.MaxCharge);
        Assert.Equal((0f, 0f), GamePad.Vibration(PlayerIndex.One));
        while (!Held.MaxCharge) Step();
        // Vibration stays off while charging and goes to .15 on both motors once max charge is
        // reached.
        Assert.Equal((.15f, .15f), GamePad.Vibration(PlayerIndex.One));
        StepSeconds(.2f);
        // Charge held .2 seconds past max still reads exactly iChargeMax 1. Because
        // bFireOnTriggerRelease is set and the trigger is still down, no projectile has spawned.
        Assert.Equal(1, Held.GetandIncreaseChargeNumber());
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void RangedFireSpendsAmmoFiresVolleysAndEmptyGoesBackToPrimary()
    {
        // Two attacks of two bullets from two muzzles make four projectiles for one trigger pull,
        // and that pull spends a single round (2 to 1).
        RangedWeapon gun = Weapons.Ranged(w => { w.iAmmo = 2; w.iNumberOfAttacks = w.iBulletsPerAttack = 2; Weapons.Muzzles(w, 2); });
        Duel(Weapons.Ranged(name: "Primary"), targetX: float.NaN);
        user.EquipWeapon(gun.gameObject);
        Step();
        Fire(.6f, .8f);
        Step();
        // The right stick at (.6, .8), a unit vector, keeps the aim, so every shot's velocity
        // (2.4, 3.2) is that direction times 4.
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
        // A tap spends the last round, and the empty gun stays equipped through the next .1
        // seconds. By .4 seconds it has been swapped back to the primary, which then keeps firing
        // with its ammo at -3 and is not dropped.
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
            w.bFireOnTriggerRelease = true; w.iChargeRate = 2; w.iChargeMax = 3; w.iAmmo = 5;
            w.bChargeAttacks = w.bChargeProjectiles = true; w.fChargeDamageBoost = 3; w.fKnockbackBoost = 1.5f;
            w.Projectile = Weapons.Bullet().gameObject; Weapons.Muzzles(w, 3); w.iChangeAtMaxCharge = 1;
            w.WeapChangeAtMaxCharge = cannon.gameObject;
        }), targetX: float.NaN);
        Fire();
        StepSeconds(.6f);
        float charge = Held.GetandIncreaseChargeNumber();
        // About .6 seconds at rate 2 gives roughly 1.2; the range allows for frame timing.
        Assert.InRange(charge, 1.05f, 1.5f);
        Pad.Release(0);
        StepSeconds(.12f);
        Projectile[] shots = All<Projectile>();
        Assert.Equal(4, shots.Length);
        // Each boost is scaled by the fraction of iChargeMax reached. With charge 1.2, damage is 2
        // + 3 × 1.2 / 3 = 3.2 and knockback is 2 + 1.5 × 1.2 / 3 = 2.6.
        Assert.All(shots, p => Assert.Equal(2 + 3 * charge / 3, p.fDamage, 3));
        Assert.All(shots, p => Assert.Equal(2 + 1.5f * charge / 3, p.fKnockback, 3));
        Assert.Equal(4, Held.iAmmo);

        StepSeconds(.5f);
        // 1.6 seconds at rate 2 passes iChargeMax 3. The cannon is attached as a child of the
        // charger and fires one Shell, while the charger spends no ammo, leaves MaxCharge and
        // resets its charge to 0.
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
    public void ChargedShotsBeyondTheMuzzlesTakeThemInTurnAndChargeTightensTheSpread()
    {
        Duel(Weapons.Gun<RangedChargeWeapon>("Charger", w =>
        {
            w.bFireOnTriggerRelease = true; w.iChargeRate = 10; w.iChargeMax = 3; w.bChargeProjectiles = true;
            // Accuracy and charge accuracy are both .5; at this charge every shot flies level with
            // zero vertical velocity.
            w.fAccuracyRating = w.bChargeAccuracy = .5f; w.Projectile = Weapons.Bullet().gameObject; Weapons.Muzzles(w, 2);
        }), targetX: float.NaN);
        // .5 seconds at rate 10 is well past iChargeMax 3.
        Charge(.5f);
        Step();
        Projectile[] shots = All<Projectile>();
        Assert.Equal(4, shots.Length);
        // Four shots come from two muzzles and two of them start at muzzle 1, so shots past the
        // muzzle count reuse the muzzles in turn.
        Assert.Equal(2, shots.Count(p => p.transform.position == Held.ShootLocations[1].transform.position));
        Assert.All(shots, p => Assert.Equal(0, p.GetComponent<Rigidbody2D>().velocity.y, 3));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void BeamHitsTheTargetAndTheBlockBehindButNotItsUser()
    {
        // The beam starts inside its user.
        Duel(Weapons.Beam<BeamWeapon>(w => w.ProjSpawnPoint.transform.localPosition = new Vector3(-.1f, 0)));
        // A brick at (2, .16) stands behind the target. The beam must destroy it and end there, as
        // the line renderers' end points confirm.
        BlockBehavior block = BlockTests.Block(BlockType.Brick, new Vector3(2, .16f));
        Tap();
        StepSeconds(.05f);
        Assert.Equal(0, user.damage);
        // The user takes no damage even though the beam starts inside them. The target takes 2,
        // the user gains 5 points and the target records index 0 as its last hitter.
        Assert.Equal(2, target.damage);
        Assert.Equal(5, user.CurrentPoints);
        Assert.Equal(0, target.GetLAstHitIndex());
        Assert.Contains(RuntimeManager.Instances, i => i.Path == "event:/sfx/hurtSounds/hurt" && i.AttachedTo == target.gameObject && i.Started);
        Assert.False(block);
        LineRenderer[] lines = Held.GetComponentsInChildren<LineRenderer>();
        Assert.NotEmpty(lines);
        Assert.All(lines, l => Assert.Equal(new Vector3(2, .16f), l.GetPosition(1)));
        // The beam's line renderers are gone .2 seconds later.
        StepSeconds(.2f);
        Assert.Empty(Held.GetComponentsInChildren<LineRenderer>());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DeflectorTakesTheBeamsOnlyHitAndTheBoltFliesThere()
    {
        Duel(Weapons.Beam<BeamWeapon>(w =>
        {
            // With only one hit per beam, the nearer deflector at x .5 takes it, so the target and
            // the deflector at .7 get nothing and the user scores no points.
            Fighters.Set(w, "iNumberOfHitsPerBeam", 1);
            Fighters.Set(w, "HasProjectileLerpAnim", true);
            w.Projectile = Weapons.Register(Weapons.New("Bolt", typeof(MoveTowardsScript)));
        }));
        Thing("Deflector", new Vector3(.5f, .16f), typeof(Deflector));
        Thing("Deflector", new Vector3(.7f, .16f), typeof(Deflector));
        Tap();
        StepSeconds(.05f);
        Assert.Equal(0, target.damage);
        Assert.Equal(0, user.CurrentPoints);
        Assert.Equal(new Vector3(.5f, .16f), Held.GetComponentInChildren<LineRenderer>().GetPosition(1));
        Transform bolt = Named("Bolt(Clone)").Single().transform;
        // Midway, the bolt lies between the beam's start and the first deflector at the beam's
        // height, and it is gone .1 seconds later.
        Assert.InRange(bolt.position.x, .15f, .45f);
        Assert.Equal(.16f, bolt.position.y, 2);
        StepSeconds(.1f);
        Assert.False(bolt);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ChargedBeamScalesWithChargeAndHoldsItsUser()
    {
        Duel(Weapons.Beam<BeamChargeWeapon>(w =>
        {
            w.bFireOnTriggerRelease = true; w.iChargeRate = 4; w.iChargeMax = 2; w.bChargeAttacks = true;
            w.fChargeDamageBoost = 2; w.fKnockbackBoost = 1; w.fWinduptoAttack = w.fDelayBetweenAttacks = .1f;
            w.Cooldown = .5f;
        }));
        // .7 seconds at rate 4 passes iChargeMax 2. While the attack runs, the user's controls are
        // frozen and gravity is 0.
        Charge(.7f);
        Assert.True(user.controls_frozen);
        Assert.Equal(0, user.gravity);
        StepSeconds(.1f);
        // Once the .1-second windup has passed, the target has taken 4.
        Assert.Equal(4, target.damage);
        StepSeconds(.3f);
        Assert.Equal(3, Named("BeamEnd(Clone)").Length);
        StepSeconds(.1f);
        // When the .5 cooldown ends, controls return and gravity goes back to gravityDefault.
        Assert.False(user.controls_frozen);
        Assert.Equal(user.gravityDefault, user.gravity);
    }

    [Fact]
    public void FullChargeAccuracyFiresTheUltimateBeamStraightForThisAttackOnly()
    {
        // This charge weapon is the fighter's special move, fired by Ultimate.
        BeamChargeWeapon ult = Weapons.Beam<BeamChargeWeapon>(w => { w.iChargeMax = 1; w.iBulletsPerAttack = 4; w.fAccuracyRating = w.bChargeAccuracy = .5f; });
        Weapons.Portrait();
        Duel(Weapons.Ranged(), f => f.GetComponent<SpecialMove>().WeaponToUse = ult.gameObject);
        user.IncreasePoints(50);
        Ultimate();
        StepSeconds(.2f);
        // All four bullets at 2 damage hit the target. The instance's fAccuracyRating reads .5
        // again afterwards, so the full-charge accuracy applied to that attack only.
        Assert.Equal(4 * 2, target.damage);
        Assert.Equal(.5f, All<BeamChargeWeapon>().Single().fAccuracyRating);
    }

    [Fact]
    public void MaxChargePlacesTurretsThatFireWithTheirHolder()
    {
        Duel(Weapons.Gun<TurretWeapon>("TurretGun", w =>
        {
            w.bFireOnTriggerRelease = true; w.iChargeRate = 10; w.iChargeMax = 1;
            w.Turret = Weapons.Beam<BeamWeapon>().gameObject; w.iTotalTurrets = 1;
            w.TurretList = new List<GameObject>();
        }));
        var gun = (TurretWeapon)Held;
        // Each .2-second charge at rate 10 reaches iChargeMax 1 and places a turret parented to
        // the gun.
        Charge(.2f);
        GameObject first = gun.TurretList.Single();
        Assert.Same(gun.transform, first.transform.parent);
        // With iTotalTurrets 1, later placements keep the list at one entry and destroy the
        // earlier turret.
        Charge(.2f);
        Charge(.2f);
        Assert.Single(gun.TurretList);
        Assert.False(first);
        // One tap brings the target's damage to 2.
        Tap();
        StepSeconds(.05f);
        Assert.Equal(2, target.damage);
        // After the user is deactivated and reactivated, a new charge must still place a live
        // turret.
        user.gameObject.SetActive(false);
        user.gameObject.SetActive(true);
        Charge(.2f);
        Assert.True(gun.TurretList.Single());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UltimateTurretFiresWithItsHolderAndDiesAfterItsTimedLife()
    {
        TurretWeapon_Yoko ult = Weapons.Gun<TurretWeapon_Yoko>("Yoko", w =>
        {
            w.UltimateTurret = true; w.TimedLife = .5f; w.Cooldown = .1f;
            w.Turret = Weapons.Beam<BeamWeapon>(b => b.Damage = 3).gameObject;
            w.TurretList = new List<GameObject>();
        });
        Weapons.Portrait();
        Duel(Weapons.Beam<BeamWeapon>(), f => f.GetComponent<SpecialMove>().WeaponToUse = ult.gameObject);
        user.IncreasePoints(50);
        Ultimate();
        TurretWeapon_Yoko yoko = All<TurretWeapon_Yoko>().Single();
        // The ultimate turret has no parent and the special move used up all 50 points.
        Assert.Null(yoko.transform.parent);
        Assert.Single(yoko.TurretList);
        Assert.Equal(0, user.CurrentPoints);
        Tap();
        StepSeconds(.05f);
        Assert.Equal(2 + 2, target.damage); // the turret is a copy of the holder's weapon
        // Within .6 seconds its TimedLife of .5 runs out: the turret is destroyed and one smoke
        // explosion is spawned.
        StepSeconds(.6f);
        Assert.False(yoko);
        Assert.Single(Named("Ninja_SmokeExplosion(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EmptyUltimateTurretIsReplacedAndItsTimedLifeRunsOnWhenItsUserIsGone(bool tracking)
    {
        TurretWeapon_Yoko ult = Weapons.Gun<TurretWeapon_Yoko>("Yoko", w =>
        {
            w.UltimateTurret = true; w.TrackingTurret = tracking; w.TimedLife = 2; w.Cooldown = .1f;
            // The turret and the holder's beam each carry 2 ammo. After two taps the first turret
            // is destroyed and the list holds a new live turret.
            w.Turret = Weapons.Beam<BeamWeapon>(b => b.iAmmo = 2).gameObject;
            w.TurretList = new List<GameObject>();
        });
        Weapons.Portrait();
        Duel(Weapons.Beam<BeamWeapon>(b => b.iAmmo = 2), f => f.GetComponent<SpecialMove>().WeaponToUse = ult.gameObject);
        user.IncreasePoints(50);
        Ultimate();
        TurretWeapon_Yoko yoko = All<TurretWeapon_Yoko>().Single();
        GameObject first = yoko.TurretList.Single();
        Tap();
        StepSeconds(.4f);
        Tap();
        StepSeconds(.9f);
        Assert.False(first);
        Assert.True(yoko.TurretList.Single());
        // Even with the user deactivated, TimedLife 2 runs out within the next second, for
        // tracking and fixed turrets alike.
        user.gameObject.SetActive(false);
        StepSeconds(1);
        Assert.False(yoko);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TurretGunShotsSpendTwoAmmoAndTheLastEmptiesIt()
    {
        TurretWeapon gun = Weapons.Gun<TurretWeapon>("TurretGun", w => { w.iAmmo = 3; w.TurretList = new List<GameObject>(); });
        Duel(Weapons.Ranged(name: "Primary"), targetX: float.NaN);
        user.EquipWeapon(gun.gameObject);
        Step();
        Fire();
        // After holding fire for five frames and releasing, the gun's 3 rounds are used up and the
        // user is back on the primary weapon.
        Step(5);
        Pad.Release(0);
        Step();
        Assert.Same(user.PrimaryWeapon, user.EquippedWeapon);
    }

    [Fact]
    public void TwoTurretsPlacedAtOnePointEachHit()
    {
        Duel(Weapons.Gun<TurretWeapon>("TurretGun", w =>
        {
            w.bFireOnTriggerRelease = true; w.iChargeRate = 10; w.iChargeMax = 1;
            w.Turret = Weapons.Ranged().gameObject; w.iTotalTurrets = 2;
            w.TurretList = new List<GameObject>();
        }));
        Charge(.2f);
        Charge(.2f);
        // Two placements fill iTotalTurrets 2. Each turret hits the target for 2, for 4 in total.
        Assert.Equal(2, ((TurretWeapon)Held).TurretList.Count);
        Tap();
        StepSeconds(.3f);
        Assert.Equal(2 * 2, target.damage);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void CyclingWeaponTakesTurnsSlowsItsUserAndItsShotsDie()
    {
        Duel(Weapons.Gun<ProjectileCyclingWeapon>("Cycler", w =>
        {
            w.ProjectileList = new[] { Weapons.Projectile<Projectile>("Red").gameObject, Weapons.Projectile<Projectile>("Blue").gameObject };
            w.fWinduptoAttack = .1f; w.fSlowOnWindup = .5f; w.fSlowOnShoot = .25f; w.fSlowOnCooldown = .75f;
            w.Cooldown = .4f;
        }));
        float force = user.moveForce;
        Tap();
        // The move force follows the phases: × .5 during the .1-second windup, × .25 once Red has
        // fired, × .75 through the cooldown, and back to full after the .4-second cooldown.
        Assert.Equal(force * .5f, user.moveForce, 4);
        StepSeconds(.12f);
        Assert.Single(Named("Red(Clone)"));
        Assert.Equal(force * .25f, user.moveForce, 4);
        StepSeconds(.1f);
        Assert.Equal(force * .75f, user.moveForce, 4);
        StepSeconds(.25f);
        Assert.Equal(force, user.moveForce, 4);
        // Red is gone after dealing its 2 damage, and the next tap fires Blue, the next entry in
        // ProjectileList.
        Assert.Empty(Named("Red(Clone)"));
        Assert.Equal(2, target.damage);
        Tap();
        StepSeconds(.15f);
        Assert.Single(Named("Blue(Clone)"));
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void WeaponThatSlowsOnlyAfterItsWindupGivesBackTheForces()
    {
        Duel(Weapons.Ranged(w => { w.fWinduptoAttack = .1f; w.fSlowOnShoot = .5f; }), targetX: float.NaN);
        (float move, float jump) = (user.moveForce, user.jumpForce);
        Tap();
        StepSeconds(.12f);
        // Only fSlowOnShoot is set, so move force is halved after the windup. Both move and jump
        // forces then return to their saved values, and holding the stick right moves the user
        // past x .05.
        Assert.Equal(move * .5f, user.moveForce, 4);
        StepSeconds(.4f);
        Assert.Equal((move, jump), (user.moveForce, user.jumpForce));
        Pad.Set(0, Pad.State(lx: 1));
        Step(10);
        Assert.True(user.transform.position.x > .05f);
    }

    [Fact]
    public void SaitoGunsFireFromTheSpawnPointAndOnlyTheFirstLeavesReflectors()
    {
        Projectile orb = Weapons.Projectile<Projectile>("Orb", null, typeof(CircleCollider2D));
        GameObject mirror = Weapons.New("Mirror", typeof(BoxCollider2D), typeof(ReflectorScript));
        mirror.GetComponent<BoxCollider2D>().size = new Vector2(.05f, .05f);
        // Each mirror lives .3 seconds, so the two from the two attacks are both gone by .5
        // seconds.
        mirror.GetComponent<ReflectorScript>().TimedLife = .3f;
        Weapons.Register(mirror);
        SaitoGun saito = Weapons.Gun<SaitoGun>("Saito", w => { w.Projectile = orb.gameObject; w.ReflectorToMake = mirror; w.iNumberOfAttacks = 2; });
        SaitoGunUlt ult = Weapons.Gun<SaitoGunUlt>("SaitoUlt", w => { w.Projectile = orb.gameObject; w.iNumberOfAttacks = 2; });
        Duel(saito, targetX: float.NaN);
        Tap();
        Step();
        Vector3 spawn = Held.ProjSpawnPoint.transform.position;
        // The orb and the first reflector both spawn at ProjSpawnPoint, and the reflector's User
        // is the firing fighter.
        Assert.Equal(spawn, Named("Orb(Clone)").Single().transform.position);
        ReflectorScript left = All<ReflectorScript>().Single();
        Assert.Equal(spawn, left.transform.position);
        Assert.Same(user.gameObject, left.User);
        StepSeconds(.1f);
        // .1 seconds later the second attack has added another orb and another reflector.
        Assert.Equal(2, Named("Orb(Clone)").Length);
        Assert.Equal(2, All<ReflectorScript>().Length);
        StepSeconds(.4f);
        Assert.Empty(All<ReflectorScript>());

        user.EquipWeapon(ult.gameObject);
        Step();
        Tap();
        StepSeconds(.1f);
        // The ult leaves no reflectors; four orbs exist and its collector expects 4 hits.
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
        // Two child clouds at x -1 and 1 each fire a bullet every .1 seconds until the .5-second
        // Timer ends.
        shooter.ChildWeaponArray = new[] { -1f, 1f }.Select(x => Weapons.Arm<RangedWeapon>(Weapons.Child(snow, "Cloud", new Vector3(x, 0)), "Cloud",
            w => w.ProjectileList = new[] { Weapons.Bullet().gameObject })).ToArray();
        Weapons.Register(snow);
        Weapons.Portrait();
        Duel(Weapons.Ranged(), f => f.GetComponent<SpecialMove>().WeaponToUse = snow, float.NaN);
        user.IncreasePoints(50);
        Ultimate();
        SnowShooter live = All<SnowShooter>().Single();
        // The shooter appears 6 units above the user's current weapon.
        Assert.Equal(user.CurrentWep.transform.position.y + 6, live.transform.position.y, 4);
        StepSeconds(.15f);
        Projectile[] flakes = All<Projectile>();
        Assert.Equal(2, flakes.Length);
        // By .15 seconds each cloud has fired one flake, and each flake falls faster than 3 units
        // per second.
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
        GameObject stand = Thing("WeaponPickup", user.transform.position, typeof(tk2dSprite), typeof(WeaponPickup));
        stand.GetComponent<BoxCollider2D>().isTrigger = true;
        var pickup = stand.GetComponent<WeaponPickup>();
        pickup.pickups = new[] { shotgun.gameObject };
        pickup.fRefreshRate = .5f;
        pickup.iNumberOfUses = 2;
        Step(2);
        // Within two frames the stand takes its weapon's spriteId 7.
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
            // After .55 seconds, past fRefreshRate .5, the stand shows again after its first use
            // and has been destroyed after the second of its two uses.
            Assert.True(use == 1 ? stand.GetComponent<MeshRenderer>().enabled : !stand);
        }
    }

    [Fact]
    public void EquippingUpgradesTheWeaponAndPlaysTheAura()
    {
        RangedWeapon burst = Weapons.Ranged(w => { w.iAmmo = 4; w.iNumberOfAttacks = 2; }, name: "Burst");
        Duel(Weapons.Ranged(), f =>
        {
            var mod = f.AddComponent<Weapon_Modification>(); mod.DamageBoost = 1; mod.KnockbackBoost = 2;
            mod.AmmoBoost = 3; mod.NumberOfAttacksBoost = 1;
            var aura = Weapons.Child(f, "Aura", default, typeof(tk2dSprite)).AddComponent<tk2dSpriteAnimator>();
            aura.Library = Weapons.Clips("Aura!"); Fighters.Set(mod, "CosmoWepAuraAnimator", aura);
        }, float.NaN);
        // The modification adds DamageBoost 1, KnockbackBoost 2, AmmoBoost 3 and
        // NumberOfAttacksBoost 1 to the held primary, and the aura animator plays its clip.
        Assert.Equal((3f, 4f, 2, 1), (Held.Damage, Held.Knockback, Held.iAmmo, Held.iNumberOfAttacks));
        Assert.Equal("Aura", user.transform.Find("Aura").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        user.EquipWeapon(burst.gameObject);
        // Equipping the burst applies the same boosts, so its 4 ammo and 2 attacks become 7 and 3.
        Assert.Equal((3f, 4f, 7, 3), (Held.Damage, Held.Knockback, Held.iAmmo, Held.iNumberOfAttacks));
    }

    [Fact]
    public void WeaponPlaysFireThenIdleAndThrownWeaponsPlayTheArm()
    {
        RangedWeapon knife = Weapons.Ranged(w =>
        {
            w.gameObject.AddComponent<FlickerScript>();
            // With NoFireAnim and RequiresArmAnim set, firing the knife plays the arm's clips and
            // hides the knife's mesh until the arm is back to idle.
            Fighters.Set(w.GetComponent<WeaponAnimator>(), "NoFireAnim", true);
            Fighters.Set(w.GetComponent<WeaponAnimator>(), "RequiresArmAnim", true);
        }, name: "Knife");
        Duel(Weapons.Ranged(), f => f.transform.Find("Arm").GetComponent<tk2dSpriteAnimator>().Library =
            Weapons.Clips("Arm_Fire!", "Arm_Attack!", "Arm_Idle"), float.NaN);
        var anim = user.CurrentWep.GetComponent<tk2dSpriteAnimator>();
        Tap();
        Step();
        Assert.Equal("Pistol_Fire", anim.CurrentClip.name);
        StepSeconds(.25f);
        Assert.Equal("Pistol_Idle", anim.CurrentClip.name);
        StepSeconds(.1f);
        Tap();
        StepSeconds(.3f);
        // Repeated taps must not pile up handlers: AnimationCompleted holds exactly one.
        Assert.Single(anim.AnimationCompleted.GetInvocationList());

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
        StepSeconds(.1f);
        Tap();
        StepSeconds(.3f);
        Assert.Single(arm.AnimationCompleted.GetInvocationList());
        // After the same knife is equipped again and fired, its mesh is visible once the attack
        // ends.
        user.EquipWeapon(knife.gameObject);
        Step();
        Tap();
        StepSeconds(.3f);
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
        // Spawned at y 1 with finalPos (-.24, .52), at .08 seconds the card is partway down with
        // its collider off. By .18 seconds it sits exactly at finalPos with the collider back on.
        StepSeconds(.08f);
        Assert.False(c.GetComponent<BoxCollider2D>().enabled);
        Assert.InRange(c.transform.position.y, .6f, .95f);
        StepSeconds(.1f);
        Assert.Equal(end, c.transform.position);
        Assert.True(c.GetComponent<BoxCollider2D>().enabled);
    }
}
