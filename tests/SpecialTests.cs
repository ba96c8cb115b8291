/*
 * Tests character special moves and ultimates on a staged scene. Prefab builds an inactive object
 * with the given components and registers it with Resources under a path. Stage uses it for the
 * ultimate's portrait and action lines, and Fighter builds that stage, a fighter and, for a
 * nonzero `other`, an opponent at that x. Tests drive pad 0 with held states or with Tap and step
 * frames (F is one frame at 60 fps). They assert on the fighter's flags, motion, spawned objects,
 * points and charge, and on the opponent's damage. PortraitEnds steps until the ultimate's time
 * freeze lifts, and every test ends with NoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Issue 6: special movements and ultimates.
public class SpecialTests : EngineTest
{
    /// <summary>
    /// One frame at 60 fps. A velocity of "v - gravity * F" is v after one frame of gravity.
    /// </summary>
    const float F = 1f / 60f;

    /// <summary>
    /// A weapon that only records the aim handed to its Attack, so a test can read the direction an
    /// ultimate fired in.
    /// </summary>
    public class UltProbe : Weapon
    {
        public Vector3? fired;
        void Attack(Vector3 aim) { fired = aim; }
    }

    static GameObject Prefab(string path, params Type[] parts)
    {
        // The object is named after the last path segment, so "UI/HUDActionLines" makes
        // "HUDActionLines". The RectTransform lets UI prefabs go under a Canvas.
        var go = new GameObject(path.Split('/').Last(), typeof(RectTransform));
        // The prefab is deactivated before any component is added, so none of them starts up as a
        // live scene object.
        go.SetActive(false);
        foreach (Type t in parts)
            go.AddComponent(t);
        Resources.Register(path, go);
        return go;
    }

    // The stage: floor, the main camera's CameraController, and the portrait and action lines the
    // ultimate shows.
    static void Stage()
    {
        Fighters.Scene();
        Fighters.Floor();
        Camera.main.gameObject.AddComponent<CameraController>();
        var lines = Prefab("UI/HUDActionLines", typeof(ActionLines));
        // The ActionLines member named "lines" is set by name to an Image on the same object.
        Fighters.Set(lines.GetComponent<ActionLines>(), "lines", lines.AddComponent<Image>());
        var portrait = Prefab("UI/SpecialPortrait", typeof(SpecialPortraitBehavior));
        var spb = portrait.GetComponent<SpecialPortraitBehavior>();
        spb.attackingCharacter = portrait.AddComponent<Image>();
        spb.bg = new GameObject("BG", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        spb.bg.transform.SetParent(portrait.transform);
        // Each character name gets a sprite with that name, so a test can see which portrait was
        // shown by reading the sprite's name.
        foreach (string n in new[] { "Ace", "Cosmo", "Driver", "Jiro", "Judai", "Miyuki", "Saito", "Tachibana" })
            Fighters.Set(spb, n, new Sprite { name = n });
    }

    static KOpController Fighter(PlayerCharacter pc = PlayerCharacter.Ninja, Type movement = null,
        Action<GameObject> setup = null, Vector3? at = null, float other = 0, Type special = null)
    {
        Stage();
        KOpController f = Fighters.Build(pc, at: at, movement: movement, setup: setup, special: special);
        // Only a nonzero `other` builds an opponent, so an opponent cannot be placed at exactly x
        // 0.
        if (other != 0)
            Fighters.Target(x: other);
        Pad.Release(0);
        Step(3);
        return f;
    }

    /// <summary>
    /// One frame pressed and one released, so each Tap costs two steps.
    /// </summary>
    static void Tap(XInputDotNetPure.GamePadState press)
    {
        Pad.Set(0, press);
        Step();
        Pad.Release(0);
        Step();
    }

    /// <summary>
    /// The failure message lists every logged error.
    /// </summary>
    static void NoErrors() => Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));

    static void PortraitEnds()
    {
        // Steps until time runs again, giving up after 200 frames.
        for (int i = 0; i < 200 && Time.timeScale == 0; i++)
            Step();
    }

    static int Count(string name) => FighterTests.Count(name);

    /// <summary>
    /// The fighter in player slot 1, the opponent.
    /// </summary>
    static KOpController Other => Fighters.Scene().Players[1].pcScript;

    [Fact]
    public void UltimateShowsPortraitSpawnsAndFiresItsWeaponAndSpendsThePoints()
    {
        KOpController f = Fighter(setup: p => p.GetComponent<SpecialMove>().WeaponToUse = Fighters.Weapon(typeof(UltProbe), "Ult"), other: 1);
        f.CurrentPoints = 49;
        Tap(Pad.State(x: true));
        // At 49 points the ultimate does nothing: no Ult clone appears and no points are spent.
        Assert.Equal(0, Count("Ult(Clone)"));
        Assert.Equal(49, f.CurrentPoints);

        f.IncreasePoints(1);
        Vector3 at = f.CurrentWep.transform.position;
        // With IncreasePoints(1) the fighter has 50, enough for the ultimate. The right stick at
        // rx -1 sets its aim.
        Pad.Set(0, Pad.State(x: true, rx: -1));
        Step();
        UltProbe ult = f.GetComponentInChildren<UltProbe>();
        // The probe fired at exactly Vector3.left. It was spawned at the current weapon's position
        // with the fighter as its user, and all 50 points were spent.
        Assert.Equal(Vector3.left, ult.fired);
        Assert.Same(f.gameObject, ult.user);
        Assert.Equal(at, ult.transform.position);
        Assert.Equal(0, f.CurrentPoints);
        var portrait = Object.FindObjectOfType<SpecialPortraitBehavior>();
        // The ninja's portrait uses the Tachibana sprite.
        Assert.Equal("Tachibana", portrait.attackingCharacter.sprite.name);
        Assert.Same(Object.FindObjectOfType<Canvas>().transform, portrait.transform.parent);
        Assert.NotNull(Object.FindObjectOfType<ActionLines>());
        Step();
        // One frame later time is stopped, the camera is under manual control, and the opponent's
        // "paused" member is set.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Camera.main.GetComponent<CameraController>().InManualCamera());
        Assert.True(Fighters.Get<bool>(Other, "paused"));

        Pad.Release(0);
        // 90 frames carry the ultimate past its portrait. Time runs again, the portrait and lines
        // are gone, and the opponent is unpaused.
        Step(90);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<SpecialPortraitBehavior>());
        Assert.Null(Object.FindObjectOfType<ActionLines>());
        Assert.False(Fighters.Get<bool>(Other, "paused"));
        NoErrors();
    }

    [Fact]
    public void SportsUltimateSwapsTheWeaponAndRaisesMoveJumpForcesAndJumpsForRoidTimer()
    {
        GameObject roids = Fighters.Weapon(name: "Roids");
        KOpController f = Fighter(PlayerCharacter.Sports, special: typeof(SpecialSteroids), setup: p =>
        {
            var s = p.GetComponent<SpecialSteroids>();
            s.User = p; // SpecialSteroids.Awake sets User2 only
            s.WeaponToUse = roids;
            s.NewMoveSpeed = 4f;
            s.NewJumpForce = 5f;
            s.NewJumpNumber = 3f;
            s.RoidTimer = 2f;
            p.AddComponent<ParticleSpawner>();
        });
        GameObject primary = f.PrimaryWeapon;
        f.CurrentPoints = 50;
        Tap(Pad.State(lt: 1));
        // A jump first leaves jumpsLeft at 2 before the ultimate.
        Assert.Equal(2, f.jumpsLeft);
        Tap(Pad.State(y: true));
        Assert.Same(roids, f.PrimaryWeapon);
        Assert.Equal("Roids(Clone)", f.CurrentWep.name);
        // The ultimate replaces move force, jump force and jumps left with the New values, so
        // jumpsLeft becomes 3 even after one jump was used.
        Assert.Equal((4f, 5f, 3f), (f.moveForce, f.jumpForce, f.jumpsLeft));
        Assert.Equal(0, f.CurrentPoints);

        PortraitEnds();
        StepSeconds(1.9f);
        // At 1.9 s the boost is still on.
        Assert.Equal(4f, f.moveForce);
        StepSeconds(0.3f);
        // By 2.2 s the 2 s RoidTimer has run out; the original primary weapon and its BasicWeapon
        // clone are back.
        Assert.Same(primary, f.PrimaryWeapon);
        Assert.Equal("BasicWeapon(Clone)", f.CurrentWep.name);
        Assert.Equal((2f, 3f), (f.moveForce, f.jumpForce)); // the values SpecialSteroids took at Awake
        NoErrors();
    }

    [Fact]
    public void CosmicLadGlitchesOnSpecialOrAHeldJumpForHalfASecondWithACooldownAndLandingRefills()
    {
        KOpController f = Fighter(PlayerCharacter.CosmicLad, typeof(AstroSpecial));
        CharacterController2D1 cc = f.GetComponent<CharacterController2D1>();
        AstroSpecial astro = f.GetComponent<AstroSpecial>();
        // A jump first, then special with the stick right starts the glitch in the air.
        Tap(Pad.State(lt: 1));
        Pad.Set(0, Pad.State(a: true, lx: 1));
        Step();
        Assert.True(f.glitching);
        // While glitching the character controller is disabled, and the fighter is moved directly.
        Assert.False(cc.enabled);
        float x = f.transform.position.x, y = f.transform.position.y;
        Step(10);
        // Ten frames move it exactly 10 × 0.042 = 0.42 right, with no vertical change.
        Assert.Equal(x + 10 * .042f, f.transform.position.x, 3);
        Assert.Equal(y, f.transform.position.y, 3);
        Pad.Release(0);
        // The count starts at 11: the start frame plus the ten already stepped.
        int frames = 11;
        for (; f.glitching; frames++)
            Step();
        // 30 or 31 frames is about half a second at 60 fps.
        Assert.InRange(frames, 30, 31);
        Assert.True(cc.enabled);
        Assert.Equal(0, astro.specialMoveCharge);
        // Leaving the glitch re-enables the controller, spends the charge and sets an upward
        // velocity of 1.5.
        Assert.Equal(1.5f, cc.velocity.y);

        StepSeconds(1.5f);
        Assert.True(cc.isGrounded);
        // Landing refills the charge to 1.
        Assert.Equal(1, astro.specialMoveCharge);
        Tap(Pad.State(a: true));
        Assert.False(f.glitching); // 2.65 s cooldown
        StepSeconds(1.3f);
        Pad.Set(0, Pad.State(lt: 1));
        // Holding jump for 19 frames does not glitch; releasing it on the 20th frame does.
        Step(19);
        Assert.False(f.glitching);
        Pad.Release(0);
        Step();
        Assert.True(f.glitching);
        NoErrors();
    }

    [Fact]
    public void CardgamesThrowsThreeCardBlocksThatGlideIntoAPlatformBelowWithACooldown()
    {
        Prefab("CardHelper", typeof(CardHelper), typeof(tk2dSprite));
        var card = Prefab("CardBlock", typeof(BoxCollider2D), typeof(tk2dTiledSprite), typeof(ParticleSpawner), typeof(BlockBehavior), typeof(CardBehavior));
        // The card's collider is 0.24 square, so placed side by side the cards touch.
        card.GetComponent<BoxCollider2D>().size = new Vector2(.24f, .24f);
        card.GetComponent<BlockBehavior>().chosenBlockType = BlockType.Card;
        KOpController f = Fighter(PlayerCharacter.Cardgames, typeof(CardSpecial));
        // The CardHelper's renderer shows whether the special is ready.
        Renderer shown = Object.FindObjectOfType<CardHelper>().GetComponent<Renderer>();
        Tap(Pad.State(lt: 1));
        // The fighter jumps and rises 10 frames, so the cards are thrown below it in the air.
        Step(10);
        Tap(Pad.State(a: true));
        Vector3 at = f.transform.position;
        Assert.True(f.teleporting);
        // During the throw the fighter is teleporting and the ready marker is hidden.
        Assert.False(shown.enabled);
        StepSeconds(0.3f);
        Assert.False(f.teleporting);
        var cards = Object.FindObjectsOfType<CardBehavior>().Select(c => c.transform.position).OrderBy(p => p.x).ToArray();
        Assert.Equal(3, cards.Length);
        // The three cards sit 0.24 apart, one card width, in a row at one height.
        Assert.Equal(new Vector3(.24f, 0), cards[1] - cards[0]);
        Assert.Equal(new Vector3(.24f, 0), cards[2] - cards[1]);
        Assert.InRange(at.y - cards[1].y, .45f, .5f);
        // The middle card is centred under the fighter, 0.45 to 0.5 below where it stood.
        Assert.Equal(at.x, cards[1].x, 3);
        Assert.All(Object.FindObjectsOfType<CardBehavior>(), c => Assert.True(c.GetComponent<BoxCollider2D>().enabled));

        StepSeconds(1f);
        Assert.True(f.GetComponent<CharacterController2D1>().isGrounded);
        // Card centre + 0.12 (half of 0.24) + Fighters.Stand is the height of a fighter standing
        // on the cards.
        Assert.Equal(cards[1].y + .12f + Fighters.Stand, f.transform.position.y, 3); // standing on the cards
        Tap(Pad.State(lt: 1));
        Tap(Pad.State(a: true));
        // An immediate second throw adds nothing, so there are still 3 cards: the special is on
        // cooldown.
        Assert.Equal(3, Object.FindObjectsOfType<CardBehavior>().Length);
        StepSeconds(3f);
        // After 3 s the ready marker shows again.
        Assert.True(shown.enabled);
        NoErrors();
    }

    [Fact]
    public void PsyFighterWindupBreaksBlocksAheadThenDashesAlongTheStickWithItsHitbox()
    {
        var hitbox = Prefab("DashHitbox", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(DashBehavior));
        hitbox.GetComponent<BoxCollider2D>().isTrigger = true;
        hitbox.GetComponent<BoxCollider2D>().size = new Vector2(.3f, .3f);
        // The dash hitbox is a kinematic trigger, 0.3 square.
        hitbox.GetComponent<Rigidbody2D>().isKinematic = true;
        KOpController f = Fighter(PlayerCharacter.PsyFighter, typeof(DriverSpecial), other: 1.2f);
        // One brick just ahead at standing height and one above the fighter at (0, 0.6); only the
        // one ahead should break.
        BlockBehavior block = BlockTests.Block(BlockType.Brick, new Vector3(.22f, Fighters.Stand));
        BlockBehavior beside = BlockTests.Block(BlockType.Brick, new Vector3(0, .6f));
        Step();
        Pad.Set(0, Pad.State(a: true, lx: 1));
        Step();
        // Special with the stick right for one frame, then only the stick, starts the windup.
        Pad.Set(0, Pad.State(lx: 1));
        Step();
        Assert.True(f.teleporting);
        // During the windup the fighter is teleporting with gravity set to 0.
        Assert.Equal(0f, f.gravity);
        float x = f.transform.position.x;
        StepSeconds(0.25f);
        Assert.True(block);
        // For 0.25 s the windup holds the fighter in place, and the brick ahead still stands.
        Assert.Equal(x, f.transform.position.x);
        Step(6);
        // Six frames later the brick ahead is broken, while the one above is untouched.
        Assert.False(block);
        Assert.True(beside);
        Step();
        Assert.True(f.GetComponent<DriverSpecial>().MoveActivated);
        Assert.NotNull(f.GetComponentInChildren<DashBehavior>());
        // The dash is active, with its hitbox as a child of the fighter and the charge spent.
        Assert.Equal(0, f.GetComponent<DriverSpecial>().specialMoveCharge);
        StepSeconds(0.4f);
        Assert.InRange(f.transform.position.x, 1.4f, 1.8f); // 11 falling linearly to 0 over 0.33 s
        // The dash carries the fighter through the opponent at 1.2, dealing 5 damage credited to
        // slot 0. The hitbox is gone once the dash ends.
        Assert.Equal(5f, Other.damage);
        Assert.Equal(0, Other.GetLAstHitIndex());
        Assert.Null(f.GetComponentInChildren<DashBehavior>());
        NoErrors();
    }

    [Fact]
    public void PsyFighterUltimateArmFollowsItsTargetAndTheUltimateEndsThroughForceEndUlt()
    {
        GameObject ult = Fighters.Weapon(typeof(DriverUltWeapon), "DriverUlt");
        var beam = ult.GetComponent<DriverUltWeapon>();
        (beam.iNumberOfAttacks, beam.iBulletsPerAttack, beam.fWinduptoAttack, beam.fBeamPlayTime, beam.fBeamLength) = (1, 1, .2f, 5f, 3f);
        // With no shoot locations, the beam's collector and its particle members (set by name)
        // come from these registered prefabs.
        beam.ShootLocations = new GameObject[0];
        beam.CollectorToSpawn = Prefab("Collector", typeof(HitTargetCollector)).GetComponent<HitTargetCollector>();
        Fighters.Set(beam, "BeamParticle", Prefab("Beam", typeof(LineRenderer)));
        Fighters.Set(beam, "BeamEndParticle", Prefab("BeamEnd"));
        var arm = new GameObject("UltArm", typeof(tk2dSprite), typeof(FlickerScript), typeof(PsyFighterUltArm));
        var aim = new GameObject("Aim");
        arm.transform.SetParent(ult.transform);
        aim.transform.SetParent(ult.transform);
        // The arm's Target member, set by name, is the Aim object. Both are children of the ult
        // weapon, so they come along with every copy of it.
        Fighters.Set(arm.GetComponent<PsyFighterUltArm>(), "Target", aim.transform);
        KOpController f = Fighter(PlayerCharacter.PsyFighter, typeof(DriverSpecial), p => p.GetComponent<SpecialMove>().WeaponToUse = ult);
        f.CurrentPoints = 50;
        Tap(Pad.State(x: true));
        Assert.True(f.amUlting);
        PortraitEnds();
        StepSeconds(0.3f);
        // 0.3 s is past the 0.2 s windup, and exactly one beam exists.
        Assert.Equal(1, Count("Beam(Clone)"));
        DriverUltWeapon spawned = f.GetComponentInChildren<DriverUltWeapon>();
        Transform ultArm = spawned.transform.Find("UltArm");
        // The arm's renderer is off at this point.
        Assert.False(ultArm.GetComponent<Renderer>().enabled);
        spawned.transform.Find("Aim").rotation = Quaternion.Euler(0, 0, 40);
        Step();
        // One frame after Aim turns to 40 degrees, the arm's z rotation matches it.
        Assert.Equal(40f, ultArm.rotation.eulerAngles.z, 3);

        f.FallOffStage(1f);
        Step();
        // Falling off the stage removes the ultimate weapon and its beam.
        Assert.Null(f.GetComponentInChildren<DriverUltWeapon>());
        Assert.Equal(0, Count("Beam(Clone)"));
        NoErrors();
    }

    [Fact]
    public void PsyFighterUltimateFiredDuringTheDashGivesGravityBack()
    {
        // Here the dash hitbox prefab carries only a DashBehavior.
        Prefab("DashHitbox", typeof(DashBehavior));
        KOpController f = Fighter(PlayerCharacter.PsyFighter, typeof(DriverSpecial), p => p.GetComponent<SpecialMove>().WeaponToUse = Fighters.Weapon(typeof(UltProbe), "Ult"));
        f.CurrentPoints = 50;
        Pad.Set(0, Pad.State(a: true, lx: 1));
        Step();
        Pad.Set(0, Pad.State(lx: 1));
        StepSeconds(0.6f); // the windup's freeze is over, the dash still runs
        Assert.True(f.GetComponent<DriverSpecial>().MoveActivated);
        // The dash still holds gravity at 0.
        Assert.Equal(0f, f.gravity);
        Tap(Pad.State(x: true));
        Assert.NotNull(f.GetComponentInChildren<UltProbe>());
        PortraitEnds();
        StepSeconds(0.5f);
        // Once the ultimate has fired and the portrait has ended, gravity is back at
        // gravityDefault.
        Assert.Equal(f.gravityDefault, f.gravity);
        NoErrors();
    }

    static KOpController Fencer(float other)
    {
        var rose = Prefab("Rose", typeof(tk2dSprite), typeof(StepIndicator));
        // The test reads sprite 11 while the special is charged and 10 once it is spent.
        rose.GetComponent<StepIndicator>().StepSprites = new[] { 10, 11 };
        Prefab("GrappleHelper", typeof(LineRenderer), typeof(GrappleBehavior));
        var hook = Prefab("GrappleProjectile", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(GrappleLineBehavior));
        hook.GetComponent<BoxCollider2D>().isTrigger = true;
        // The grapple hook is a 0.05-square trigger.
        hook.GetComponent<BoxCollider2D>().size = new Vector2(.05f, .05f);
        Prefab("UI/UI_DashIndicator_Saito", typeof(LineRenderer));
        new GameObject("BlockAudio").AddComponent<audio_blockDestructionManager>();
        return Fighter(PlayerCharacter.Fencergal, typeof(FencerSpecial), p =>
        {
            p.GetComponent<FencerSpecial>().rose = rose;
            GameObject w = p.GetComponent<KOpController>().PrimaryWeapon;
            // The primary weapon shoots from its own object.
            w.GetComponent<Weapon>().ShootLocations = new[] { w };
        }, other: other);
    }

    [Fact]
    public void FencergalAimsWhileSpecialIsHeldAndHerGrapplePullsHerToABlock()
    {
        KOpController f = Fencer(0);
        // A permanent block up and to the right, along the 45-degree line the grapple is aimed on.
        BlockTests.Block(BlockType.Permanent, new Vector3(1.2f, 1.3f), .3f, .3f);
        tk2dSprite rose = Object.FindObjectOfType<StepIndicator>().GetComponent<tk2dSprite>();
        Assert.Equal(11, rose.spriteId);
        Pad.Set(0, Pad.State(a: true, rx: 1, ry: 1));
        Step(3);
        GameObject marker = GameObject.Find("UI_DashIndicator_Saito(Clone)");
        Assert.True(marker.activeSelf);
        // The aim marker sits 1.25 along the normalized stick direction: (1, 1)/√2 × 1.25 ≈
        // (0.884, 0.884) from the fighter. No hook exists while special is held.
        Assert.Equal(f.transform.position + new Vector3(1, 1).normalized * 1.25f, marker.transform.position);
        Assert.Null(Object.FindObjectOfType<GrappleLineBehavior>());
        Pad.Set(0, Pad.State(rx: 1, ry: 1));
        // Letting go of special fires the hook. It hides the marker, spends the charge and
        // switches the rose to sprite 10.
        Step();
        Assert.False(marker.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<GrappleLineBehavior>());
        Assert.Equal(0, f.GetComponent<FencerSpecial>().specialMoveCharge);
        Assert.Equal(10, rose.spriteId);
        Pad.Release(0);
        // After 15 frames the hook has caught and the fighter is grappling.
        Step(15);
        Assert.True(f.grappling);
        Vector3 from = f.transform.position;
        StepSeconds(0.2f);
        Assert.True(f.transform.position.x - from.x > .4f);
        // Within 0.2 s the pull moves the fighter more than 0.4 both right and up.
        Assert.True(f.transform.position.y - from.y > .4f);
        StepSeconds(0.3f);
        Assert.False(f.grappling);
        // By 0.5 s the grapple is over and the line is removed.
        Assert.Null(Object.FindObjectOfType<GrappleLineBehavior>());

        StepSeconds(1.5f);
        Assert.Equal(1, f.GetComponent<FencerSpecial>().specialMoveCharge);
        // 1.5 s later the charge is back at 1 and the rose shows 11 again.
        Assert.Equal(11, rose.spriteId);
        NoErrors();
    }

    [Fact]
    public void FencergalsGrappleOnAFighterPullsBothTogether()
    {
        KOpController f = Fencer(1.6f);
        Step(5);
        // The aim points straight at the opponent, 1.6 to the right.
        Vector3 aim = (Other.transform.position - f.transform.position).normalized;
        Pad.Set(0, Pad.State(a: true, rx: aim.x, ry: aim.y));
        Step();
        Pad.Set(0, Pad.State(rx: aim.x, ry: aim.y));
        Step(12);
        Assert.True(f.grappling);
        Assert.True(Other.grappleHooked);
        // The hook catches the opponent, marking it hooked and freezing its controls.
        Assert.True(Other.controls_frozen);
        StepSeconds(0.2f);
        Assert.False(Other.grappleHooked);
        Assert.InRange(f.transform.position.x, .45f, .8f);
        // After 0.2 s the hook has let go and both fighters have been pulled toward each other,
        // into overlapping ranges around x 0.65 to 0.8.
        Assert.InRange(Other.transform.position.x, .65f, .9f);
        NoErrors();
    }

    /// <summary>
    /// Registers the meter prefab with a Fill child and returns the prefab's Fill. Fill(f) reads
    /// the one in the fighter's own meter.
    /// </summary>
    static Transform Meter()
    {
        var meter = Prefab("UI/UI_SpecialResourceMeter", typeof(MovementResourceMeter));
        var fill = new GameObject("Fill", typeof(tk2dSprite));
        fill.transform.SetParent(meter.transform);
        meter.GetComponent<MovementResourceMeter>().Fill = fill.transform;
        return fill.transform;
    }

    static Transform Fill(KOpController f) => f.GetComponentInChildren<MovementResourceMeter>().Fill;

    [Fact]
    public void MechaFliesByJetpackWhileJumpIsHeldUntilTheFuelRunsOutAndLandingRefuels()
    {
        Meter();
        KOpController f = Fighter(PlayerCharacter.Mecha, typeof(JiroSpecial));
        CharacterController2D1 cc = f.GetComponent<CharacterController2D1>();
        Pad.Set(0, Pad.State(lt: 1));
        StepSeconds(0.75f);
        // After 0.75 s of holding jump the fighter rises at 1.45 less one frame of gravity. It is
        // in its action, with the fuel fill at about half and shown.
        Assert.Equal(1.45f - f.gravity * F, cc.velocity.y, 3);
        Assert.True(f.inAction);
        Assert.Equal(0.5f, Fill(f).localScale.x, 1);
        Assert.True(Fill(f).GetComponent<Renderer>().enabled);
        float y = f.transform.position.y;
        StepSeconds(0.5f);
        // Over the next 0.5 s it climbs more than 0.6.
        Assert.True(f.transform.position.y - y > .6f);
        StepSeconds(0.5f);
        Assert.True(cc.velocity.y < 0); // out of fuel, still holding
        // With the fuel gone the fill is at 0.
        Assert.Equal(0f, Fill(f).localScale.x, 3);
        Pad.Release(0);
        StepSeconds(2f);
        Assert.True(cc.isGrounded);
        // Back on the ground the meter is hidden, and a new hold flies again, rising faster than 1
        // after 0.5 s.
        Assert.False(Fill(f).GetComponent<Renderer>().enabled);
        Pad.Set(0, Pad.State(lt: 1));
        StepSeconds(0.5f);
        Assert.True(cc.velocity.y > 1f);
        NoErrors();
    }

    [Fact]
    public void MagicalGirlHoversWhileJumpIsHeldFallingForUpTo2Point5Seconds()
    {
        Meter();
        KOpController f = Fighter(PlayerCharacter.MagicalGirl, typeof(MiyukiSpecial), at: new Vector3(0, 2f));
        CharacterController2D1 cc = f.GetComponent<CharacterController2D1>();
        Pad.Set(0, Pad.State(lt: 1));
        StepSeconds(0.2f);
        // From y 2, the first 0.2 s of holding jump is still the rising jump, not the hover.
        Assert.False(f.inAction); // rising
        StepSeconds(0.5f);
        Assert.True(f.inAction);
        // While hovering, the velocity each frame is only one frame of gravity, -gravity × F.
        Assert.Equal(-f.gravity * F, cc.velocity.y, 3);
        float y = f.transform.position.y;
        StepSeconds(1.5f);
        // Falling at that fixed rate, 1.5 s drops the fighter by 1.5 × gravity × F.
        Assert.Equal(y - 1.5f * f.gravity * F, f.transform.position.y, 1);
        // After about 2 s of hovering the fill is between 0.15 and 0.35.
        Assert.InRange(Fill(f).localScale.x, .15f, .35f);
        StepSeconds(0.8f);
        Assert.False(f.inAction);
        // By 3 s the hover has ended, and the fighter falls freely faster than 1.
        Assert.True(cc.velocity.y < -1f);
        NoErrors();
    }

    [Fact]
    public void NinjaShowsTheSilhouetteWhileSpecialIsHeldAndTeleportsOnReleaseLeavingAKawarimi()
    {
        Prefab("UI/UI_NinjaSilhouette", typeof(LineRenderer));
        Prefab("Ninja_Kawarimi");
        KOpController f = Fighter(PlayerCharacter.Ninja, typeof(NinjaSpecial));
        Pad.Set(0, Pad.State(a: true, ly: 1));
        Step(3);
        GameObject shadow = GameObject.Find("UI_NinjaSilhouette(Clone)");
        Assert.True(shadow.activeSelf);
        Vector3 from = f.transform.position;
        // Holding special with the stick up shows the silhouette 1.25 above the fighter.
        Assert.Equal(from + new Vector3(0, 1.25f), shadow.transform.position);
        Pad.Set(0, Pad.State(ly: 1));
        UnityEngine.Random.InitState(0); // its first 15 values are 0.06 or more: the decoy
        Step();
        Pad.Release(0);
        // Releasing special starts the teleport. It hides the silhouette and the body sprite, and
        // leaves the kawarimi where the fighter stood.
        Step();
        Assert.False(shadow.activeSelf);
        Assert.True(f.teleporting);
        Assert.False(f.PlayerAnimController.BodySprite.GetComponent<Renderer>().enabled);
        Assert.Equal(from, GameObject.Find("Ninja_Kawarimi(Clone)").transform.position);
        StepSeconds(0.15f);
        Assert.False(f.teleporting);
        Assert.True(f.PlayerAnimController.BodySprite.GetComponent<Renderer>().enabled);
        // After 0.15 s the teleport is over, the body shows again and the fighter is 1.25 to 1.35
        // higher.
        Assert.InRange(f.transform.position.y - from.y, 1.25f, 1.35f);
        Tap(Pad.State(a: true));
        Assert.False(f.teleporting); // 2.15 s cooldown
        NoErrors();
    }

    [Fact]
    public void NinjaShadowCloneReplaysItsOwnersMovesAimAndSprites30FramesLate()
    {
        var clonePrefab = Prefab("MitarixShadowClone", typeof(MitarixShadowClone), typeof(TurretBodyScript), typeof(PlayerIndicators));
        var clone = clonePrefab.GetComponent<MitarixShadowClone>();
        var body = clonePrefab.GetComponent<TurretBodyScript>();
        // The body and head sprites are shared between the TurretBodyScript and the clone's own
        // fields, and are parented to the prefab with the arm.
        body.BodySprite = clone.ninjaBodySprite = new GameObject("Body", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
        body.HeadSprite = clone.ninjaHeadSprite = new GameObject("Head", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
        clone.arm = new GameObject("Arm").transform;
        foreach (Component c in new Component[] { body.BodySprite, body.HeadSprite, clone.arm })
            c.transform.SetParent(clonePrefab.transform);
        // The clone's bodyScript member is set by name.
        Fighters.Set(clone, "bodyScript", body);
        clone.pIndicator = clonePrefab.GetComponent<PlayerIndicators>();
        // Four player indicators, P1 to P4, are made; the clone shows only its owner's.
        clone.pIndicator.Indicators = Enumerable.Range(1, 4).Select(i => new GameObject("P" + i)).ToArray();
        foreach (GameObject g in clone.pIndicator.Indicators)
            g.transform.SetParent(clonePrefab.transform);
        GameObject ult = Fighters.Weapon(typeof(TurretWeapon), "ShadowUlt");
        var turret = ult.GetComponent<TurretWeapon>();
        (turret.UltimateTurret, turret.TimedLife, turret.Turret, turret.TurretList) = (true, 8f, Fighters.Weapon(name: "CloneGun"), new System.Collections.Generic.List<GameObject>());
        // The turret's ShadowCloneTurret member is set by name.
        Fighters.Set(turret, "ShadowCloneTurret", true);
        KOpController f = Fighter(setup: p => p.GetComponent<SpecialMove>().WeaponToUse = ult);
        f.CurrentPoints = 50;
        Tap(Pad.State(y: true));
        PortraitEnds();
        clone = Object.FindObjectOfType<MitarixShadowClone>();
        Assert.Same(f, clone.user);
        // The turret weapon is parented to the clone, and the clone's user is the fighter.
        Assert.Same(clone.transform, Object.FindObjectOfType<TurretWeapon>().transform.parent);
        Assert.Equal("BasicWeapon(Clone)", Object.FindObjectOfType<TurretWeapon>().TurretList.Single().name); // the owner's weapon
        // Only P1 is active, matching the owner in slot 0.
        Assert.Equal(new[] { true, false, false, false }, clone.pIndicator.Indicators.Select(g => g.activeSelf));
        Vector3 at = clone.transform.position;
        // 40 frames let the clone settle at rest before the owner moves.
        Step(40);
        tk2dSprite ownerBody = f.PlayerAnimController.BodySprite, cloneBody = clone.GetComponent<TurretBodyScript>().BodySprite;
        int idle = ownerBody.spriteId;
        Pad.Set(0, Pad.State(lx: 1, ry: 1));
        Step(25);
        int moving = ownerBody.spriteId;
        Assert.NotEqual(idle, moving);
        // 25 frames after the owner starts moving right and aiming up, the clone has not moved,
        // still shows the idle sprite and its arm still points right.
        Assert.Equal(at, clone.transform.position);
        Assert.Equal(idle, cloneBody.spriteId);
        Assert.Equal(1f, clone.arm.right.x, 2);
        Step(10);
        // At 35 frames, past the 30-frame delay, the clone moves, shows the owner's moving sprite
        // and points its arm up.
        Assert.True(clone.transform.position.x > at.x);
        Assert.Equal(moving, cloneBody.spriteId);
        Assert.Equal(1f, clone.arm.right.y, 2);
        Pad.Release(0);
        Step(50);
        // 50 frames after release the clone has covered the owner's whole displacement and is idle
        // again.
        Assert.Equal(f.transform.position.x - at.x, clone.transform.position.x - at.x, 3);
        Assert.Equal(idle, cloneBody.spriteId);
        Pad.Set(0, Pad.State(rx: -1));
        Step(35);
        Assert.True(clone.arm.localScale.y < 0); // mirrored, as the owner's arm is when aiming left
        NoErrors();
    }

    [Fact]
    public void CosmicLadUltimateGlitchesForTheDetonatorsTimerThenBlastsWhatIsNearAndFallingOffSetsItOff()
    {
        var det = Prefab("Detonator", typeof(Detonator)).GetComponent<Detonator>();
        // The detonator's timer is 1 s.
        det.Timer = 1f;
        KOpController f = Fighter(PlayerCharacter.CosmicLad, typeof(AstroSpecial), p => p.GetComponent<SpecialMove>().WeaponToUse = det.gameObject, other: .8f);
        // One brick 0.6 to the left, within the blast, and one 2 to the left, beyond it.
        BlockBehavior near = BlockTests.Block(BlockType.Brick, new Vector3(-.6f, .3f)), far = BlockTests.Block(BlockType.Brick, new Vector3(-2f, .3f));
        f.CurrentPoints = 50;
        Tap(Pad.State(y: true));
        PortraitEnds();
        Assert.True(f.glitching);
        Assert.True(f.amUlting);
        Assert.NotNull(f.GetComponentInChildren<Detonator>());
        StepSeconds(0.8f);
        // At 0.8 s the opponent is unharmed.
        Assert.Equal(0f, Other.damage);
        StepSeconds(0.3f);
        Assert.False(f.glitching);
        Assert.False(f.amUlting);
        Assert.Null(f.GetComponentInChildren<Detonator>());
        // By 1.1 s the timer has fired. The glitch and the ultimate have ended, the opponent has
        // taken 10 credited to slot 0, the near brick is broken and the far one stands.
        Assert.Equal(10f, Other.damage);
        Assert.Equal(0, Other.GetLAstHitIndex());
        Assert.False(near);
        Assert.True(far);

        StepSeconds(3f);
        f.CurrentPoints = 50;
        Tap(Pad.State(y: true));
        PortraitEnds();
        Assert.True(f.glitching);
        // The opponent is moved 0.5 to the right of the fighter so the second blast reaches it.
        Other.transform.position = f.transform.position + Vector3.right * .5f;
        f.FallOffStage(1f);
        Step(2);
        Assert.False(f.glitching);
        Assert.Null(f.GetComponentInChildren<Detonator>());
        // Falling off the stage sets the detonator off early, adding another 10 for 20 in all.
        Assert.Equal(20f, Other.damage);
        NoErrors();
    }

    [Fact]
    public void SpecialsAndTheUltimateWaitWhileTheFighterIsFrozen()
    {
        Prefab("UI/UI_NinjaSilhouette", typeof(LineRenderer));
        KOpController f = Fighter(movement: typeof(NinjaSpecial), setup: p => p.GetComponent<SpecialMove>().WeaponToUse = Fighters.Weapon(typeof(UltProbe), "Ult"));
        f.CurrentPoints = 50;
        // Controls stay frozen for 0.5 s.
        f.StartFreezeControls(0.5f);
        Pad.Set(0, Pad.State(a: true, ly: 1));
        Step(5);
        Assert.Null(GameObject.Find("UI_NinjaSilhouette(Clone)"));
        Tap(Pad.State(ly: 1));
        Tap(Pad.State(y: true));
        Assert.False(f.teleporting);
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);
        Assert.Null(f.GetComponentInChildren<UltProbe>());
        // While frozen, neither the special nor the ultimate does anything: no silhouette, no
        // teleport, no probe, and all 50 points are kept.
        Assert.Equal(50, f.CurrentPoints);

        StepSeconds(0.5f);
        Tap(Pad.State(a: true, ly: 1));
        // Once the 0.5 s freeze is over, the same input teleports.
        Assert.True(f.teleporting);
        NoErrors();
    }
}
