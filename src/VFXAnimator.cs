/*
 * Turns the character's movement and combat events into visual effects by driving four directional
 * sprite animators and particle spawners, plus separate damage and ultimate ones. PlayVFXAnimation
 * is the main entry point: for each body animation state it picks which spawner gets which prefab.
 * It reads facing from the character animation controller, and grounding, velocity and remaining
 * jumps from the parent controller found in Start. The HasDashed and HasSlid flags persist between
 * calls, so dash and slide bursts fire once until Idle or Fall clears them. Start must run before
 * any other method, because it caches the components and the animators' starting local positions
 * that later effects restore or offset from. The ultimate-ready glow is a small state machine:
 * Start plays an intro, a completion callback switches to a middle clip, and End unsubscribes and
 * plays the outro.
 */
using System;
using UnityEngine;

/// <summary>
/// Expects a CharacterAnimControllerV2 on the same GameObject and a KOpController on it or on a
/// parent. Start dereferences the Left, Right, Up and ultimate animators without null checks, so
/// those must be assigned in the scene.
/// </summary>
public class VFXAnimator : MonoBehaviour
{
    /// <summary>
    /// Source of curBodyFacing and curAnimState. It is resolved in Start, so every facing check in
    /// PlayVFXAnimation and PlayUpThrusterEffect assumes Start has already run.
    /// </summary>
    private CharacterAnimControllerV2 myCharacterAnimController;

    /// <summary>
    /// Found with GetComponentInParent, which also searches this GameObject itself. Its jumpsLeft
    /// picks the jump prefab. The CharacterController2D1 on its GameObject supplies isGrounded and
    /// velocity, and is looked up again with GetComponent on every use rather than cached.
    /// </summary>
    private KOpController mypController;

    //Effects to spawn
    [SerializeField]
    private PlayerCharacter curPlayerCharacter;

    /// <summary>
    /// Prefab chosen when jumpsLeft reads 1 in the Jump state. SpawnLandingSmoke also puts it back
    /// on the Down spawner after its landing burst.
    /// </summary>
    [SerializeField]
    private GameObject JumpEffect;

    /// <summary>
    /// Chosen instead of JumpEffect when jumpsLeft reads 0 in the Jump state.
    /// </summary>
    [SerializeField]
    private GameObject DoubleJumpEffect;

    /// <summary>
    /// Emitted once per call by SpawnLandingSmoke and used nowhere else.
    /// </summary>
    [SerializeField]
    private GameObject LandEffect;

    /// <summary>
    /// Assigned to the Right spawner while moving left on the ground. MoveRightSmokeEffect mirrors
    /// it on the Left spawner when facing right.
    /// </summary>
    [SerializeField]
    private GameObject MoveLeftSmokeEffect;

    [SerializeField]
    private GameObject MoveRightSmokeEffect;

    /// <summary>
    /// One-shot burst on the first Move since the last Idle. The Right spawner carries
    /// DashLeftEffect and the Left spawner carries DashRightEffect, so the burst always appears on
    /// the side opposite the facing.
    /// </summary>
    [SerializeField]
    private GameObject DashLeftEffect;

    [SerializeField]
    private GameObject DashRightEffect;

    /// <summary>
    /// Like the dash prefabs, but fired on entering Slide, with a wider horizontal offset.
    /// </summary>
    [SerializeField]
    private GameObject SlideLeftEffect;

    [SerializeField]
    private GameObject SlideRightEffect;

    /// <summary>
    /// SpawnHurtSmoke picks HurtSmoke2 twice as often as HurtSmoke; the odds are traced in that
    /// method.
    /// </summary>
    [SerializeField]
    private GameObject HurtSmoke;

    [SerializeField]
    private GameObject HurtSmoke2;

    /// <summary>
    /// SpawnUltSmoke picks one of these three smoke prefabs with equal odds on each call.
    /// </summary>
    [SerializeField]
    private GameObject UltEffectSmoke;

    [SerializeField]
    private GameObject UltEffectSmoke2;

    [SerializeField]
    private GameObject UltEffectSmoke3;

    /// <summary>
    /// Spawned once, with ParentOnSpawn on, each time StartUltimateReadyEffect gets past its guard.
    /// </summary>
    [SerializeField]
    private GameObject UltEffectSparkle;

    /// <summary>
    /// Only the Fencergal Ult state uses these two prefabs. They go on the trailing spawner with
    /// the slide offsets.
    /// </summary>
    [SerializeField]
    private GameObject UltDashLeftEffect;

    [SerializeField]
    private GameObject UltDashRightEffect;

    /// <summary>
    /// Optional: SpawnSpecialJumpParticles does nothing at all when this is left unassigned.
    /// </summary>
    [SerializeField]
    private GameObject SpecialJumpParticle;

    /// <summary>
    /// Set after the first Move burst and cleared only by Idle. A Move, Fall, Move sequence
    /// therefore does not replay the dash burst.
    /// </summary>
    private bool HasDashed;
    /// <summary>
    /// Set when a slide burst spawns. It is cleared by Idle, Fall and the Fencergal Ult branch, so
    /// a slide after landing can burst again.
    /// </summary>
    private bool HasSlid;

    /// <summary>
    /// Public guard for the ultimate-ready glow. It is true from a StartUltimateReadyEffect that
    /// passes the check until EndUltimateReadyEffect runs.
    /// </summary>
    public bool UltReady;

    /// <summary>
    /// ResetAnimators silences the four directional animators together. The Mecha Move state and
    /// the thruster methods also move and rotate the Left and Right ones.
    /// </summary>
    [SerializeField]
    private tk2dSpriteAnimator LeftVFXAnimator;
    [SerializeField]
    private tk2dSpriteAnimator RightVFXAnimator;
    [SerializeField]
    private tk2dSpriteAnimator UpVFXAnimator;
    [SerializeField]
    private tk2dSpriteAnimator DownVFXAnimator;
    [SerializeField]
    private tk2dSpriteAnimator DamageEffectVFXAnimator;
    /// <summary>
    /// Plays the ultimate-ready intro, middle and end clips. ResetAnimators leaves it alone, so the
    /// glow keeps playing across body state changes.
    /// </summary>
    [SerializeField]
    private tk2dSpriteAnimator UltEffectVFXAnimator;

    /// <summary>
    /// Left and Right emit behind the character depending on facing; Down handles jumps and
    /// landing; Up handles the special jump particles. ResetParticleSpawners resets only these
    /// four, so the damage and ultimate spawners keep their setup across state changes.
    /// </summary>
    [SerializeField]
    private ParticleSpawner
        LeftParticleSpawner,
        RightParticleSpawner,
        UpParticleSpawner,
        DownParticleSpawner,
        DamageEffectParticleSpawner,
        UltEffectParticleSpawner;

    /// <summary>
    /// Cached in Start. StartUltimateReadyEffect places the glow 0.1 above this value, so repeated
    /// starts do not drift upward.
    /// </summary>
    private Vector3 UltEffectVFXAnimatorPos;

    /// <summary>
    /// These are the restore targets for ResetUpThrusterEffect, and the up animator's for the XP
    /// sparkle.
    /// </summary>
    private Vector3 OriginalLeftVFXPos;
    private Vector3 OriginalRightVFXPos;
    private Vector3 OriginalUpVFXPos;

    /// <summary>
    /// Start captures the animators' scene-set local positions before any effect code moves them.
    /// ResetUpThrusterEffect, StartUltimateReadyEffect and PlayXPPickupEffect rely on these cached
    /// values.
    /// </summary>
    private void Start()
    {
        UltEffectVFXAnimatorPos = UltEffectVFXAnimator.transform.localPosition;
        OriginalLeftVFXPos = LeftVFXAnimator.transform.localPosition;
        OriginalRightVFXPos = RightVFXAnimator.transform.localPosition;
        OriginalUpVFXPos = UpVFXAnimator.transform.localPosition;
        // GetComponent returns null when the component is missing. Every facing check would then
        // throw later, at the first effect call, rather than here.
        myCharacterAnimController = gameObject.GetComponent<CharacterAnimControllerV2>();
        // The CharacterController2D1 queried later must sit on the GameObject this finds, not
        // necessarily on this one.
        mypController = gameObject.transform.GetComponentInParent<KOpController>();
    }



    /// <summary>
    /// Called with the new body state. Each character case first resets the directional animators
    /// and spawners (the Mecha Move state skips the animator reset), then configures the spawner on
    /// the side behind the character. Because the reset runs first, whatever a previous state left
    /// on Left, Right, Up or Down is reset before the new effect is set. States without their own
    /// branch end up with everything reset. Ult has its own branch only for Fencergal; for every
    /// other character it falls into the final else.
    /// </summary>
    public void PlayVFXAnimation(BodyAnimState curBodyAnimState)
    {
        // The character comes from the serialized field, not from the caller. A value with no case
        // here matches nothing, and the call leaves every effect as it was.
        switch (curPlayerCharacter)
        {
            case PlayerCharacter.MagicalGirl:
                // Move: one dash burst on the first Move since the last Idle, then ground smoke
                // configured on the same trailing spawner.
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    // Resetting first means the dash Spawn and the smoke setup below both start
                    // from freshly reset spawners.
                    ResetAnimators();
                    ResetParticleSpawners();

                    // HasDashed survives Fall. Running off a ledge and landing straight into Move
                    // gives smoke but no second burst.
                    if (!HasDashed)
                    {
                        // Facing Left uses the Right spawner, the side behind the character. The
                        // third SetSpawnInfo argument flips sign with facing: -0.1 here and 0.1 on
                        // the Left spawner for facing Right.
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        // Set even when facing is neither Left nor Right. In that case no burst
                        // spawned, but the next Move still skips it.
                        HasDashed = true;
                    }

                    // There is no Spawn call here; the smoke is only configured with SetSpawnInfo.
                    // While airborne, the trailing spawner stays as the reset above left it.
                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        // Grounding is sampled once, at the moment of the call. Nothing here
                        // reconfigures the spawner if the character leaves the ground; that waits
                        // for the next reset.
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    // 1 picks JumpEffect and 0 picks DoubleJumpEffect. For any other count the
                    // prefab is not reassigned, and Spawn uses whatever the Down spawner holds
                    // after the reset, such as the JumpEffect that SpawnLandingSmoke restores.
                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    // Emits exactly one particle each time the Jump state is reported, whichever
                    // prefab was chosen.
                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    // Idle is the only state that clears HasDashed, which re-arms the dash burst
                    // for the next run.
                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    // Stun only clears effects and keeps both flags. A Move right after a stun
                    // does not replay a dash burst that already played.
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    // One burst per slide: HasSlid stays set until Idle or Fall clears it, so
                    // repeated Slide calls add nothing.
                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            // Slide uses a wider offset than the dash, -0.5 against -0.1 in the
                            // third argument, and -0.05 as the last value.
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            // HasSlid is set inside each facing branch. An unrecognised facing
                            // leaves it false, so the next Slide call tries again.
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    // Fall clears HasSlid but not HasDashed, so only the slide burst is re-armed
                    // by leaving the ground.
                    HasSlid = false;
                }

                else
                {
                    // Every other state, including Ult for this character, only clears the
                    // directional effects.
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Identical branch for branch to MagicalGirl. The visual difference comes only from
            // which prefabs are assigned to the serialized fields.
            case PlayerCharacter.Ninja:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        // As for MagicalGirl, the flag is set regardless of facing.
                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    // Idle re-arms both bursts here too.
                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    // Ninja also keeps HasDashed through a fall.
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Matches the others except in Move, which keeps a thruster sprite playing on the
            // trailing animator and so skips ResetAnimators.
            case PlayerCharacter.Mecha:

                if (curBodyAnimState == BodyAnimState.Move)
                {
                    // Without ResetAnimators, the clip chosen below replaces the previous one on
                    // its animator directly. The opposite side is silenced explicitly instead.
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        // Silences the Left animator in case a previous Move facing Right left its
                        // thruster playing there.
                        LeftVFXAnimator.Play("Nothing");

                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }

                        // Moves the Right animator to local x = 0.1. PlayVFXAnimation never moves
                        // it back; only ResetUpThrusterEffect restores the position cached in
                        // Start, and PlayUpThrusterEffect moves it again.
                        RightVFXAnimator.transform.localPosition = new Vector3(0.1f, 0, 0);
                        RightVFXAnimator.Play("Gandum_MoveEffectLeft");
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        // Mirror of the Left branch: the Right animator is stopped and the Left
                        // one is shifted to x = -0.1.
                        RightVFXAnimator.Play("Nothing");

                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }

                        LeftVFXAnimator.transform.localPosition = new Vector3(-0.1f, 0, 0);
                        LeftVFXAnimator.Play("Gandum_MoveEffectRight");
                    }

                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    // From here on, the Mecha branches match MagicalGirl's. ResetAnimators here
                    // also stops the Move thruster, but the shifted positions stay.
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Same branches as MagicalGirl, with Ult and any unlisted state ending in the final
            // reset.
            case PlayerCharacter.PsyFighter:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Same branches as MagicalGirl, driven by the prefabs assigned on this component.
            case PlayerCharacter.Sports:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Same as MagicalGirl, plus a dedicated Ult branch.
            case PlayerCharacter.Fencergal:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else if(curBodyAnimState == BodyAnimState.Ult)
                {
                    // The ult burst goes out behind the character with the slide offsets. It is
                    // spawned before the resets below, which then reset the directional animators
                    // and spawners.
                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        RightParticleSpawner.Particle = UltDashLeftEffect;
                        RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                        RightParticleSpawner.Spawn(1);
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        LeftParticleSpawner.Particle = UltDashRightEffect;
                        LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                        LeftParticleSpawner.Spawn(1);
                    }

                    // Runs after Spawn(1), so the burst is emitted from the configured spawner
                    // before that spawner is reset.
                    ResetAnimators();
                    ResetParticleSpawners();
                    // Clearing HasSlid lets a slide right after the ult spawn its own burst;
                    // HasDashed is left as it was.
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Same branches as MagicalGirl; an Ult state for this character only resets.
            case PlayerCharacter.Cardgames:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

            // Same branches as MagicalGirl for this character as well.
            case PlayerCharacter.CosmicLad:
                if (curBodyAnimState == BodyAnimState.Move)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasDashed)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = DashLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.125f);
                            RightParticleSpawner.Spawn(1);
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = DashRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.125f);
                            LeftParticleSpawner.Spawn(1);
                        }

                        HasDashed = true;
                    }

                    if (myCharacterAnimController.curBodyFacing == Facing.Left)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            RightParticleSpawner.Particle = MoveLeftSmokeEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.1f, -0.1f);
                        }
                    }

                    else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                    {
                        if (mypController.gameObject.GetComponent<CharacterController2D1>().isGrounded)
                        {
                            LeftParticleSpawner.Particle = MoveRightSmokeEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.1f, -0.1f);
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Jump)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (mypController.jumpsLeft == 1)
                    {
                        DownParticleSpawner.Particle = JumpEffect;
                    }

                    else if (mypController.jumpsLeft == 0)
                    {
                        DownParticleSpawner.Particle = DoubleJumpEffect;
                    }

                    DownParticleSpawner.Spawn(1);
                }

                else if (curBodyAnimState == BodyAnimState.Idle)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    HasDashed = false;
                    HasSlid = false;
                }

                else if (curBodyAnimState == BodyAnimState.Stun)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }

                else if (curBodyAnimState == BodyAnimState.Slide)
                {
                    ResetAnimators();
                    ResetParticleSpawners();

                    if (!HasSlid)
                    {
                        if (myCharacterAnimController.curBodyFacing == Facing.Left)
                        {
                            RightParticleSpawner.Particle = SlideLeftEffect;
                            RightParticleSpawner.SetSpawnInfo(1, 0.25f, -0.5f, -0.05f);
                            RightParticleSpawner.Spawn(1);
                            HasSlid = true;
                        }

                        else if (myCharacterAnimController.curBodyFacing == Facing.Right)
                        {
                            LeftParticleSpawner.Particle = SlideRightEffect;
                            LeftParticleSpawner.SetSpawnInfo(1, 0.25f, 0.5f, -0.05f);
                            LeftParticleSpawner.Spawn(1);

                            HasSlid = true;
                        }
                    }
                }

                else if (curBodyAnimState == BodyAnimState.Fall)
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                    HasSlid = false;
                }

                else
                {
                    ResetAnimators();
                    ResetParticleSpawners();
                }
                break;

        }

    }

    /// <summary>
    /// Points the thruster sprite toward the direction of horizontal travel. Moving left tilts the
    /// Left animator by 30 degrees; moving right tilts the Right animator by -30 degrees; standing
    /// still picks an upright sprite by facing. Nothing plays during WallSlide. The positions and
    /// angles set here remain until ResetUpThrusterEffect runs.
    /// </summary>
    public void PlayUpThrusterEffect()
    {
        // Reads curAnimState from the local animation controller. The standing-still branch below
        // reads facing through mypController.PlayerAnimController instead.
        if (myCharacterAnimController.curAnimState != BodyAnimState.WallSlide)
        {
            // The Right animator is always silenced first. The branches below silence the Left one
            // only when they play on the Right.
            RightVFXAnimator.Play("Nothing");

            // A velocity.x that is none of negative, positive or zero (NaN) matches no branch, so
            // only the silencing above takes effect.
            if (mypController.GetComponent<CharacterController2D1>().velocity.x < 0)
            {
                //Turn
                LeftVFXAnimator.transform.localPosition = new Vector3(0.05f, -0.1f, 0);
                // Angles are in degrees about Z in local space. 30 here and -30 in the rightward
                // branch mirror the tilt, as 0.05 and -0.05 mirror the X position.
                LeftVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, 30f);

                LeftVFXAnimator.Play("Gandum_MoveEffectUp");
            }

            else if (mypController.GetComponent<CharacterController2D1>().velocity.x > 0)
            {
                LeftVFXAnimator.Play("Nothing");

                //Turn
                RightVFXAnimator.transform.localPosition = new Vector3(-0.05f, -0.1f, 0);
                RightVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, -30f);

                RightVFXAnimator.Play("Gandum_MoveEffectUp");
            }

            else if (mypController.GetComponent<CharacterController2D1>().velocity.x == 0)
            {
                // With exactly zero horizontal velocity the sprite stays upright and sits 0.01 off
                // centre. It uses the same animator for each facing as the Mecha Move state. A
                // facing that is neither Left nor Right plays nothing.
                if (mypController.PlayerAnimController.curBodyFacing == Facing.Left)
                {
                    LeftVFXAnimator.Play("Nothing");

                    //Turn
                    RightVFXAnimator.transform.localPosition = new Vector3(-0.01f, -0.1f, 0);
                    RightVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, 0f);

                    RightVFXAnimator.Play("Gandum_MoveEffectUp");
                }

                else if (mypController.PlayerAnimController.curBodyFacing == Facing.Right)
                {
                    RightVFXAnimator.Play("Nothing");
                    //Turn
                    LeftVFXAnimator.transform.localPosition = new Vector3(0.01f, -0.1f, 0);
                    LeftVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, 0f);

                    LeftVFXAnimator.Play("Gandum_MoveEffectUp");
                }
            }
        }
    }

    /// <summary>
    /// Undoes the rotation and position changes made by PlayUpThrusterEffect and the Mecha Move
    /// state, using the positions cached in Start. It changes no clip, so a playing thruster stays
    /// visible at the restored spot.
    /// </summary>
    public void ResetUpThrusterEffect()
    {
        LeftVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        RightVFXAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);

        LeftVFXAnimator.transform.localPosition = OriginalLeftVFXPos;
        RightVFXAnimator.transform.localPosition = OriginalRightVFXPos;
    }

    /// <summary>
    /// Emits one LandEffect from the Down spawner, then restores JumpEffect as its prefab. The
    /// closing ResetParticleSpawners also resets Left, Right and Up, so any Move smoke or
    /// special-jump setup they held is reset on landing too.
    /// </summary>
    public void SpawnLandingSmoke()
    {
        // The spawn info is set before the prefab is swapped in. The first argument is 0 here,
        // where the movement effects use 1.
        DownParticleSpawner.SetSpawnInfo(0, 0, 0, 0.1f);
        DownParticleSpawner.Particle = LandEffect;
        DownParticleSpawner.Spawn(1);

        DownParticleSpawner.Particle = JumpEffect;

        ResetParticleSpawners();
    }

    /// <summary>
    /// Only configures the Up spawner with SetSpawnInfo and never calls Spawn. A null
    /// SpecialJumpParticle skips even the reset, leaving the other spawners as they were.
    /// </summary>
    public void SpawnSpecialJumpParticles()
    {
        if (SpecialJumpParticle != null)
        {
            // The reset runs before the Up spawner is configured, so this call also resets Down,
            // Left and Right.
            ResetParticleSpawners();
            UpParticleSpawner.Particle = SpecialJumpParticle;
            UpParticleSpawner.SetSpawnInfo(1, 0.1f, 0, -0.1f);
        }
    }

    /// <summary>
    /// Picks a smoke prefab at random and configures the damage spawner with the given rate; it
    /// does not call Spawn itself.
    /// </summary>
    public void SpawnHurtSmoke(float SpawnRate)
    {
        // Random.Range with two int arguments uses the int overload, whose maximum is exclusive,
        // so the roll is 0, 1 or 2 even though it is stored in a float. Rolls 0 and 1 are below
        // 1.5 and give HurtSmoke2; roll 2 gives HurtSmoke. That is two chances in three against
        // one.
        float randomnumberselector = UnityEngine.Random.Range(0, 3);

        if (randomnumberselector >= 0 && randomnumberselector < 1.5f)
        {
            DamageEffectParticleSpawner.Particle = HurtSmoke2;
        }

        else if (randomnumberselector >= 1.5f)
        {
            DamageEffectParticleSpawner.Particle = HurtSmoke;
        }

        // SpawnRate is passed as the second argument. The damage spawner is outside
        // ResetParticleSpawners, so this setup outlasts body state changes.
        DamageEffectParticleSpawner.SetSpawnInfo(1, SpawnRate, 0, 0);
    }

    /// <summary>
    /// Same shape as SpawnHurtSmoke, applied to the ultimate spawner, with three prefabs, random
    /// placement and 3 as the first SetSpawnInfo argument.
    /// </summary>
    public void SpawnUltSmoke(float SpawnRate)
    {
        // This is the int overload again, so the roll is 0, 1 or 2, and each picks one smoke
        // prefab.
        float randomnumberselector = UnityEngine.Random.Range(0, 3);

        // Roll 0 gives UltEffectSmoke, 1 gives UltEffectSmoke2 and 2 gives UltEffectSmoke3. The <
        // 3 bound in the last branch always holds for this roll.
        if (randomnumberselector >= 0 && randomnumberselector < 1)
        {
            UltEffectParticleSpawner.Particle = UltEffectSmoke;
            // This class never sets SpawnAtRandomPos back to false itself. The ultimate spawner is
            // reset only by EndUltimateReadyEffect.
            UltEffectParticleSpawner.SpawnAtRandomPos = true;
            UltEffectParticleSpawner.SetSpawnInfo(3, SpawnRate, 0.1f, 0.1f);
        }

        else if (randomnumberselector >= 1 && randomnumberselector < 2)
        {
            UltEffectParticleSpawner.Particle = UltEffectSmoke2;
            UltEffectParticleSpawner.SpawnAtRandomPos = true;
            UltEffectParticleSpawner.SetSpawnInfo(3, SpawnRate, 0.1f, 0.1f);
        }

        else if (randomnumberselector >= 2 && randomnumberselector < 3)
        {
            UltEffectParticleSpawner.Particle = UltEffectSmoke3;
            UltEffectParticleSpawner.SpawnAtRandomPos = true;
            UltEffectParticleSpawner.SetSpawnInfo(3, SpawnRate, 0.1f, 0.1f);
        }
    }

    /// <summary>
    /// Plays the XP sparkle on the Up animator at sorting order 5, keeping its current local X and
    /// Z.
    /// </summary>
    public void PlayXPPickupEffect()
    {
        // The new Y comes from the position cached in Start, so every pickup plays the sparkle
        // 0.1 below the animator's starting Y.
        float UpVFXAnimatorYPos = OriginalUpVFXPos.y;

        UpVFXAnimatorYPos = UpVFXAnimatorYPos - 0.1f;

        // Only Y is replaced; X and Z are read live from the transform. With a cached Y of 0.2,
        // the sprite goes to 0.1 on every pickup, however many have played.
        Vector3 UpPos = new Vector3(UpVFXAnimator.transform.localPosition.x, UpVFXAnimatorYPos, UpVFXAnimator.transform.localPosition.z);

        // The sorting order and lowered position stay after the clip ends. ResetAnimators plays
        // Nothing but does not undo either.
        UpVFXAnimator.Sprite.SortingOrder = 5;
        UpVFXAnimator.transform.localPosition = UpPos;

        UpVFXAnimator.Play("XPPickup_Sparkle");
    }

    /// <summary>
    /// Shows the ultimate-ready glow: one sparkle spawned with ParentOnSpawn on, then the intro
    /// clip at full opacity, with LoopUltimateReadyEffect taking over when the intro completes.
    /// </summary>
    public void StartUltimateReadyEffect()
    {
        // The UltReady guard makes repeat calls do nothing while the glow is showing. The sparkle
        // is spawned once, and the completion handler is subscribed once per start.
        // EndUltimateReadyEffect clears the flag and unsubscribes it so the next start can run.
        if (!UltReady)
        {
            UltReady = true;
            UltEffectParticleSpawner.Particle = UltEffectSparkle;
            UltEffectParticleSpawner.SetSpawnInfo(0, 0, 0, -0.1f);
            // ParentOnSpawn is on only around this one Spawn. Later SpawnUltSmoke setups on the
            // same spawner run with it off.
            UltEffectParticleSpawner.ParentOnSpawn = true;
            UltEffectParticleSpawner.Spawn(1);
            UltEffectParticleSpawner.ParentOnSpawn = false;

            // The offset is taken from the position cached in Start. A cached Y of 0.5 puts the
            // glow at 0.6 every time, never 0.7 after a second start.
            Vector3 ParticlePos = new Vector3(UltEffectVFXAnimatorPos.x, UltEffectVFXAnimatorPos.y + 0.1f, UltEffectVFXAnimatorPos.z);
            // Only alpha changes here, and RGB is kept. Loop lowers alpha to 0.75 and End leaves
            // it there, so this restores full opacity for each new start.
            UltEffectVFXAnimator.Sprite.color = new Color(UltEffectVFXAnimator.Sprite.color.r, UltEffectVFXAnimator.Sprite.color.g, UltEffectVFXAnimator.Sprite.color.b, 1f);
            UltEffectVFXAnimator.Sprite.SortingOrder = 1;
            UltEffectVFXAnimator.transform.localPosition = ParticlePos;

            UltEffectVFXAnimator.Play("UltReadyEffect_Start");
            // If End is never called, the handler stays attached, and each later finish of the
            // Start clip on this animator switches to the middle clip again.
            UltEffectVFXAnimator.AnimationCompleted += ManageUltimateEffectTransitions;
        }
    }

    /// <summary>
    /// Runs from the completion handler when the intro finishes: it lowers alpha to 0.75 and plays
    /// the middle clip. Nothing here replays that clip, so whether it repeats depends on the clip's
    /// own settings.
    /// </summary>
    private void LoopUltimateReadyEffect()
    {
        UltEffectVFXAnimator.Sprite.color = new Color(UltEffectVFXAnimator.Sprite.color.r, UltEffectVFXAnimator.Sprite.color.g, UltEffectVFXAnimator.Sprite.color.b, 0.75f);
        UltEffectVFXAnimator.Sprite.SortingOrder = 1;

        UltEffectVFXAnimator.Play("UltReadyEffect_Middle");
    }

    /// <summary>
    /// Turns the glow off: it clears the guard, resets the ultimate spawner, detaches the handler,
    /// then plays the outro. Called without a prior start, the removal leaves the event unchanged,
    /// because removing a delegate that is not subscribed has no effect.
    /// </summary>
    public void EndUltimateReadyEffect()
    {
        UltReady = false;
        UltEffectParticleSpawner.Reset();
        // After this, the end of UltReadyEffect_End or any later clip on this animator reaches no
        // handler from this class.
        UltEffectVFXAnimator.AnimationCompleted -= ManageUltimateEffectTransitions;

        UltEffectVFXAnimator.Play("UltReadyEffect_End");
    }

    /// <summary>
    /// Called each time a clip finishes on the ultimate animator. It compares the finished clip by
    /// reference with the one named UltReadyEffect_Start, so only the intro's end moves to the loop
    /// and every other clip's end is ignored.
    /// </summary>
    private void ManageUltimateEffectTransitions(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if (clip == animator.GetClipByName("UltReadyEffect_Start"))
        {
            LoopUltimateReadyEffect();
        }
    }

    /// <summary>
    /// Plays the Nothing clip on the four directional animators to clear them. The damage and
    /// ultimate animators keep playing, and positions or rotations set by the thruster code are not
    /// restored.
    /// </summary>
    public void ResetAnimators()
    {
        DownVFXAnimator.Play("Nothing");
        UpVFXAnimator.Play("Nothing");
        RightVFXAnimator.Play("Nothing");
        LeftVFXAnimator.Play("Nothing");
    }

    /// <summary>
    /// Resets only the four directional spawners. The damage spawner is reconfigured by
    /// SpawnHurtSmoke, and the ultimate spawner is reset by EndUltimateReadyEffect.
    /// </summary>
    private void ResetParticleSpawners()
    {
        DownParticleSpawner.Reset();
        UpParticleSpawner.Reset();
        LeftParticleSpawner.Reset();
        RightParticleSpawner.Reset();
    }

    private void Update()
    {

    }
}
