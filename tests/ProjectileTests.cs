/*
 * Drives two-fighter duels in which the user fires and checks what each kind of shot does on
 * contact: plain, volley, ice, bouncing, boomerang, reflected, insta-kill and bomb-block shots,
 * plus mines and the ninja teleport's dynamite. Each test builds its weapon or projectile through
 * the Weapons helpers, starts the duel, fires with Tap and advances simulated time with Step or
 * StepSeconds. It then asserts on damage, points, last-hit index, surviving projectiles and effect
 * objects found by their clone names. Every test ends by calling OnlyUnreceivedDamage or by
 * asserting that Debug.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 5: what projectiles do when they hit, and mines.
public class ProjectileTests : DuelTest
{
    [Fact]
    public void ShotHitsAnotherFighterButNotItsOwner()
    {
        // The shot starts inside its owner.
        Duel(Weapons.Ranged(w => w.ProjSpawnPoint.transform.localPosition = new Vector3(-.1f, 0)));
        Tap();
        StepSeconds(.3f);
        // Zero damage on the user shows that the shot ignored the owner it overlaps at spawn. The
        // target's 2 is one hit's worth.
        Assert.Equal(0, user.damage);
        Assert.Equal(2, target.damage);
        // The hit gives its shooter 5 points. It also records index 0, the user's slot (pad 0
        // drives the user), as the target's last hitter.
        Assert.Equal(5, user.CurrentPoints);
        Assert.Equal(0, target.GetLAstHitIndex());
        // On impact the bullet is removed and exactly one BulletDeath effect takes its place.
        Assert.Empty(All<Projectile>());
        Assert.Single(Named("BulletDeath(Clone)"));
        // Sampling x and stepping 0.1 s more shows the target is still being pushed in +x, away
        // from the user, after the hit.
        float x = target.transform.position.x;
        StepSeconds(.1f);
        Assert.True(target.transform.position.x > x);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void EveryShotOfAVolleyFromOneMuzzleHits()
    {
        Duel(Weapons.Ranged(w => w.iBulletsPerAttack = 3));
        Tap();
        StepSeconds(.3f);
        // Three bullets per attack at 2 damage each give 6, and there are three death effects, so
        // no bullet of the volley is lost to another.
        Assert.Equal(3 * 2, target.damage);
        Assert.Equal(3, Named("BulletDeath(Clone)").Length);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void ShotBreaksABlockAndAnIceShotFreezes()
    {
        // Fighters.Set writes the projectile's InflictsFreeze member by name; the freeze lasts 0.5
        // s.
        Projectile ice = Weapons.Projectile<Projectile>("Ice", p => { Fighters.Set(p, "InflictsFreeze", true); p.fStunDuration = .5f; });
        Duel(Weapons.Ranged());
        // A brick at x 0.6 on the shot's height sits between the fighters, so the first shot
        // should end on it and never reach the target.
        BlockBehavior block = BlockTests.Block(BlockType.Brick, new Vector3(.6f, .16f));
        Tap();
        StepSeconds(.2f);
        // A destroyed Unity object converts to false, so this asserts that the brick was broken.
        Assert.False(block);
        Assert.Equal(0, target.damage);
        Assert.Single(Named("BulletDeath(Clone)"));

        // Zero Damage and Knockback let the ice shot's freeze be checked with no damage mixed in.
        // The Step lets the new weapon settle before it fires.
        user.EquipWeapon(Weapons.Ranged(w => w.Damage = w.Knockback = 0, ice).gameObject);
        Step();
        Tap();
        StepSeconds(.3f);
        Assert.True(target.controls_frozen);
        Assert.Equal(StatusEffect.Frozen, target.curStatusEffect);
        // The freeze effect is parented to the target, so it follows the frozen fighter.
        Assert.Equal(target.transform, Named("Ice_StatusEffect(Clone)").Single().transform.parent);
        Assert.Equal(0, target.damage);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void BouncingShotBouncesOffABlockAndDiesOnTime()
    {
        // The bullet may collide 3 times, bounces back at speed 4 and removes itself 0.6 s after
        // firing.
        Duel(Weapons.Ranged(bullet: Weapons.Bullet(p => { p.iNumberofCollisions = 3; p.BounceForce = 4; p.fTimedDeath = .6f; })), targetX: float.NaN);
        BlockBehavior block = BlockTests.Block(BlockType.Brick, new Vector3(1, .16f), hp: 2);
        Tap();
        StepSeconds(.3f);
        Projectile shot = All<Projectile>().Single();
        // After hitting the brick the shot moves at exactly (-4, 0): reversed, at its BounceForce.
        // One of its 3 collisions has been used.
        Assert.Equal(new Vector2(-4, 0), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(2, shot.iNumberofCollisions);
        Assert.False(block);
        // 0.3 + 0.35 = 0.65 s is past the 0.6 s fTimedDeath, so the shot is gone before it can
        // reach the user.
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
        // After its first hit the boomerang's fKnockback reads 1.
        Assert.Equal(1, shot.fKnockback);
        float far = shot.transform.position.x;
        StepSeconds(.05f);
        // A smaller x 0.05 s later shows that the shot turned back after the hit.
        Assert.True(shot.transform.position.x < far);
        StepSeconds(.25f);
        // By 0.55 s the returning shot has ended at its owner without damaging it.
        Assert.False(shot);
        Assert.Equal(0, user.damage);
        OnlyUnreceivedDamage();
    }

    [Theory, InlineData(false), InlineData(true)]
    public void EnemyReflectorSendsTheShotBackForItsOwner(bool untintedChild)
    {
        // With untintedChild true, the bullet's first child loses its tk2dSprite. The reflection
        // must then still work when that sprite is missing.
        Duel(Weapons.Ranged(bullet: untintedChild ? Weapons.Bullet(p => Object.Destroy(p.transform.GetChild(0).GetComponent<tk2dSprite>())) : null));
        // The mirror belongs to the target, so the reflected shot should count as the target's.
        Thing("Mirror", new Vector3(.6f, .16f), typeof(ReflectorScript)).GetComponent<ReflectorScript>().User = target.gameObject;
        Tap();
        StepSeconds(.4f);
        // The returning shot hits its shooter for 2. The 5 points go to the target, and last-hit
        // index 1 names the target's slot.
        Assert.Equal(2, user.damage);
        Assert.True(user.transform.position.x < 0); // pushed away from the reflector's weapon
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
        // Permanent freeze, a disabled collider and a platformMask of 0 leave the target unable to
        // stand on anything.
        Assert.True(target.controls_frozen_perm);
        Assert.False(target.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0, (int)target.GetComponent<CharacterController2D1>().platformMask);
        Assert.Equal(0, target.GetLAstHitIndex());
        StepSeconds(.6f);
        // Another 0.6 s lets the target fall through the floor, below y 0.
        Assert.True(target.transform.position.y < 0);
        OnlyUnreceivedDamage();
    }

    // A shot that is also a bomb block; with a death clip, "BulletDie" plays 2 frames at fps.
    static Projectile BombShot(bool deathClip, float fps = 10) => Weapons.Bullet(p =>
    {
        p.gameObject.AddComponent<ParticleSpawner>();
        p.gameObject.AddComponent<BlockBehavior>().chosenBlockType = BlockType.Bomb;
        // Without a death clip the shot ends as soon as it dies; the clip setup below applies only
        // when deathClip is true.
        if (!deathClip) return;
        p.gameObject.AddComponent<tk2dSpriteAnimator>().Library = Weapons.Clips("BulletDie!");
        // The fps is set on the library's first clip; at the default 10 fps its 2 frames take 0.2
        // s, and at 2 fps they take 1 s.
        p.GetComponent<tk2dSpriteAnimator>().Library.clips[0].fps = fps;
        Fighters.Set(p, "HasDeathAnim", true);
        Fighters.Set(p, "ProjectileAnimName", "Bullet");
        p.AllowTriggeredDestruction = true;
    });

    [Theory, InlineData(false), InlineData(true)]
    public void ABlockShotEndsOnceOnItsHitAndHitsNothingWhileDying(bool deathClip)
    {
        // The brick at x 1.4 lies beyond the target. The shot hits the target for 2 and the brick
        // survives, so the shot ended at its first hit in both cases.
        Duel(Weapons.Ranged(w => w.Knockback = .5f, BombShot(deathClip)));
        BlockBehavior block = BlockTests.Block(BlockType.Brick, new Vector3(1.4f, .16f));
        Tap();
        StepSeconds(.5f);
        Assert.Equal(2, target.damage);
        Assert.True(block);
        // A single Explosion shows that the bomb block went off once, whether the shot died at
        // once or through its clip.
        Assert.Single(Named("Explosion(Clone)"));
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void APickupPressedAgainWhileTheShotDiesEndsItOnce()
    {
        // At 2 fps the death clip lasts 1 s, which leaves room to press the button twice while the
        // shot is dying.
        Duel(Weapons.Ranged(bullet: BombShot(true, fps: 2)), targetX: float.NaN);
        Tap();
        Step(5);
        // Two presses of the right bumper, each held 5 frames with a 5-frame release after it,
        // both land inside the clip.
        for (int press = 0; press < 2; press++)
        {
            Pad.Set(0, Pad.State(rb: true));
            Step(5);
            Pad.Release(0);
            Step(5);
        }
        // One more second outlasts the clip. The shot must be gone with exactly one explosion and
        // no errors.
        StepSeconds(1f);
        Assert.Empty(All<Projectile>());
        Assert.Single(Named("Explosion(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    static MineLayerWeapon MineLayer() => Weapons.Gun<MineLayerWeapon>("MineLayer", w => w.ProjectileList = new[]
    {
        Weapons.Projectile<Projectile_Mines>("Mine", p =>
        {
            // The mine travels at speed 2. The test later finds it resting with zero velocity at
            // 0.3 s, after its 0.2 s fTimedDeath, and its MineLifeTime is 1.
            p.Speed = 2;
            p.fTimedDeath = .2f;
            p.MineLifeTime = 1;
            p.gameObject.AddComponent<tk2dSpriteAnimator>().Library = Weapons.Clips("Summon!", "Idle");
            p.gameObject.AddComponent<FlickerScript>();
            Fighters.Set(p, "SummonAnimName", "Summon");
            Fighters.Set(p, "IdleAnimName", "Idle");
            // Drop names the effect object the test expects as MineDrop(Clone) once the mine
            // expires.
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
        var anim = mine.GetComponent<tk2dSpriteAnimator>();
        Assert.Equal(Vector2.zero, mine.GetComponent<Rigidbody2D>().velocity);
        // The weapon keeps the placed mine in its Mines list until the mine ends.
        Assert.Equal(new[] { mine.gameObject }, layer.Mines);
        Assert.Equal("Summon", anim.CurrentClip.name);
        StepSeconds(.25f);
        // By 0.55 s the summon clip has given way to the idle clip.
        Assert.Equal("Idle", anim.CurrentClip.name);
        Assert.Equal(1, mine.GetComponent<tk2dSprite>().color.a);
        StepSeconds(.5f);
        // At 1.05 s after the tap the flicker has lowered the sprite alpha below 1. By 1.35 s the
        // mine is gone, its weapon has forgotten it and it has left one drop.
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
        // Pad 1 drives the target, which starts at x 1.5 and walks left into the resting mine.
        Pad.Set(1, Pad.State(lx: -1));
        StepSeconds(.6f);
        Assert.False(mine);
        Assert.Equal(2, target.damage);
        // The mine's damage earns its owner, the user, the 5 points.
        Assert.Equal(5, user.CurrentPoints);
        OnlyUnreceivedDamage();
    }

    [Fact]
    public void NinjaBombFromATeleportDiesOnItsTimer()
    {
        // With zero gravity the dynamite stays where it spawns, and it removes itself after 0.3 s.
        Projectile dynomite = Weapons.Projectile<Projectile>("Dynomite", p => { p.GetComponent<Rigidbody2D>().gravityScale = 0; p.fTimedDeath = .3f; });
        // The dynamite is registered as Ninja_Dynomite; after the teleport the test finds its
        // Dynomite(Clone).
        Weapons.Register(dynomite.gameObject, "Ninja_Dynomite");
        var cheeves = new GameObject("Steam").AddComponent<SteamCheeves>();
        Duel(Weapons.Ranged(), targetX: float.NaN, movement: typeof(NinjaSpecial));
        // Holding A for 2 frames and releasing it fires the NinjaSpecial teleport. The seed is set
        // just before the release so that the release frame's draws are fixed.
        Pad.Set(0, Pad.State(a: true));
        Step(2);
        Random.InitState(4855998); // its first five values are below 0.06: the bomb, not the decoy
        Pad.Release(0);
        Step();
        GameObject bomb = Named("Dynomite(Clone)").Single();
        // Throwing the bomb sets Cheeve_Bomb on the SteamCheeves object made above.
        Assert.True(cheeves.Cheeve_Bomb);
        // 0.35 s is past the bomb's 0.3 s timer.
        StepSeconds(.35f);
        Assert.False(bomb);
        Assert.Empty(Debug.Errors);
    }
}
