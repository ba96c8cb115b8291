/*
 * Exercises a fighter built by Fighters.Build under pad 0. It covers running, jumps, wall slide
 * and wall jump, the slide, crouch and quick drop, aiming, weapon attack messages, knockback and
 * its side effects, ultimate readiness, the freeze status, profile lookup for a second slot, the
 * pickup sparkle and the intro. Fighter lays a floor, builds the fighter, releases the pad and
 * steps three frames so it has settled and sees no held input. Expected velocities are written in
 * terms of F, one 60 fps frame, because gravity takes gravity × F off the vertical speed each
 * frame after an impulse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// Issue 4: the fighter's movement, aim, attack input, getting hit, status, squash and stretch.
public class FighterTests : EngineTest
{
    const float F = 1f / 60f;

    static KOpController Fighter(Vector3? at = null, System.Type weapon = null)
    {
        Fighters.Floor();
        // A weapon type, when given, is turned into a weapon named after the type and handed to
        // the build.
        KOpController f = Fighters.Build(at: at, weapon: weapon == null ? null : Fighters.Weapon(weapon, weapon.Name));
        Pad.Release(0);
        Step(3);
        return f;
    }

    static CharacterController2D1 Mover(KOpController f) => f.GetComponent<CharacterController2D1>();

    /// <summary>
    /// Holds the press for the given frames, then releases it and steps once. The release frame
    /// also applies gravity, which later velocity checks count.
    /// </summary>
    static void Tap(GamePadState press, int frames = 1)
    {
        Pad.Set(0, press);
        Step(frames);
        Pad.Release(0);
        Step();
    }

    /// <summary>
    /// Counts transforms found by FindObjectsOfType whose name matches exactly. That function skips
    /// inactive objects, so only live clones such as "JumpEffect(Clone)" are counted.
    /// </summary>
    public static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>
    /// Null when the animator has no current clip.
    /// </summary>
    static string Clip(tk2dBaseSprite s) => s.GetComponent<tk2dSpriteAnimator>().CurrentClip?.name;

    [Fact]
    public void RunMovesAndTurnsOnTheGroundDPadOnlyWithTheStickAtZeroAndSteersInTheAir()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = Mover(f);
        Assert.True(cc.isGrounded);
        // A full left stick for 30 frames (0.5 s) at 2.2 per second moves the fighter to x -1.1
        // while staying on the ground. It faces left and mirrors the body sprite.
        Pad.Set(0, Pad.State(lx: -1));
        Step(30);
        Assert.Equal(-1.1f, f.transform.position.x, 2); // 2.2 a second for 0.5 s
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);
        Assert.Equal(Facing.Left, f.curFacing);
        Assert.Equal("Body_Move", Clip(f.PlayerAnimController.BodySprite));
        Assert.True(f.PlayerAnimController.BodySprite.transform.localScale.x < 0);

        // The d-pad works only when the stick is at zero. Right alone gives 2.2 and turns the
        // fighter right. With the stick at -0.5 the stick wins and gives -1.1.
        Pad.Set(0, Pad.State(right: true));
        Step();
        Assert.Equal(2.2f, cc.velocity.x, 3);
        Assert.Equal(Facing.Right, f.curFacing);
        Pad.Set(0, Pad.State(lx: -.5f, right: true));
        Step();
        Assert.Equal(-1.1f, cc.velocity.x, 3);
        Pad.Release(0);
        Step();
        Assert.Equal(0f, cc.velocity.x);

        // In the air the stick steers the speed up to the expected range, but it does not turn the
        // fighter, which keeps facing left from the run.
        f.transform.position = new Vector3(0, 3);
        Step();
        Pad.Set(0, Pad.State(lx: 1));
        Step(10);
        Assert.False(cc.isGrounded);
        Assert.InRange(cc.velocity.x, f.maxSpeed, f.maxSpeed + f.moveForce / 6f + 1e-3f);
        Assert.Equal(Facing.Left, f.curFacing);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void JumpAndDoubleJumpOnTheProfilesJumpButtonRefillOnLandingAndNoneLeftDoesNothing()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = Mover(f);
        Tap(Pad.State(a: true)); // A is a special move in the standard layout
        Assert.True(cc.isGrounded);

        // The first jump leaves one jump. After its frame, the vertical speed is jumpForce minus
        // one frame of gravity, and the body stretches taller than 1.1.
        Pad.Set(0, Pad.State(lt: 1));
        Step();
        Assert.Equal(1, f.jumpsLeft);
        Assert.Equal(f.jumpForce - f.gravity * F, cc.velocity.y, 3);
        Assert.Equal("Body_Jump", Clip(f.PlayerAnimController.BodySprite));
        Assert.True(f.PlayerAnimController.BodySprite.scale.y > 1.1f); // stretched
        Pad.Release(0);
        Step(5);
        // The double jump resets the speed to jumpForce. After the tap's press and release frames,
        // that is minus two frames of gravity. A third tap with no jumps left changes nothing
        // except gravity, giving four frames, and spawns no new effect.
        Tap(Pad.State(lt: 1));
        Assert.Equal(0, f.jumpsLeft);
        Assert.Equal(f.jumpForce - 2 * f.gravity * F, cc.velocity.y, 3);
        Tap(Pad.State(lt: 1));
        Assert.Equal(0, f.jumpsLeft);
        Assert.Equal(f.jumpForce - 4 * f.gravity * F, cc.velocity.y, 3);
        Assert.Equal(1, Count("JumpEffect(Clone)"));
        Assert.Equal(1, Count("DoubleJumpEffect(Clone)"));

        // Landing refills both jumps, spawns one land effect and restores the body's scale to 1.
        StepSeconds(1.5f);
        Assert.True(cc.isGrounded);
        Assert.Equal(2, f.jumpsLeft);
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);
        Assert.Equal(1, Count("LandEffect(Clone)"));
        Assert.Equal(Vector3.one, f.PlayerAnimController.BodySprite.scale);

        // With singleAxis set, LT no longer jumps and A does.
        f.profile.singleAxis = true;
        Tap(Pad.State(lt: 1));
        Assert.Equal(2, f.jumpsLeft);
        Tap(Pad.State(a: true));
        Assert.Equal(1, f.jumpsLeft);
        Assert.False(cc.isGrounded);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WallSlideCapsTheFallAndWallJumpPushesAwayWithoutUsingAJump()
    {
        // The wall's face is at x 0.4, and the fighter stops 0.12 short of it. The fall is capped
        // at -1, less one frame of gravity, and afterimages keep spawning while it slides.
        KOpController f = Fighter(new Vector3(0.2f, 2.5f));
        Fighters.Floor(new Vector3(0.5f, 3f), 0.2f, 3f, "Wall");
        CharacterController2D1 cc = Mover(f);
        Pad.Set(0, Pad.State(lx: 1));
        Step(30);
        Assert.True(cc.collidingRight);
        Assert.Equal(0.4f - 0.12f, f.transform.position.x, 3);
        Assert.Equal(-1f - f.gravity * F, cc.velocity.y, 3);
        Assert.Equal(BodyAnimState.WallSlide, f.PlayerAnimController.curAnimState);
        Assert.True(Count("Afterimage(Clone)") > 5);

        // A wall jump works with zero jumps left and leaves the count at zero. It pushes the
        // fighter away from the wall faster than 1 and resets the vertical speed to jumpForce.
        f.jumpsLeft = 0;
        Pad.Set(0, Pad.State(lx: 1, lt: 1));
        Step();
        Assert.True(cc.velocity.x < -1f);
        Assert.Equal(f.jumpForce - f.gravity * F, cc.velocity.y, 3);
        Assert.Equal(0, f.jumpsLeft);

        Pad.Release(0);
        // Once the slide ends the afterimages are gone. Away from the wall with no jumps, a jump
        // tap only lets gravity act for its two frames.
        StepSeconds(0.5f);
        Assert.Equal(0, Count("Afterimage(Clone)"));
        float vy = cc.velocity.y;
        Tap(Pad.State(lt: 1));
        Assert.Equal(vy - 2 * f.gravity * F, cc.velocity.y, 3); // away from the wall, no jumps left
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SlideOnDashIsABurstAlongTheFacingThatDecaysOnTheSlideHitbox()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = Mover(f);
        BoxCollider2D box = f.GetComponent<BoxCollider2D>();
        tk2dSprite body = f.PlayerAnimController.BodySprite;
        // The slide speed is 4 × remaining time / 0.35, where the slide starts with 0.45 s left.
        // After one frame that is about 4.95. After six frames it is 4 × 0.35 / 0.35 = 4. During
        // the slide the collider is 0.12 tall and the body squashes.
        Pad.Set(0, Pad.State(lb: true));
        Step();
        Assert.Equal(4f * (0.45f - F) / 0.35f, cc.velocity.x, 3);
        Assert.True(body.scale.x > 1f); // squashed
        Assert.Equal(.12f, box.size.y, 3);
        Assert.Equal(BodyAnimState.Slide, f.PlayerAnimController.curAnimState);
        Step(5);
        Assert.Equal(4f * (0.45f - 6 * F) / 0.35f, cc.velocity.x, 3);
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);

        // After 0.5 s the slide has stopped, the collider is back to 0.28 and the scale is
        // restored. The fighter has travelled between 1.0 and 1.2.
        StepSeconds(0.5f);
        Assert.Equal(0f, cc.velocity.x);
        Assert.Equal(.28f, box.size.y, 3);
        Assert.InRange(f.transform.position.x, 1.0f, 1.2f);
        Assert.Equal(Vector3.one, body.scale);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StickDownCrouchesOnTheGroundAndFallsFasterInTheAir()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = Mover(f);
        BoxCollider2D box = f.GetComponent<BoxCollider2D>();
        // Crouching shrinks the collider to 0.12 with an offset of -0.1 without moving the
        // fighter. Releasing restores 0.28.
        Pad.Set(0, Pad.State(ly: -1));
        Step(2);
        Assert.Equal(.12f, box.size.y, 3);
        Assert.Equal(-.1f, box.offset.y, 3);
        Assert.Equal(BodyAnimState.Crouch, f.PlayerAnimController.curAnimState);
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);
        Pad.Release(0);
        Step();
        Assert.Equal(.28f, box.size.y, 3);

        // Airborne, stick down switches to quickDropGravity. The step that placed the fighter used
        // default gravity once, then ten frames used the quick-drop value. Releasing switches back
        // to the default.
        f.transform.position = new Vector3(0, 3);
        Step();
        Pad.Set(0, Pad.State(ly: -1));
        Step(10);
        Assert.Equal(f.quickDropGravity, f.gravity);
        Assert.Equal(-(f.gravityDefault + 10 * f.quickDropGravity) * F, cc.velocity.y, 3);
        Pad.Release(0);
        Step();
        Assert.Equal(f.gravityDefault, f.gravity);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RightStickAimsArmAndHeadAndSingleAxisAimsWithTheLeftStick()
    {
        // The arm starts aimed right. A left-pointing right stick aims the arm left, flips the
        // arm's y scale and the head's x scale, and leaves the body facing right.
        KOpController f = Fighter();
        GameObject arm = f.GetArm();
        tk2dSprite head = f.PlayerAnimController.HeadSprite;
        Step();
        Assert.Equal(1f, arm.transform.right.x, 2);
        Assert.True(head.transform.localScale.x > 0);

        Pad.Set(0, Pad.State(rx: -1));
        Step();
        Assert.Equal(-1f, arm.transform.right.x, 2);
        Assert.True(arm.transform.localScale.y < 0);
        Assert.True(head.transform.localScale.x < 0);
        Assert.Equal(Facing.Right, f.curFacing);
        Pad.Set(0, Pad.State(ry: 1));
        Step();
        Assert.Equal(1f, arm.transform.right.y, 2);
        Assert.Equal(new Vector3(.01f, 1f), f.GetAimDirection());

        // With singleAxis, the left stick aims. The fighter is lifted to (0, 3) so the stick does
        // not make it run, and its facing stays right.
        f.profile.singleAxis = true;
        f.transform.position = new Vector3(0, 3);
        Pad.Release(0);
        Step();
        Pad.Set(0, Pad.State(lx: -.6f, ly: .8f));
        Step();
        Assert.Equal(Facing.Right, f.curFacing);
        Assert.Equal(-.6f, arm.transform.right.x, 2);
        Assert.Equal(.8f, arm.transform.right.y, 2);
        Assert.True(head.transform.localScale.x < 0);
        Pad.Release(0);
        Step();
        Assert.Equal(-.6f, arm.transform.right.x, 2); // inside the deadzone the aim stays
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// Records the aim passed to each Attack call. Attack is private, so it can only be reached by
    /// a call made by name.
    /// </summary>
    public class ProbeWeapon : Weapon
    {
        public List<Vector3> attacks = new List<Vector3>();
        void Attack(Vector3 aim) { attacks.Add(aim); }
    }

    [Fact]
    public void TriggerSendsAttackWithTheAimEachHeldFrameAndAChargeWeaponFiresOnRelease()
    {
        KOpController f = Fighter(weapon: typeof(ProbeWeapon));
        ProbeWeapon w = f.CurrentWep.GetComponent<ProbeWeapon>();
        Assert.Same(f.gameObject, w.user);
        // Four frames at full trigger plus one at half trigger give five attacks, all with the
        // right stick's (-1, 1) aim. The release frames add none.
        Pad.Set(0, Pad.State(rt: 1, rx: -1, ry: 1));
        Step(4);
        Pad.Set(0, Pad.State(rt: .5f, rx: -1, ry: 1));
        Step();
        Pad.Release(0);
        Step(2);
        Assert.Equal(5, w.attacks.Count);
        Assert.All(w.attacks, a => Assert.Equal(new Vector3(-1, 1), a));

        w.attacks.Clear();
        // With fire-on-release, holding the trigger for 30 frames (0.5 s) at charge rate 2 builds
        // a charge of 1 and fires nothing. Releasing fires exactly once.
        w.bFireOnTriggerRelease = true;
        w.iChargeRate = 2f;
        w.iChargeMax = 10f;
        Pad.Set(0, Pad.State(rt: 1));
        Step(30);
        Assert.Empty(w.attacks);
        Assert.Equal(1f, w.GetandIncreaseChargeNumber(), 2);
        Pad.Release(0);
        Step(3);
        Assert.Single(w.attacks);
        Assert.Equal(Vector3.zero, w.attacks[0]); // a centred stick: the weapon picks the facing
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void KnockbackRaisesDamageLaunchesAwayNextFrameFreezesShakesAndRumbles()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = Mover(f);
        Transform cam = Camera.main.transform;
        Vector3 camAt = cam.localPosition;
        // Knockback adds the damage, freezes controls and starts a (0.15, 0.35) rumble at once.
        // The launch comes on the next frame: away from the source along (1, 0.5), normalised,
        // times force 3 times 1.2. The expected numbers fit a damage factor of 1 + damage / 50,
        // which is 1.2 at 10 damage and 2.0 at 50.
        f.Knockback(3f, f.transform.position + Vector3.left, 10f);
        Assert.Equal(10f, f.damage);
        Assert.True(f.controls_frozen);
        Assert.Equal((.15f, .35f), GamePad.Vibration(PlayerIndex.One));
        Pad.Set(0, Pad.State(lx: -1));
        Step();
        Vector2 launch = new Vector2(1, .5f).normalized * 3f * 1.2f;
        Assert.Equal(launch.x, cc.velocity.x, 3);
        Assert.Equal(launch.y - f.gravity * F, cc.velocity.y, 3);
        Assert.NotEqual(camAt, cam.localPosition);
        Assert.Equal(BodyAnimState.Stun, f.PlayerAnimController.curAnimState);
        Assert.Equal(Color.red, f.PlayerAnimController.BodySprite.color);

        // At 0.3 s controls are still frozen and the rumble has stopped. By 0.37 s, past the 0.35
        // s freeze for 10 damage, they are free, and the held left stick reverses the motion.
        StepSeconds(0.3f);
        Assert.True(f.controls_frozen);
        Assert.True(cc.velocity.x > 0);
        Assert.Equal((0f, 0f), GamePad.Vibration(PlayerIndex.One));
        StepSeconds(0.07f);
        Assert.False(f.controls_frozen);
        Step();
        Assert.True(cc.velocity.x < 0);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void KnockbackGrowsWithDamageHeldFightersOnlyTakeDamageAndNegativeForcePulls()
    {
        KOpController f = Fighter();
        KOpController g = Fighters.Target(x: 2f);
        KOpController h = Fighters.Build(pad: 2, at: new Vector3(-2f, Fighters.Stand));
        Step(3);
        g.damage = 40f;
        f.Knockback(3f, f.transform.position + Vector3.left, 10f);
        g.Knockback(3f, g.transform.position + Vector3.left, 10f);
        // A fighter held in place by StayAtPosition takes the damage but is neither frozen nor
        // moved.
        h.StayAtPosition(h.transform.position);
        h.Knockback(3f, h.transform.position + Vector3.left, 10f);
        Step();
        // g has 50 damage after the hit and f has 10, so their speeds compare as 2.0 / 1.2.
        Assert.Equal(2f / 1.2f, Mover(g).velocity.x / Mover(f).velocity.x, 3);
        Assert.Equal(10f, h.damage);
        Assert.False(h.controls_frozen);
        Assert.Equal(-2f, h.transform.position.x);
        StepSeconds(0.4f);
        Assert.False(f.controls_frozen);
        Assert.True(g.controls_frozen); // 0.3 s + 0.005 s a point of damage

        // A negative force pulls the fighter toward the source. Without a damage argument, damage
        // rises from 10 to 12.
        f.Knockback(-2f, f.transform.position + Vector3.left);
        Assert.Equal(12f, f.damage);
        Step();
        Assert.True(Mover(f).velocity.x < 0);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AFrozenFighterSlammedIntoAWallDamagesIt()
    {
        KOpController f = Fighter();
        // A 1-HP brick wall stands 0.2 wide and 2 tall just right of the fighter. Knockback slams
        // the frozen fighter into it, which breaks the wall into 3 debris pieces and slows the
        // fighter below its launch speed.
        BlockBehavior wall = BlockTests.Block(BlockType.Brick, new Vector3(0.6f, 1f), 0.2f, 2f);
        Step();
        f.Knockback(3f, f.transform.position + Vector3.left, 10f);
        StepSeconds(0.2f);
        Assert.False(wall);
        Assert.Equal(3, Count("BlockBits(Clone)"));
        Assert.True(Mover(f).velocity.x < 3f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ReachingTheUltimateThresholdPlaysTheReadyEffectOnce()
    {
        KOpController f = Fighter();
        VFXAnimator vfx = f.PlayerAnimController.GetComponent<VFXAnimator>();
        tk2dSpriteAnimator glow = Fighters.Get<tk2dSpriteAnimator>(vfx, "UltEffectVFXAnimator");
        // 30 points is not enough. Reaching PointsNeededToActivate turns ultimate readiness on,
        // starts the ready glow and plays its sound. Half a second later the glow is in its middle
        // clip and smoke has spawned.
        f.IncreasePoints(30);
        Assert.Equal(30, f.CurrentPoints);
        Assert.False(vfx.UltReady);
        f.IncreasePoints(30);
        Assert.Equal(f.GetComponent<SpecialMove>().PointsNeededToActivate, f.CurrentPoints);
        Assert.True(vfx.UltReady);
        Assert.Equal("UltReadyEffect_Start", glow.CurrentClip.name);
        Assert.Contains(FMODUnity.RuntimeManager.Instances, i => i.Path.EndsWith("UltReady_01") && i.Started);
        StepSeconds(0.5f);
        Assert.Equal("UltReadyEffect_Middle", glow.CurrentClip.name);
        Assert.True(Count("UltEffectSmoke(Clone)") + Count("UltEffectSmoke2(Clone)") + Count("UltEffectSmoke3(Clone)") > 3);

        // A further increase plays the sparkle only once.
        f.IncreasePoints(30);
        Assert.Equal(50, f.CurrentPoints);
        Assert.Equal(1, Count("UltEffectSparkle(Clone)"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void FreezeStatusEndsWithTheFreezeAndItsEffectShattersAndGoes()
    {
        // The ice status prefab is registered, inactive, before the fighter is built. Its effect
        // is Frozen and its death particle is an ice shard.
        var ice = new GameObject("Ice_StatusEffect");
        ice.SetActive(false);
        var status = ice.AddComponent<StatusEffectScript>();
        Fighters.Set(status, "myStatusEffect", StatusEffect.Frozen);
        Fighters.Set(status, "DeathParticle", Resources.Load("Effects/IceShard"));
        ice.AddComponent<ParticleSpawner>();
        Resources.Register("Ice_StatusEffect", ice);
        KOpController f = Fighter();

        // as a freezing projectile's hit does
        f.StartFreezeControls(1f);
        f.SetStatusEffect(StatusEffect.Frozen);
        Object.Instantiate(Resources.Load("Ice_StatusEffect"), f.transform);
        // During the 1 s freeze a held right stick does not move the fighter. After 1.05 s the
        // status is cleared and controls are free. One frame later the status object has removed
        // itself, left five shards, and the fighter starts to move.
        Pad.Set(0, Pad.State(lx: 1));
        StepSeconds(0.9f);
        Assert.Equal(0f, f.transform.position.x);
        Assert.Equal(StatusEffect.Frozen, f.curStatusEffect);
        StepSeconds(0.15f);
        Assert.Equal(StatusEffect.None, f.curStatusEffect);
        Assert.False(f.controls_frozen);
        Step();
        Assert.Null(f.GetComponentInChildren<StatusEffectScript>());
        Assert.Equal(5, Count("IceShard(Clone)"));
        Assert.True(f.transform.position.x > 0f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AFighterSetOnTheSecondSlotWithoutAProfileTakesThatSlotsProfile()
    {
        // Slot 1's profile is set to singleAxis. The prefab has playerIndex 1 and no profile of
        // its own, so it takes slot 1's profile, and an A press on pad 1 makes it jump.
        Fighters.Scene().Players[1].Profile.singleAxis = true; // A jumps
        Fighters.Floor();
        GameObject prefab = Fighters.Prefab(setup: p => p.GetComponent<KOpController>().playerIndex = 1);
        var f = ((GameObject)Object.Instantiate(prefab, new Vector3(0, Fighters.Stand), Quaternion.identity)).GetComponent<KOpController>();
        Step(3);
        Pad.Set(1, Pad.State(a: true));
        Step();
        Assert.Equal(1, f.jumpsLeft);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void EveryXPPickupPlaysTheSparkleAtTheSameSpot()
    {
        KOpController f = Fighter();
        // Two pickups in a row leave the UpVFX anchor at y -0.1, so the offset does not pile up.
        Transform up = f.PlayerAnimController.transform.Find("UpVFX");
        f.PlayXPPickupEffect(); // as a crystal's trigger does
        f.PlayXPPickupEffect();
        Assert.Equal(-.1f, up.localPosition.y, 3);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void IntroPlaysOnTheWholeBodyAndEndsWithItsClip()
    {
        KOpController f = Fighter();
        CharacterAnimControllerV2 anim = f.PlayerAnimController;
        // The intro plays on the body sprite and hides the head. Within 0.6 s it returns to
        // Body_Idle and shows the head again.
        f.PlayCharacterIntro();
        Assert.Equal("FullBody_Intro", Clip(anim.BodySprite));
        Assert.False(anim.HeadSprite.GetComponent<Renderer>().enabled);
        StepSeconds(0.6f);
        Assert.Equal("Body_Idle", Clip(anim.BodySprite));
        Assert.True(anim.HeadSprite.GetComponent<Renderer>().enabled);
        Assert.Empty(Debug.Errors);
    }
}
