/*
 * Drives one player's fighter from an XInput gamepad. Each Update reads the pad state and turns
 * button and trigger edges into action flags through the player profile's button map. It then
 * derives an aim vector from a stick and runs CombatInput and MovementInput in that order, so both
 * see the same frame's flags. MovementInput builds a velocity from stored knockback, stick input,
 * the SpecialMovement component, slides, wall slides, jumps and crouching, adds gravity and passes
 * it to CharacterController2D1.move. Knockback writes StoredKnockback and the Knocked flag, which
 * DoKnockbackChanges consumes and decays, while coroutines freeze controls, shake the camera and
 * vibrate the pad for timed spans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;  // Required in C#
using UnityEngine.SceneManagement;

public class KOpController : MonoBehaviour
{
    /// <summary>
    /// Makes the first ReadButtonInput call return without reading buttons, because on that frame
    /// prevState is still the default struct rather than a real pad read.
    /// </summary>
    bool waitFirstFrame = true;
    public bool singleAxis = false;

    [SerializeField] private PlayerCharacter pc = PlayerCharacter.Ninja;
    public StatusEffect curStatusEffect = StatusEffect.None;
    private float fJetPackTime = 0f;
    private float fJetPackMax = 1.5f;
    /// <summary>
    /// Horizontal speed limit, in either direction, applied when a jump interrupts a slide, so a
    /// slide's boost does not carry fully into the jump.
    /// </summary>
    private float dashjumpVelocityCap = 2.55f;
    /// <summary>
    /// Minimum speed on the previous frame into a wall, floor or ceiling that triggers the impact
    /// damage message and slowdown while controls are frozen.
    /// </summary>
    private float blockKillVelocity = 0.9f;
    /// <summary>
    /// Countdown and reset value, in seconds, for afterimages spawned while inAction; at most one
    /// is placed per frame.
    /// </summary>
    private float fTrailSpawnTimer = 0.02f;
    private float fTrailCD = 0.02f;
    /// <summary>
    /// While true, DoInputChanges ignores stick input; MovementInput clears it as soon as the
    /// controller reports being grounded.
    /// </summary>
    private bool lock_input = false;

    public float maxSpeed = 1f;
    public float moveForce = 2f;
    public float jumpForce = 3f;
    public float quickDropGravity = 13f;
    public float gravity = 10f;
    public float gravityDefault = 10f;
    /// <summary>
    /// Jumps remaining before landing. DoInputChanges refills it to maxJumps whenever grounded and
    /// not inAction, and each ground or air jump spends one while wall jumps spend none. Start
    /// copies the starting value into maxJumps, giving 2 by default and 3 for the Sports character.
    /// </summary>
    public float jumpsLeft = 2;
    private float maxJumps = 2;

    [HideInInspector] public bool dead = false;
    [HideInInspector] public bool teleporting = false;
    [HideInInspector] public bool glitching = false;
    [HideInInspector] public bool grappling = false;
    [HideInInspector] public bool grappleHooked = false;
    Vector3 grappleMidpoint;
    [HideInInspector] public bool inAction = false;
    bool wallCling = false;
    GameObject Afterimage;
    public int playerIndex = 5;
    float moveForceDefault = 0.0f;
    float jumpForceDefault = 0.0f;

    /// <summary>
    /// One-frame signal from Knockback to DoKnockbackChanges that a new hit was stored and should
    /// replace the current velocity.
    /// </summary>
    bool Knocked = false;
    /// <summary>
    /// Velocity returned by DoKnockbackChanges on the last frame that passed its zero-gravity
    /// check; the impact test compares it with the collision flags.
    /// </summary>
    Vector3 velocityLastFrame;
    public enum KBDirection { Left, Right, Up, Down, }
    /// <summary>
    /// Direction of the latest stored knockback on each axis, which tells DoKnockbackChanges which
    /// way to shrink StoredKnockback toward zero.
    /// </summary>
    KBDirection xDirection = KBDirection.Right;
    KBDirection yDirection = KBDirection.Down;

    [HideInInspector] public bool jumpPressed;
    [HideInInspector] public bool jumpHeld;
    [HideInInspector] public bool specialMovePressed;
    [HideInInspector] public bool specialMoveReleased;
    [HideInInspector] public bool dashPressed;
    [HideInInspector] public bool shootHeld;
    [HideInInspector] public bool shootRelease;
    [HideInInspector] public bool specialAttackPressed;

    bool aimSmoothing = false;
    Vector3 aimLastFrame;

    BoxCollider2D bc2d;
    HitboxMode hitbox = HitboxMode.Normal;
    bool trySlide = false;
    [HideInInspector] public bool sliding = false;
    /// <summary>
    /// Counts seconds of the current slide; the slide ends once it passes slideFramesMax and the
    /// count is reset to 0 when the slide hitbox is swapped back.
    /// </summary>
    float slideFrames = 0;
    float slideFramesMax = 0.45f;

    [HideInInspector] public bool pickupPressed = false;

    PlayerIndex playerID;
    GamePadState prevState;
    [HideInInspector] public GamePadState curState;
    CharacterController2D1 _controller;

    /// <summary>
    /// Indexed by button slot: 0 A, 1 B, 2 X, 3 Y, 4 left bumper, 5 right bumper, 8 left stick
    /// click, 9 right stick click. Slots 6 and 7 stand for the left and right triggers, whose
    /// analog values live in the trigger arrays. The same slot numbers index the profile's action
    /// maps.
    /// </summary>
    ButtonState[] currButtonCheck = new ButtonState[10];
    ButtonState[] prevButtonCheck = new ButtonState[10];
    float[] currTriggerCheck = new float[2];
    float[] prevTriggerCheck = new float[2];

    [HideInInspector] public bool controls_frozen = false;
    [HideInInspector] public bool controls_frozen_perm = false; // for falling off the map

    [SerializeField] private GameObject Arm;
    Vector3 AimDirection;
    Vector3 OGArmScale;
    [SerializeField] private GameObject WeaponAnchor;
    public GameObject EquippedWeapon;
    public GameObject PrimaryWeapon;
    public GameObject CurrentWep;

    [SerializeField] private tk2dSprite WeaponSprite;
    [SerializeField] private tk2dSpriteAnimator WeaponSpriteAnimator;

    [SerializeField] public CharacterAnimControllerV2 PlayerAnimController;
    [SerializeField] private SquashAndStretch PlayerSquashAndStretch;

    [HideInInspector] public Facing curFacing;
    public PlayerProfile profile;

    [HideInInspector] public bool amUlting = false;
    public audio_playerAudioManager TKFM_comp;
    public audio_playerVOManager TKFM_vo;

    public bool bMechJumpSoundOverride = false;

    [HideInInspector] public int UpgradePosition = -1;
    public int PointsNeededToUpgrade = 50;
    public int CurrentPoints = 0;
    public GameObject[] UpgradePath;

    /// <summary>
    /// Slot of the last player to land a hit, as set by SetLastHitIndex; 5 is the starting value.
    /// </summary>
    private int iIndexOfLastHit = 5;

    private bool levelUpParticlePlayed = false;

    private GlobalData gm;
    private bool paused = false;
    /// <summary>
    /// Set by OnPause; Update returns early once while it is set, skipping a whole frame.
    /// </summary>
    private bool inputFromPause = false;
    private PlayerStart pauseComp;

    /// <summary>
    /// When set, Update snaps the transform back to PostoStayAt after movement every frame.
    /// </summary>
    bool StayAtPos = false;
    Vector3 PostoStayAt;

    /// <summary>
    /// Lets the slide squash start only once per slide; it is cleared when the slide hitbox is
    /// reverted.
    /// </summary>
    bool squashOnce = false;
    bool lerpingAim = false;
    /// <summary>
    /// Pending knockback velocity; Knockback sets it, and DoKnockbackChanges applies it and shrinks
    /// each axis toward zero by gravity times the frame time.
    /// </summary>
    Vector3 StoredKnockback = Vector3.zero;

    /// <summary>
    /// Accumulated damage; it sets hurt smoke, stun and freeze length, and the strength of each new
    /// knockback.
    /// </summary>
    [HideInInspector] public float damage = 0f;

    void Awake()
    {
        // Gathers sibling components and remembers the inspector values of moveForce and
        // jumpForce, which EquipWeapon restores on every weapon change.
        bc2d = GetComponent<BoxCollider2D>();
        TKFM_comp = GetComponent<audio_playerAudioManager>();
        TKFM_vo = GetComponent<audio_playerVOManager>();
        pauseComp = GetComponent<PlayerStart>();

        moveForceDefault = moveForce;
        jumpForceDefault = jumpForce;
        OGArmScale = Arm.transform.localScale;
        // Afterimage prefab from Resources, spawned by ParticleUpdate.
        Afterimage = Resources.Load("Afterimage") as GameObject;

        curFacing = Facing.Right;
        PlayerAnimController.setBodyFacing(curFacing);
        _controller = GetComponent<CharacterController2D1>();

        // playerID is set from playerIndex below, so the slot is taken from playerIndex when set.
        int slot = playerIndex < 4 ? playerIndex : GetPIDInt();
        // GlobalData is consulted only when no profile was assigned in the inspector, so an
        // inspector profile always wins.
        if (profile == null && FindObjectOfType<GlobalData>().Players[slot].Profile != null)
        {
            profile = FindObjectOfType<GlobalData>().Players[slot].Profile;
        }
        // Update and the button handlers read profile.singleAxis directly rather than this field.
        singleAxis = profile.singleAxis;

        // device defaults
        switch (playerIndex)
        {
            // Slots 0 to 3 map to the matching XInput pad; any other playerIndex leaves playerID
            // as it is until SetPID or SetAllPIDS assigns one.
            case 0:
                playerID = PlayerIndex.One;
                break;
            case 1:
                playerID = PlayerIndex.Two;
                break;
            case 2:
                playerID = PlayerIndex.Three;
                break;
            case 3:
                playerID = PlayerIndex.Four;
                break;
            default:
                break;
        }
    }

    void Start()
    {
        // Without a GlobalData in the scene Start stops here, so no weapon is equipped and pause
        // setup is skipped.
        gm = FindObjectOfType<GlobalData>();
        if (!gm)
            return;

        // Only player 0's instance assigns controller indices, so the whole table is written once.
        if (gameObject == gm.Players[0].Instance)
        {
            SetAllPIDS();
        }
        // Equipping comes before the Sports bonus below because EquipWeapon resets moveForce and
        // jumpForce to their Awake defaults.
        EquipWeapon(PrimaryWeapon);

        if (pauseComp)
        {
            // Hands the pad index to the PlayerStart component through its Initialize message.
            pauseComp.SendMessage("Initialize", playerID);
        }

        // Sports gets a third jump and 5 percent more move and jump force; with defaults 2 and 3
        // these become 2.1 and 3.15.
        if (pc == PlayerCharacter.Sports)
        {
            jumpsLeft = 3;
            moveForce *= 1.05f;
            jumpForce *= 1.05f;
        }
        // maxJumps is read after the Sports change, so it holds the refill value used on every
        // landing.
        maxJumps = jumpsLeft;
    }

    public void PlayCharacterIntro()
    {
        PlayerAnimController.PlayFullBodyAnimation(FullBodyAnim.Intro);
    }

    /// <summary>
    /// Returns the vector from the player to the mouse cursor in world space, flattened to z = 0;
    /// it depends on Camera.main.
    /// </summary>
    Vector3 GetMouseRelative()
    {
        Vector3 mousepos = Input.mousePosition;

        mousepos = Camera.main.ScreenToWorldPoint(mousepos);
        mousepos.z = 0;

        mousepos -= transform.position;

        return mousepos;
    }

    public GameObject GetArm()
    {
        return Arm;
    }

    /// <summary>
    /// Replaces the held weapon: destroys the old instance, spawns the prefab as a child of
    /// WeaponAnchor, gives it its owner and player slot, links it to the arm and, if a
    /// Weapon_Modification component is present, lets that upgrade the new instance. The prefab
    /// needs Weapon and WeaponAnimator components. Default move and jump force are restored on
    /// every call.
    /// </summary>
    public void EquipWeapon(GameObject weaponPrefab)
    {
        if (CurrentWep != null)
        {
            Destroy(CurrentWep);
        }
        EquippedWeapon = weaponPrefab;
        CurrentWep = Instantiate(EquippedWeapon, WeaponAnchor.transform);

        Weapon temp = CurrentWep.GetComponent<Weapon>();
        temp.user = gameObject;
        temp._pindex = playerIndex;
        moveForce = moveForceDefault;
        jumpForce = jumpForceDefault;
        CurrentWep.GetComponent<WeaponAnimator>().ArmEquippedTo = Arm;

        if (GetComponent<Weapon_Modification>())
        {
            GetComponent<Weapon_Modification>().UpgradeTheWeapon(CurrentWep);
        }
    }

    /// <summary>
    /// Picks the hurt smoke argument from accumulated damage: above 8 and below 16 passes 2, 16 up
    /// to 32 passes 1, 32 and above passes 0.5, and 8 or less spawns none, so damage 20 passes 1.
    /// Update calls it every frame while damage is above zero, and DoKnockbackChanges calls it on
    /// each new hit.
    /// </summary>
    void UpdateDamageEffect()
    {
        if (damage > 8 && damage < 16)
        {
            PlayerAnimController.GetComponent<VFXAnimator>().SpawnHurtSmoke(2);
        }
        else if (damage >= 16 && damage < 32)
        {
            PlayerAnimController.GetComponent<VFXAnimator>().SpawnHurtSmoke(1);
        }
        else if (damage >= 32)
        {
            PlayerAnimController.GetComponent<VFXAnimator>().SpawnHurtSmoke(0.5f);
        }
        PlayerAnimController.ChangeCurDamageState();
    }

    /// <summary>
    /// Spawns ult smoke whenever the VFX animator reports the ultimate ready; Update calls it only
    /// once points reach the upgrade threshold.
    /// </summary>
    void UpdateUltEffect()
    {
        if (PlayerAnimController.GetComponent<VFXAnimator>().UltReady)
        {
            PlayerAnimController.GetComponent<VFXAnimator>().SpawnUltSmoke(0.1f);
        }
    }

    void Update()
    {
        // While paused no pad state is read, so prevState keeps its pre-pause value.
        if (paused)
            return;

        // One frame after each OnPause call is dropped before input is read again.
        if (inputFromPause)
        {
            inputFromPause = false;
            return;
        }

        // The previous state must be saved before the new read; every edge test in ReadButtonInput
        // and the D-pad swap compares these two.
        prevState = curState;
        curState = GamePad.GetState(playerID);

        // Single-axis profiles aim with the left stick, which also moves the player; other
        // profiles aim with the right stick.
        if (profile.singleAxis)
        {
            aimLastFrame = AimDirection;

            // Smoothed single-axis aim keeps the previous aim when the stick is centred, then adds
            // the resulting vector, scaled by the fixed time step, to the previous aim.
            if (aimSmoothing)
            {
                AimDirection = new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y);
                if (AimDirection == Vector3.zero)
                {
                    AimDirection = aimLastFrame;
                }

                Vector3 velocity = AimDirection;
                AimDirection = aimLastFrame + velocity * Time.fixedDeltaTime;
            }
            else
            {
                // Without smoothing, single-axis aim follows UpdateAimSingleAxis and its deadzone.
                UpdateAimSingleAxis();
            }
        }
        else
        {
            // aim smoothing
            aimLastFrame = AimDirection;

            // Smoothing is switched on by the PsyFighter special attack and off by
            // changeGravityScale; while on, the aim turns gradually toward the right stick instead
            // of snapping to it.
            if (aimSmoothing)
            {
                Vector3 currentInput = new Vector3(curState.ThumbSticks.Right.X, curState.ThumbSticks.Right.Y);
                
                // A centred stick or an unset aim leaves the aim where it was.
                if (AimDirection == Vector3.zero || currentInput == Vector3.zero)
                {
                    this.AimDirection = aimLastFrame;
                }
                else
                {
                    // This starting value is always replaced below: the 2 degree test either
                    // overwrites it or keeps the old aim.
                    Vector3 velocity = Quaternion.AngleAxis(-15, Vector3.forward) * aimLastFrame;

                    // determine which direction to rotate towards
                    Vector2 targetDir = new Vector2(-aimLastFrame.y, aimLastFrame.x);

                    // the dot product range is [-1,1], and is 
                    // zero when vectors are perpendicular
                    float dotProduct = Vector2.Dot(targetDir, currentInput);
                    // direction is -1 when the stick lies clockwise of the current aim and +1
                    // otherwise, giving useAngle its sign.
                    float direction = (dotProduct < 0f) ? -1.0f : 1.0f;
                    float useAngle = Vector2.Angle(currentInput, aimLastFrame) * direction;
                    // Differences under 2 degrees leave the aim unchanged.
                    if (Mathf.Abs(useAngle) >= 2)
                    {
                        // Negative angles rotate the current aim 90 degrees clockwise and positive
                        // ones counter-clockwise, so velocity is a tangent pointing toward the
                        // stick.
                        if (useAngle < 0)
                        {
                            velocity = Quaternion.AngleAxis(90, Vector3.back) * aimLastFrame;
                        }
                        else if (useAngle > 0)
                        {
                            velocity = Quaternion.AngleAxis(-90, Vector3.back) * aimLastFrame;
                        }

                        // The aim moves a small step along that tangent; aim (1, 0), stick (0, 1)
                        // and a fixed step of 0.02 give velocity (0, 1) and a new aim of (1,
                        // 0.009).
                        AimDirection = aimLastFrame + velocity * Time.fixedDeltaTime * .45f;
                    }
                    else
                    {
                        AimDirection = aimLastFrame;
                    }
                }

            }
            else
            {
                // Unsmoothed two-stick aim is the raw right stick, which is zero when centred;
                // that case is handled further down.
                AimDirection = new Vector3(curState.ThumbSticks.Right.X, curState.ThumbSticks.Right.Y);
            }
        }

        // ReadButtonInput sets the one-frame flags that CombatInput and MovementInput consume in
        // this same frame, so it must run first.
        ReadButtonInput();
        CombatInput();
        MovementInput();
        // The pin comes after movement so it overrides whatever CharacterController2D1.move did
        // this frame.
        if (StayAtPos)
        {
            transform.position = PostoStayAt;
        }

        if (damage > 0f)
        {
            UpdateDamageEffect();
        }

        if(CurrentPoints >= PointsNeededToUpgrade)
        {
            UpdateUltEffect();
        }

        // Moving down in the air forces the fall animation unless stunned, sliding or clinging to
        // a wall; the head follows only when not aiming.
        if (!_controller.isGrounded 
            && _controller.velocity.y < 0
            && PlayerAnimController.GetAnimState() != BodyAnimState.Stun
            && PlayerAnimController.GetAnimState() != BodyAnimState.Slide
            && wallCling == false)
        {
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Fall);

            if (!PlayerAnimController.isAiming)
            {
                PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Fall);
            }
        }

        bool setToDefaultFacingAim = false;

        if (AimDirection == Vector3.zero)
        {
            setToDefaultFacingAim = true;
        }

        // Any exact zero component of a nonzero aim becomes 0.01, so (1, 0) turns into (1, 0.01)
        // before the aim drives the arm.
        if (!setToDefaultFacingAim)
        {
            AimDirection = new Vector3(AimDirection.x == 0 ? .01f : AimDirection.x,
                                        AimDirection.y == 0 ? .01f : AimDirection.y);
        }
        
        // A zero aim falls back to pointing along the current facing.
        if (AimDirection == Vector3.zero)
        {
            if (curFacing == Facing.Left)
            {
                AimDirection = new Vector3(-1, .01f);
            }
            else if (curFacing == Facing.Right)
            {
                AimDirection = new Vector3(1, .01f);
            }
        }

        // Aiming left mirrors the arm vertically; since Arm.transform.right is set to the aim
        // below, this keeps the rotated arm sprite upright.
        if (AimDirection.x < 0)
        {
            Arm.transform.localScale = new Vector3(OGArmScale.x, -OGArmScale.y);
        }
        else
        {
            Arm.transform.localScale = new Vector3(OGArmScale.x, OGArmScale.y);
        }
        
        // isAiming follows the right stick with a 0.1 deadzone, even for single-axis profiles that
        // aim with the left stick.
        if (Mathf.Abs(curState.ThumbSticks.Right.X) < .1 && Mathf.Abs(curState.ThumbSticks.Right.Y) < .1)
        {
            PlayerAnimController.isAiming = false;
        }
        else
        {
            PlayerAnimController.isAiming = true;
        }

        Arm.transform.right = AimDirection;

        UpdateHeadOrientation();
        UpdateArmOrientation();

        // A fresh D-pad press in any direction re-equips the primary weapon, but only while the
        // current weapon still has ammo; empty weapons are handled by CheckSwapWeapon.
        if (CurrentWep.GetComponent<Weapon>().iAmmo > 0)
        {
            if (prevState.DPad.Down == ButtonState.Released && curState.DPad.Down == ButtonState.Pressed ||
                prevState.DPad.Up == ButtonState.Released && curState.DPad.Up == ButtonState.Pressed ||
                prevState.DPad.Left == ButtonState.Released && curState.DPad.Left == ButtonState.Pressed ||
                prevState.DPad.Right == ButtonState.Released && curState.DPad.Right == ButtonState.Pressed)
            {
                EquipWeapon(PrimaryWeapon);
            }
        }

        if (inputFromPause)
        {
            inputFromPause = false;
        }

        // shootRelease lasts exactly one frame: CheckButtonRelease sets it during ReadButtonInput,
        // CombatInput reads it, and it is cleared here.
        if (shootRelease)
        {
            shootRelease = false;
        }
    }

    /// <summary>
    /// Reads the left stick with a square deadzone of 0.1 per axis; inside it the aim is kept,
    /// outside it the aim becomes the unit stick vector. For example (0.05, 0.3) is outside because
    /// y reaches 0.1, and becomes about (0.16, 0.99).
    /// </summary>
    void UpdateAimSingleAxis()
    {
        Vector3 input = new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y);
        float threshold = .1f; // this is the input deadzone

        aimLastFrame = AimDirection;

        // this checks if the input is within the deadzone
        if (input.x > -threshold && input.x < threshold && input.y < threshold && input.y > -threshold)
        {
            // if the input is within deadzone, keep facing last input
            AimDirection = aimLastFrame;
        }
        else
        {
            AimDirection = input.normalized;
        }
    }

    /// <summary>
    /// Blends AimDirection from its current value to newAim over time seconds, one step per fixed
    /// update; if another blend is flagged as running it first waits one fixed step. Each step
    /// writes AimDirection directly, so Update's aim code can also change it mid-blend.
    /// </summary>
    IEnumerator LerpAimDirection(float time, Vector3 newAim)
    {
        float elapsedTime = 0;
        if (lerpingAim)
        {
            yield return new WaitForFixedUpdate();
        }

        lerpingAim = true;
        Vector3 startAim = AimDirection;
        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            AimDirection = Vector3.Lerp(startAim, newAim, elapsedTime / time);
            yield return new WaitForFixedUpdate();
        }

        lerpingAim = false;
    }

    void UpdateArmOrientation()
    {
        PlayerAnimController.ChangeArmAnimState(AimDirection);
    }

    /// <summary>
    /// PsyFighter's head switches to the Other state during its ultimate; the head orientation
    /// always follows the aim.
    /// </summary>
    void UpdateHeadOrientation()
    {
        if (pc == PlayerCharacter.PsyFighter && amUlting)
        {
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Other);
        }
        PlayerAnimController.setHeadOrientation(AimDirection);
    }

    public void SetStatusEffect(StatusEffect desiredStatus)
    {
        curStatusEffect = desiredStatus;
    }

    /// <summary>
    /// Runs this frame's attacks; nothing happens without a weapon, during an ultimate or glitch,
    /// or while controls are frozen.
    /// </summary>
    void CombatInput()
    {
        if (CurrentWep == null || amUlting || glitching)
            return;

        if (controls_frozen || controls_frozen_perm)
            return;

        // basic attack
        if (shootHeld && !controls_frozen && !controls_frozen_perm)
        {
            // Charge weapons build charge every frame the attack button is held and fire only on
            // release; other weapons receive Attack with the aim on every held frame.
            if (CurrentWep.GetComponent<Weapon>().bFireOnTriggerRelease)
            {
                CurrentWep.GetComponent<Weapon>().ChargeTheWeapon();
            }
            else
            {
                CurrentWep.SendMessage("Attack", AimDirection);
            }
        }
        // Release fires only weapons flagged to fire on trigger release.
        if (shootRelease && !controls_frozen && !controls_frozen_perm && CurrentWep.GetComponent<Weapon>().bFireOnTriggerRelease)
        {
            CurrentWep.SendMessage("Attack", AimDirection);
        }

        // special attack
        if (specialAttackPressed && GetComponent<SpecialMove>() && CurrentPoints >= GetComponent<SpecialMove>().PointsNeededToActivate)
        {
            // Needs a SpecialMove component and enough points. PsyFighter enables aim smoothing,
            // stops its dash and plays the ultimate animation; Mecha and CosmicLad are marked as
            // ulting, CosmicLad also stopping AstroSpecial coroutines; Fencergal starts
            // CheckIfUltHit with 3 seconds. Every character then fires with the current aim, and
            // points are not changed here.
            if (pc == PlayerCharacter.PsyFighter)
            {
                aimSmoothing = true;
                amUlting = true;
                GetComponent<DriverSpecial>().StopDash();
                PlayerAnimController.PlayFullBodyAnimation(FullBodyAnim.Ultimate);
            }
            if (pc == PlayerCharacter.Mecha)
            {
                amUlting = true;
            }
            if (pc == PlayerCharacter.CosmicLad)
            {
                amUlting = true;
                GetComponent<AstroSpecial>().StopAllCoroutines();
            }
            if (pc == PlayerCharacter.Fencergal)
            {
                StartCoroutine("CheckIfUltHit", 3);
            }
            
            GetComponent<SpecialMove>().FireSpecial(AimDirection);
            PlayerAnimController.GetComponent<VFXAnimator>().EndUltimateReadyEffect();
            levelUpParticlePlayed = false;
        }

        // An empty weapon is checked every frame, so the swap keeps retrying until the weapon
        // stops attacking.
        if (CurrentWep.GetComponent<Weapon>().iAmmo == 0)
        {
            CheckSwapWeapon();
        }
    }

    IEnumerator CheckIfUltHit(float time)
    {
        yield return new WaitForSeconds(time);

        if(amUlting)
        {
            yield return null;
        }
        else
        {
            amUlting = false;
        }
        yield return null;
    }

    /// <summary>
    /// Pins the player: Update resets the position after each move, and zero gravity makes
    /// Knockback add damage without launching and makes DoKnockbackChanges drop stored knockback
    /// unless a special movement is running.
    /// </summary>
    public void StayAtPosition(Vector3 pos)
    {
        PostoStayAt = pos;
        StayAtPos = true;
        gravity = 0;
    }

    /// <summary>
    /// Releases the pin with a small upward velocity of 0.5, restores default gravity and sets
    /// jumpsLeft to 2.
    /// </summary>
    public void StopStayAtPosition()
    {
        PostoStayAt = Vector3.zero;
        StayAtPos = false;

        _controller.velocity.y = .5f;
        gravity = gravityDefault;
        jumpsLeft = 2;
    }


    /// <summary>
    /// Builds this frame's velocity from the controller's current velocity and moves the
    /// controller. Steps run in order: afterimages, slide buffering, teleport and grapple handling,
    /// ground stop, knockback, player input, then gravity. Teleporting and glitching return before
    /// move is called, so neither gravity nor the controller acts on those frames.
    /// </summary>
    void MovementInput()
    {
        // velocity (mirrors _controller's velocity)
        Vector3 Velocity = _controller.velocity;

        ParticleUpdate(Velocity);

        // trigger for sliding in memory if input was early (while inAction / in recovery)
        if (dashPressed)
        {
            trySlide = true;
        }

        if (teleporting == true)
        {
            return;
        }

        // While hooked, velocity points at grappleMidpoint at speed 5, and an exactly level pull
        // gets y = 0.2. Within 0.1 units the hook ends, controls unfreeze and speed drops to a
        // quarter.
        if (grappleHooked)
        {
            Vector3 direction = Vector3.Normalize(grappleMidpoint - transform.position);
            Velocity = direction * 5;

            if (Velocity.y == 0)
                Velocity.y = .2f;

            if (Vector3.Distance(grappleMidpoint, transform.position) < .1f)
            {
                controls_frozen = false;
                Velocity *= .25f;
                grappleHooked = false;
            }
        }

        // On the ground, last frame's horizontal velocity is dropped unless knockback is pending
        // or a grapple is active, so ground speed comes only from this frame's input.
        if (_controller.isGrounded && StoredKnockback == Vector3.zero && !grappling && !grappleHooked)
        {
            Velocity.x = 0;
        }

        // lock_input lasts until the next grounded frame.
        if (_controller.isGrounded && lock_input)
        {
            lock_input = false;
        }

        // Knockback runs before input, so a fresh hit replaces the velocity first and
        // DoInputChanges then works on the knocked velocity.
        Velocity = DoKnockbackChanges(Velocity);

        //<<< INPUT CHANGES >>>
        Velocity = DoInputChanges(Velocity);

        // Glitching moves the transform straight from the left stick at 0.042 units per frame,
        // bypassing CharacterController2D1 and gravity.
        if (glitching)
        {
            if (!amUlting)
            {
                PlayerAnimController.PlayFullBodyAnimation(FullBodyAnim.SpecialJump);
            }
            else
            {
                PlayerAnimController.PlayFullBodyAnimation(FullBodyAnim.Ultimate);
            }
            transform.position += new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y, 0) * .042f;
            Velocity.y = 0;
            return;
        }

        // Gravity acts as an acceleration: with the default 10 and a 0.02 s frame, y velocity
        // drops by 0.2 each frame, and quickDropGravity 13 makes it 0.26.
        Velocity.y += -gravity * Time.deltaTime;
        _controller.move(Velocity * Time.deltaTime);
    }

    /// <summary>
    /// Applies stick and D-pad input, jumps, slides, wall slides and crouching to velocity and
    /// returns it. While controls are frozen or input is locked it returns velocity unchanged, so
    /// knockback plays out untouched.
    /// </summary>
    Vector3 DoInputChanges(Vector3 velocity)
    {
        if (controls_frozen || controls_frozen_perm || lock_input)
            return velocity;

        // Only the stick x axis is used; move.y stays 0.
        Vector3 move = new Vector3(curState.ThumbSticks.Left.X, 0, 0);

        // The D-pad gives full input of 1 either way, but only when stick x is exactly 0.
        if (move.x == 0)
        {
            if (curState.DPad.Left == ButtonState.Pressed)
            {
                move.x = -1;
            }
            else if (curState.DPad.Right == ButtonState.Pressed)
            {
                move.x = 1;
            }
        }

        // In the air, input accelerates rather than sets speed: each frame adds move.x * moveForce
        // * dt * 10, e.g. 1 * 2 * 0.02 * 10 = 0.4, only while speed that way is within maxSpeed,
        // so one frame can pass it. Air input does not change facing.
        if (move.x != 0 && !_controller.isGrounded && !sliding)
        {
            if (velocity.x <= maxSpeed && move.x > .1f)
            {
                velocity.x += move.x * moveForce * Time.deltaTime * 10f;
            }
            if (velocity.x >= -maxSpeed && move.x < -.1f)
            {
                velocity.x += move.x * moveForce * Time.deltaTime * 10f;
            }

            if (hitbox == HitboxMode.Crouch)
            {
                ChangeHitbox(HitboxMode.Normal);
            }
        }
        else if (_controller.isGrounded && move.x != 0 && !sliding)
        {
            // On the ground a push past 0.1 toward the other side turns body and head; smaller
            // inputs keep the facing.
            if (move.x < -0.1f && curFacing == Facing.Right)
            {
                curFacing = Facing.Left;
                PlayerAnimController.setBodyFacing(curFacing);
                PlayerAnimController.setHeadFacing(curFacing);
            }
            else if (move.x > 0.1f && curFacing == Facing.Left)
            {
                curFacing = Facing.Right;
                PlayerAnimController.setBodyFacing(curFacing);
                PlayerAnimController.setHeadFacing(curFacing);
            }

            // Ground speed is set directly, not accelerated: full stick with moveForce 2 gives
            // 2.2.
            velocity.x = move.x * moveForce * 1.1f;
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Move, velocity.x);
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Move, velocity.x);

            if (hitbox == HitboxMode.Crouch)
            {
                ChangeHitbox(HitboxMode.Normal);
            }
        }
        else if (_controller.isGrounded && !sliding && grappling == false && grappleHooked == false && inAction == false)
        {
            // With no input on the ground the player stops at once, unless sliding, grappling or
            // inAction.
            velocity.x = 0;
        }

        // <<< JUMPING >>>
        if (_controller.isGrounded && inAction == false)
        {
            // Landing refills jumps, but not during inAction.
            jumpsLeft = maxJumps;
        }

        // landing anim
        if ((_controller.isGrounded && PlayerAnimController.prevAnimState == BodyAnimState.Fall) ||
            (_controller.isGrounded && PlayerAnimController.prevAnimState == BodyAnimState.Jump))
        {
            // Land plays on a grounded frame when the animator's previous state was Fall or Jump.
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Land);
        }

        // SpecialMovement gets the velocity after normal input and before slides and jumps, so
        // those can still override its result.
        velocity = SpecialMovementChanges(velocity, move);

        // trySlide holds a dash press; a slide starts only when not touching a wall on either
        // side, and the request is dropped either way.
        if (trySlide)
        {
            // SLIDE CHECK
            if (!_controller.collidingLeft && !_controller.collidingRight)
            {
                sliding = true;
            }

            trySlide = false;
        }

        if (sliding)
        {
            // Slide audio
            if (TKFM_comp != null)
            {
                // Dash audio starts when the audio manager is not yet dashing: a voice line, then
                // a looping ground dash or a one-shot air dash; the airborne branch marks
                // isDashing itself.
                if (TKFM_comp.isDashing == false)
                {
                    if (TKFM_vo)
                    {
                        TKFM_vo.playVO(ELDATO.voCharLine.dash, 0);
                    }
                    if (_controller.isGrounded)
                    {
                        TKFM_comp.playLooping3DAction(ELDATO.playerAction.dash);
                    }
                    else if (TKFM_comp.isDashing == false)
                    {
                        TKFM_comp.play3DAction(ELDATO.playerAction.airdash);
                        TKFM_comp.isDashing = true;
                    }
                }
            }

            // The hitbox swaps to the low slide box once per slide.
            if (bc2d && hitbox != HitboxMode.Slide)
            {
                ChangeHitbox(HitboxMode.Slide);
            }

            // slideFrames accumulates seconds; once past slideFramesMax the slide ends, but this
            // frame still gets slide velocity.
            slideFrames += Time.deltaTime;
            if (slideFrames > slideFramesMax)
            {
                sliding = false;
            }

            // Stick beyond 0.2 either way steers the slide and turns the player; otherwise the
            // slide keeps the current facing.
            Vector3 direction = new Vector3(curState.ThumbSticks.Left.X, 0);

            if (direction.x > .2f)
            {
                curFacing = Facing.Right;
                // Slide speed falls linearly with slide time t: moveForce * 2 * (0.45 - t) / 0.35.
                // With moveForce 2 this is about 5.1 at t = 0, 4 at t = 0.1 and 0 at t = 0.45.
                velocity.x = moveForce * 2 * ((slideFramesMax - slideFrames) / (slideFramesMax - .1f));
                PlayerAnimController.setBodyFacing(curFacing);
                PlayerAnimController.setHeadFacing(curFacing);
            }
            else if (direction.x < -.2f)
            {
                curFacing = Facing.Left;
                velocity.x = -moveForce * 2 * ((slideFramesMax - slideFrames) / (slideFramesMax - .1f));
                PlayerAnimController.setBodyFacing(curFacing);
                PlayerAnimController.setHeadFacing(curFacing);
            }
            else if (curFacing == Facing.Right)
            {
                velocity.x = moveForce * 2 * ((slideFramesMax - slideFrames) / (slideFramesMax - .1f));
            }
            else if (curFacing == Facing.Left)
            {
                velocity.x = -moveForce * 2 * ((slideFramesMax - slideFrames) / (slideFramesMax - .1f));
            }

            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Slide);
            if (squashOnce == false)
            {
                squashOnce = true;
                PlayerSquashAndStretch.StartCoroutine("Squash");
            }
        }
        else
        {
            // Slide audio
            if (TKFM_comp != null)
            {
                // Once not sliding, the looping dash sound stops.
                if (TKFM_comp.isDashing == true)
                {
                    TKFM_comp.stopLooping3DAction(ELDATO.playerAction.dash);
                }
            }

            // The first non-sliding frame after a slide resets the slide timer, hitbox, animation
            // and squash flag.
            if (bc2d && hitbox == HitboxMode.Slide)
            {
                slideFrames = 0;
                ChangeHitbox(HitboxMode.Normal);
                PlayDefaultAnim();
                squashOnce = false;
            }
        }

        // <<< WALLSLIDE >>>
        if (move.x < 0 && _controller.collidingLeft && !_controller.isGrounded)
        {
            // Holding toward a wall while airborne and touching it clings: the slide sound loops
            // and downward speed is capped at 1.
            wallCling = true;
            PlayerAnimController.curWallSlideSide = CharacterAnimControllerV2.WallSlideSide.Left;
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.WallSlide);
            if (TKFM_comp != null)
            {
                TKFM_comp.playLooping3DAction(ELDATO.playerAction.wallSlide);
            }
            if (velocity.y < -1)
            {
                velocity.y = -1;
            }

            // A wall jump adds 0.9 * moveForce away from the wall and sets y to jumpForce, without
            // spending jumpsLeft; with defaults that is 1.8 sideways and 3 up.
            if (jumpPressed)
            {
                velocity.x += .9f * moveForce;
                velocity.y = jumpForce;
                PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Jump);
                PlayerSquashAndStretch.StartCoroutine("Stretch");

                if (TKFM_comp != null)
                {
                    TKFM_comp.play3DAction(ELDATO.playerAction.jump);
                    if(TKFM_vo)
                    {
                        TKFM_vo.playVO(ELDATO.voCharLine.dbJump, 0);
                    }

                }
            }
        }
        else if (move.x > 0 && _controller.collidingRight && !_controller.isGrounded)
        {
            // Mirror of the left-wall case, pushing away to the left.
            wallCling = true;
            PlayerAnimController.curWallSlideSide = CharacterAnimControllerV2.WallSlideSide.Right;
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.WallSlide);
            if (TKFM_comp != null)
            {
                TKFM_comp.playLooping3DAction(ELDATO.playerAction.wallSlide);
            }
            if (velocity.y < -1)
            {
                velocity.y = -1;
            }

            if (jumpPressed)
            {
                velocity.x -= .9f * moveForce;
                velocity.y = jumpForce;
                PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Jump);
                PlayerSquashAndStretch.StartCoroutine("Stretch");

                if (TKFM_comp != null)
                {
                    if (TKFM_vo)
                    {
                        TKFM_vo.playVO(ELDATO.voCharLine.dbJump, 0);
                    }

                    TKFM_comp.play3DAction(ELDATO.playerAction.jump);
                }
            }
        }
        else
        {
            // Away from walls the cling ends and the wall slide loop stops.
            wallCling = false;
            if (TKFM_comp != null)
            {
                TKFM_comp.stopLooping3DAction(ELDATO.playerAction.wallSlide);
            }

            // With the mech sound override on, a jump press plays the jump sound here instead of
            // in the jump branch below, whether or not a jump is left.
            if(bMechJumpSoundOverride && jumpPressed && fJetPackTime < fJetPackMax)
            {
                if (TKFM_vo)
                {
                    TKFM_vo.playVO(ELDATO.voCharLine.jump, 0);
                }

                TKFM_comp.play3DAction(ELDATO.playerAction.jump);
            }
            // <<< JUMP >>>
            if (jumpsLeft > 0 && jumpPressed)
            {
                // A jump sets y velocity to jumpForce outright and spends one jump, so an air jump
                // cancels any fall speed.
                velocity.y = jumpForce;
                jumpsLeft--;
                PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Jump);
                PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Jump);
                PlayerSquashAndStretch.StartCoroutine("Stretch");

                // dashjump fix
                if (sliding)
                {
                    sliding = false;
                    // A jump out of a slide ends it and clamps speed, so a slide at 5 leaves the
                    // ground at 2.55.
                    if (velocity.x > dashjumpVelocityCap)
                    {
                        velocity.x = dashjumpVelocityCap;
                    }
                    if (velocity.x < -dashjumpVelocityCap)
                    {
                        velocity.x = -dashjumpVelocityCap;
                    }
                }

                // hacky fix for mech weirdness lol
                if (TKFM_comp != null)
                {
                    // With the override on, the jump sound was already played above.
                    if (!bMechJumpSoundOverride)
                    {
                        if(TKFM_vo)
                        {
                            TKFM_vo.playVO(ELDATO.voCharLine.jump, 0);
                        }
                        
                        TKFM_comp.play3DAction(ELDATO.playerAction.jump);
                    }
                }
            }
        }

        if (!PlayerAnimController.isAiming)
        {
            // While not aiming, the head follows vertical motion once at least one jump has been
            // used.
            if (jumpsLeft >= 0 && jumpsLeft < maxJumps)
            {
                if (_controller.velocity.y <= 0)
                {
                    PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Fall);
                }
                else if (_controller.velocity.y > 0)
                {
                    PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Jump);
                }
            }
        }
        else if(PlayerAnimController.isAiming)
        {
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Other);

        }

        // Idle only when grounded with no horizontal input, all jumps available and not sliding;
        // move.y is always 0 here.
        if (_controller.isGrounded && move.x == 0 && jumpsLeft == maxJumps && move.y == 0 && !sliding)
        {
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Idle);
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Idle);
        }

        // <<< CROUCHING >>>
        if (curState.ThumbSticks.Left.Y == -1 && !sliding)
        {
            // crouching while moving on the ground is slide, not crouching
            if (move.x == 0 || !_controller.isGrounded)
            {
                // Crouch needs the stick fully down at exactly -1 and swaps to the low hitbox.
                PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Crouch);

                if (hitbox != HitboxMode.Crouch)
                {

                    ChangeHitbox(HitboxMode.Crouch);
                }

                // fast drop
                if (!_controller.isGrounded && amUlting == false && profile.singleAxis == false)
                {
                    // In the air this raises gravity to quickDropGravity, 13 against 10 by
                    // default, except during an ultimate or for single-axis profiles, whose left
                    // stick also aims.
                    gravity = quickDropGravity;
                }
            }
        }
        else
        {
            // Leaving full down restores the normal hitbox and, if quick drop was on, default
            // gravity.
            if (hitbox == HitboxMode.Crouch)
            {
                ChangeHitbox(HitboxMode.Normal);
            }

            // fast drop
            if (gravity == quickDropGravity)
            {
                gravity = gravityDefault;
            }
        }

        if (curState.ThumbSticks.Left.Y >= 0)
        {
            // Also restores default gravity when the stick moves from below zero to zero or above
            // while gravity is at or above quickDropGravity.
            if (prevState.ThumbSticks.Left.Y < 0 && gravity >= quickDropGravity)
            {
                gravity = gravityDefault;
            }
        }

        return velocity;
    }

    /// <summary>
    /// Spawns afterimage sprites: one every frame while clinging to a wall, and one every fTrailCD
    /// seconds while inAction.
    /// </summary>
    void ParticleUpdate(Vector3 velocity)
    {
        // <<< AFTERIMAGE >>>

        if (wallCling)
        {
            // Wall cling trails sit one unit back on z, shift 0.05 toward the wall touched, shrink
            // to 0.05 scale and drift upward with a small random sideways drift.
            GameObject tempAfterimage = Instantiate(Afterimage, transform.position, Quaternion.identity);
            tempAfterimage.transform.position += Vector3.forward;
            fTrailSpawnTimer = fTrailCD;

            if (_controller.collidingLeft)
            {
                tempAfterimage.transform.position += new Vector3(-.05f, 0);
            }
            else if (_controller.collidingRight)
            {
                tempAfterimage.transform.position += new Vector3(.05f, 0);
            }

            tempAfterimage.transform.localScale = new Vector3(.05f, .05f, 1);
            tempAfterimage.GetComponent<AfterimageScript>().direction = new Vector3(Random.Range(-.05f, .05f), .1f);
        }
        if (inAction)
        {
            // With the 0.02 cooldown, a 0.016 s frame leaves 0.004, and the next frame goes below
            // zero and spawns.
            fTrailSpawnTimer -= Time.deltaTime;
            if (fTrailSpawnTimer < 0)
            {
                GameObject tempAfterimage = Instantiate(Afterimage, transform.position, Quaternion.identity);
                tempAfterimage.transform.position += Vector3.forward;
                fTrailSpawnTimer = fTrailCD;

                // Mecha trails drift down with random spread; MagicalGirl trails sit 0.1 lower,
                // smaller, drifting randomly; other characters keep the prefab's defaults.
                switch (pc)
                {
                    case PlayerCharacter.Mecha:
                        tempAfterimage.GetComponent<AfterimageScript>().direction = new Vector3(Random.Range(-.25f, .25f), -.4f);
                        break;
                    case PlayerCharacter.MagicalGirl:

                        tempAfterimage.transform.position += new Vector3(0, -.1f);
                        tempAfterimage.transform.localScale = new Vector3(.02f, .02f, 1);
                        tempAfterimage.GetComponent<AfterimageScript>().direction = new Vector3(Random.Range(-.25f, .25f), Random.Range(-.25f, .25f));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Delegates to the SpecialMovement component, whose ActivateSpecial result becomes the
    /// velocity.
    /// </summary>
    Vector3 SpecialMovementChanges(Vector3 velocity, Vector3 move)
    {
        return GetComponent<SpecialMovement>().ActivateSpecial(velocity);
    }

    /// <summary>
    /// Zero gravity also makes Knockback skip the launch while hooked.
    /// </summary>
    void GrappleHooked()
    {
        gravity = 0;
    }

    void KillGrapple(Vector2 newVelocity)
    {
        gravity = gravityDefault;
    }

    /// <summary>
    /// Walks GlobalData's player table, skipping empty slots; slots 0 to 3 get the matching pad,
    /// and every filled slot gets its playerIndex set to its position.
    /// </summary>
    public void SetAllPIDS()
    {
        for (int i = 0; i < gm.Players.Length; i++)
        {
            if (gm.Players[i].Instance == null)
                continue;
            if (i == 0)
            {
                gm.Players[i].Instance.GetComponent<KOpController>().SetPID(PlayerIndex.One);
            }
            if (i == 1)
            {
                gm.Players[i].Instance.GetComponent<KOpController>().SetPID(PlayerIndex.Two);
            }
            if (i == 2)
            {
                gm.Players[i].Instance.GetComponent<KOpController>().SetPID(PlayerIndex.Three);
            }
            if (i == 3)
            {
                gm.Players[i].Instance.GetComponent<KOpController>().SetPID(PlayerIndex.Four);
            }
            gm.Players[i].Instance.GetComponent<KOpController>().playerIndex = i;
        }
    }

    public void SetPID(PlayerIndex npid)
    {
        playerID = npid;
    }

    public PlayerIndex GetPID()
    {
        return playerID;
    }

    /// <summary>
    /// Converts the pad to slot 0 to 3; any unmatched value gives 0.
    /// </summary>
    public int GetPIDInt()
    {
        switch (playerID)
        {
            case PlayerIndex.One:
                return 0;
            case PlayerIndex.Two:
                return 1;
            case PlayerIndex.Three:
                return 2;
            case PlayerIndex.Four:
                return 3;
        }
        return 0;
    }

    public PlayerCharacter GetPC()
    {
        return pc;
    }

    /// <summary>
    /// Sets the pause flag and asks Update to drop one frame; nothing is read while paused is true.
    /// </summary>
    void OnPause(bool state)
    {
        paused = state;
        inputFromPause = true;
    }

    public bool GetShootHeldState()
    {
        return shootHeld;
    }

    /// <summary>
    /// Applies and decays StoredKnockback and handles impacts while knocked back, then returns the
    /// velocity and records it for the next frame's impact test.
    /// </summary>
    Vector3 DoKnockbackChanges(Vector3 velocity)
    {
        //return early if frozen
        if (gravity == 0 && GetComponent<SpecialMovement>().MoveActivated == false)
        {
            // With zero gravity, as when pinned by StayAtPosition or a grapple hook, pending
            // knockback is discarded unless a special movement is running.
            StoredKnockback.x = 0;
            StoredKnockback.y = 0;
            return velocity;
        }

        // A new hit replaces the velocity outright, records its direction for decay and the hit
        // effect, and updates hurt visuals.
        if (Knocked)
        {
            Knocked = false;

            velocity = StoredKnockback;

            if (StoredKnockback.x < 0)
            {
                xDirection = KBDirection.Left;
            }
            else
            {
                xDirection = KBDirection.Right;
            }

            if (StoredKnockback.y > 0)
            {
                yDirection = KBDirection.Up;
            }
            else
            {
                yDirection = KBDirection.Down;
            }
            PlayHitEffect(gameObject.transform.position, xDirection, yDirection);
            PlayerAnimController.PlayFullBodyEffect(FullBodyEffects.TakeDamage);
            UpdateDamageEffect();
        }
        else
        {
            // On later frames the stored knockback is added on top of the normal velocity, scaled
            // by the frame time.
            velocity += StoredKnockback * Time.deltaTime;
        }
        // Each axis moves toward zero by gravity * dt and stops there; with gravity 10 and 0.02 s
        // frames an x of -3 becomes -2.8, fading out in 15 frames.
        switch (xDirection)
        {
            case KBDirection.Left:
                StoredKnockback.x += Time.deltaTime * gravity;
                if (StoredKnockback.x >= 0)
                {
                    StoredKnockback.x = 0;
                }
                break;
            case KBDirection.Right:
                StoredKnockback.x -= Time.deltaTime * gravity;
                if (StoredKnockback.x <= 0)
                {
                    StoredKnockback.x = 0;
                }
                break;

        }

        switch (yDirection)
        {
            case KBDirection.Up:
                StoredKnockback.y -= Time.deltaTime * gravity;
                if (StoredKnockback.y <= 0)
                {
                    StoredKnockback.y = 0;
                }
                break;
            case KBDirection.Down:
                StoredKnockback.y += Time.deltaTime * gravity;
                if (StoredKnockback.y >= 0)
                {
                    StoredKnockback.y = 0;
                }
                break;
        }

        // While frozen, meeting a wall, floor or ceiling faster than 0.9 on the previous frame
        // sends OnTakeDamage to the object the controller's raycast hit. It then slows the player:
        // to 0.8 of last velocity during a special movement, otherwise to half, with y cut to a
        // quarter again on a ceiling hit.
        if (controls_frozen)
        {
            if ((_controller.collidingLeft && velocityLastFrame.x < -blockKillVelocity)
                || (_controller.collidingRight && velocityLastFrame.x > blockKillVelocity)
                || (_controller.isGrounded && velocityLastFrame.y < -blockKillVelocity)
                || (_controller.collidingAbove && velocityLastFrame.y > blockKillVelocity))
            {
                if (_controller.rayCastHitGO != null)
                {
                    _controller.rayCastHitGO.SendMessage("OnTakeDamage",
                        new DamagePacket(gameObject, gameObject, 5, 1));
                }

                if (GetComponent<SpecialMovement>().MoveActivated)
                {
                    velocity = velocityLastFrame * .8f;
                }
                else
                {
                    if (velocityLastFrame != Vector3.zero)
                    {
                        velocity = velocityLastFrame * .5f;
                    }
                    if (_controller.collidingAbove)
                    {
                        velocity.y *= .25f;
                    }
                }
            }
        }

        velocityLastFrame = velocity;
        return velocity;
    }

    /// <summary>
    /// Adds damage and launches the player. damage grows by |force|, or by kDamage when that is
    /// positive, even when zero gravity stops the launch. Controls freeze and stun last 0.3 +
    /// damage * 0.005 s, so 40 damage gives 0.5 s.
    /// </summary>
    public void Knockback(float force, Vector3 source, float kDamage = 0)
    {
        // if sliding, stop sliding after being kocked
        if (sliding)
        {
            sliding = false;
            ChangeHitbox(HitboxMode.Normal);
        }

        // knockback damage
        if (kDamage <= 0)
        {
            damage += Mathf.Abs(force);
        }
        else
        {
            damage += kDamage;
        }

        //return early if frozen
        if (gravity == 0)
            return;

        Knocked = true;

        StartCoroutine(screenShake((0.5f), Mathf.Abs(force * 0.02f)));
        StartCoroutine(freezeControls((.3f + 1f * damage * .005f)));
        StartCoroutine(StunFrameAnimations(.3f + 1f * damage * .005f));

        // Positive force pushes away from source; negative force pulls toward it.
        if (force > 0)
        {
            source = gameObject.transform.position - source;
        }
        else
        {
            source -= gameObject.transform.position;
        }

        // Rumble favours the right motor when the motion points right and the left motor when it
        // points left.
        if (source.x > 0)
        {
            StartCoroutine(vibrateController(.3f, .15f, .35f));
        }
        else if (source.x < 0)
        {
            StartCoroutine(vibrateController(.3f, .35f, .15f));
        }
        else
        {
            StartCoroutine(vibrateController(.3f, .3f, .3f));
        }

        // Upward or grounded hits gain lift: y becomes |y| plus the average of |x| and |y|. A
        // grounded sideways hit (1, 0) becomes (1, 0.5), about (0.89, 0.45) after normalizing.
        if (source.y >= 0 || _controller.isGrounded)
        {
            source.y = Mathf.Abs(source.y);
            source.y += (Mathf.Abs(source.x) + source.y) / 2;
        }

        // Final speed is |force| * (1 + damage * 0.02), with damage already including this hit:
        // force 2 at 50 damage gives 4.
        source.Normalize();
        source *= Mathf.Abs(force);
        source *= 1 + (damage * .02f);
        StoredKnockback = source;

        if (GetComponent<SpecialMovement>())
        {
            GetComponent<SpecialMovement>().SendMessage("HideIndicator");
        }
    }

    /// <summary>
    /// Knocks back by the packet's value from its source's position; with no kDamage, damage grows
    /// by the knockback's absolute value.
    /// </summary>
    void OnTakeKnockback(DamagePacket pack)
    {
        Knockback(pack._knockback_value, pack._source.transform.position);
    }

    /// <summary>
    /// Picks fall while airborne and not clinging, otherwise idle.
    /// </summary>
    public void PlayDefaultAnim()
    {
        if (!_controller.isGrounded && !wallCling)
        {
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Fall);
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Fall);
        }
        else
        {
            PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Idle);
            PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Idle);
        }
    }

    /// <summary>
    /// Gives stun and shake without damage or motion.
    /// </summary>
    public void SimulateHitCameraEffect(float camerashaketime, float camerashakepower)
    {
        StartCoroutine(StunFrameAnimations(camerashaketime));
        StartCoroutine(screenShake(camerashaketime, camerashakepower));
    }

    /// <summary>
    /// Offsets the spawn 0.05 against the knockback direction on each axis and picks one of two
    /// particle prefabs; Random.Range with ints (0, 2) yields 0 or 1.
    /// </summary>
    public void PlayHitEffect(Vector3 collisionPos, KBDirection xDirection, KBDirection yDirection)
    {
        int randomInt = UnityEngine.Random.Range(0, 2);

        if (xDirection == KBDirection.Left)
        {
            collisionPos.x += 0.05f;
        }
        if (xDirection == KBDirection.Right)
        {
            collisionPos.x -= 0.05f;
        }
        if (yDirection == KBDirection.Up)
        {
            collisionPos.y -= 0.05f;
        }
        if (yDirection == KBDirection.Down)
        {
            collisionPos.y += 0.05f;
        }

        if (randomInt == 0)
        {
            Instantiate(Resources.Load("Particle_HitEffect1"), collisionPos, Quaternion.identity);
        }
        else if (randomInt == 1)
        {
            Instantiate(Resources.Load("Particle_HitEffect2"), collisionPos, Quaternion.identity);
        }
    }

    public enum HitboxMode
    {
        Normal,
        Crouch,
        Slide
    }

    /// <summary>
    /// Sets collider size and offset for each mode. The low boxes keep the same bottom edge as the
    /// normal one: -0.02 - 0.14 = -0.16 and -0.1 - 0.06 = -0.16, so resizing neither lifts nor
    /// sinks the player. Crouch also clears rotation.
    /// </summary>
    void ChangeHitbox(HitboxMode hm)
    {
        switch (hm)
        {
            case HitboxMode.Normal:
                bc2d.size = new Vector2(.24f, .28f);
                bc2d.offset = new Vector2(0, -.02f);

                hitbox = HitboxMode.Normal;
                break;
            case HitboxMode.Slide:
                if (curFacing == Facing.Right)
                {
                    bc2d.size = new Vector2(.24f, .12f);
                    bc2d.offset = new Vector2(0f, -.1f);
                }
                else if (curFacing == Facing.Left)
                {
                    bc2d.size = new Vector2(.24f, .12f);
                    bc2d.offset = new Vector2(0f, -.1f);
                }

                hitbox = HitboxMode.Slide;
                break;
            case HitboxMode.Crouch:
                transform.rotation = Quaternion.identity;
                bc2d.size = new Vector2(.24f, .12f);
                bc2d.offset = new Vector2(0, -.1f);

                hitbox = HitboxMode.Crouch;
                break;
        }

        // Called after every resize so the controller's rays match the new box.
        _controller.recalculateDistanceBetweenRays();
    }

    /// <summary>
    /// Scales gravity for time seconds while freezing controls; afterwards it restores default
    /// gravity and clears aimSmoothing and amUlting, the state set when a special attack fires.
    /// </summary>
    public IEnumerator changeGravityScale(float time, float gravityMultiplier)
    {
        gravity = gravityDefault * gravityMultiplier;
        _controller.velocity.Set(_controller.velocity.x * gravityMultiplier, _controller.velocity.y * gravityMultiplier, _controller.velocity.z * gravityMultiplier);
        StartCoroutine(freezeControls(time));
        yield return new WaitForSeconds(time);
        gravity = gravityDefault;
        aimSmoothing = false;
        amUlting = false;

        yield return null;
    }

    /// <summary>
    /// Freezes controls for time seconds and resets weapon charge; at the end a Frozen status is
    /// cleared with EndStatusEffect broadcast to children. Overlapping calls run separately, so the
    /// first to finish sets controls_frozen back to false.
    /// </summary>
    public IEnumerator freezeControls(float time)
    {
        this.GetComponent<SpecialMovement>().HideIndicator();
        controls_frozen = true;
        CurrentWep.GetComponent<Weapon>().SetChargeNumber(0f);
        CurrentWep.GetComponent<Weapon>().GetandIncreaseChargeNumber(0f);
        yield return new WaitForSeconds(time);
        if (curStatusEffect == StatusEffect.Frozen)
        {
            curStatusEffect = StatusEffect.None;
            transform.BroadcastMessage("EndStatusEffect");
        }
        controls_frozen = false;
        yield return null;
    }

    /// <summary>
    /// Turns both motors on for time seconds, then sets them to zero.
    /// </summary>
    IEnumerator vibrateController(float time, float leftMotor, float rightMotor)
    {
        GamePad.SetVibration((playerID), leftMotor, rightMotor);

        yield return new WaitForSeconds(time);

        GamePad.SetVibration((playerID), 0, 0);
    }

    /// <summary>
    /// Strength falls linearly from initialPower to zero across time; each fixed step nudges
    /// Camera.main by a random unit-circle point times strength * 1.11, so halfway through a 0.04
    /// shake each nudge is at most about 0.022.
    /// </summary>
    IEnumerator screenShake(float time, float initialPower)
    {
        float elapsedTime = time;

        while (elapsedTime > 0)
        {
            elapsedTime -= Time.deltaTime;
            float strength = initialPower * (elapsedTime / time);
            Camera.main.transform.localPosition += (Vector3)Random.insideUnitCircle * strength * 1.11f;

            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    /// <summary>
    /// Sets stun body and head states once; they stay until something else changes the animation
    /// state.
    /// </summary>
    IEnumerator StunFrameAnimations(float time)
    {
        PlayerAnimController.ChangeBodyAnimState(BodyAnimState.Stun);
        PlayerAnimController.ChangeHeadAnimState(HeadAnimState.Stun);
        yield return null;
    }

    /// <summary>
    /// Reads ammo from the first Weapon found among children and waits while the current weapon is
    /// still attacking.
    /// </summary>
    public void CheckSwapWeapon()
    {
        if (GetComponentInChildren<Weapon>().iAmmo == 0)
        {
            if (CurrentWep.GetComponent<Weapon>().Attacking)
            {
                return;
            }
            EquipWeapon(PrimaryWeapon);
        }
    }

    public Vector3 GetLeftStickDirection()
    {
        return new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y);
    }

    public Vector3 GetAimDirection()
    {
        return AimDirection;
    }

    public void PlayXPPickupEffect()
    {
        PlayerAnimController.GetComponent<VFXAnimator>().PlayXPPickupEffect();
    }

    /// <summary>
    /// Points count only up to the threshold and not while dead: 45 + 10 with a threshold of 50
    /// stores 50, plays the ready voice and effect, and later calls do nothing until points drop.
    /// </summary>
    public void IncreasePoints(int _iPointValue)
    {
        if (CurrentPoints < PointsNeededToUpgrade && dead != true)
        {
            CurrentPoints += _iPointValue;
            if (CurrentPoints >= PointsNeededToUpgrade)
            {
                CurrentPoints = PointsNeededToUpgrade;
                TKFM_vo.playVO(ELDATO.voCharLine.ultReady, 0);
                PlayerAnimController.GetComponent<VFXAnimator>().StartUltimateReadyEffect();
            }
        }
    }

    /// <summary>
    /// UpgradePosition must be a valid index into UpgradePath before this starts; it begins at -1.
    /// </summary>
    IEnumerator UpgradeAfterEndFire()
    {
        while (CurrentWep.GetComponent<Weapon>().Attacking)
        {
            yield return new WaitForFixedUpdate();
        }
        EquipWeapon(UpgradePath[UpgradePosition]);
    }

    public void SetLastHitIndex(int _PlayerIndex)
    {
        iIndexOfLastHit = _PlayerIndex;
    }

    public int GetLAstHitIndex()
    {
        return iIndexOfLastHit;
    }

    public void StartVibration(float _time, float _leftMotor, float _rightMotor)
    {
        StartCoroutine(vibrateController(_time, _leftMotor, _rightMotor));
    }

    public void StartSetGravity(float _time, float _GravMultiplier)
    {
        StartCoroutine(changeGravityScale(_time, _GravMultiplier));
    }

    public void StartFreezeControls(float _time)
    {
        StartCoroutine(freezeControls(_time));
        StartCoroutine(StunFrameAnimations(_time));
    }

    /// <summary>
    /// Ignored during an ultimate; otherwise freezes and stuns for _time and lets MovementInput
    /// pull the player toward _endPos.
    /// </summary>
    public void HookedByGrapple(float _time, Vector3 _endPos)
    {
        if (amUlting == true)
        {
            return;
        }
        StartFreezeControls(_time);
        grappleHooked = true;
        grappleMidpoint = _endPos;
    }

    /// <summary>
    /// dead blocks IncreasePoints; rumble stops and special movement is cleaned up.
    /// </summary>
    void DeathCleanup()
    {
        dead = true;

        GamePad.SetVibration(playerID, 0, 0);

        GetComponent<SpecialMovement>().Cleanup();
    }

    /// <summary>
    /// Compares this frame's pad with the last, per slot: CheckButtonOn on a press, CheckButtonHeld
    /// then CheckButtonNextFrame while held, and CheckButtonRelease on release.
    /// </summary>
    void ReadButtonInput()
    {
        if (waitFirstFrame)
        {
            waitFirstFrame = false;
            return;
        }

        // trigger checks
        currTriggerCheck[0] = curState.Triggers.Left;
        currTriggerCheck[1] = curState.Triggers.Right;

        prevTriggerCheck[0] = prevState.Triggers.Left;
        prevTriggerCheck[1] = prevState.Triggers.Right;

        // button checks
        // A
        currButtonCheck[0] = curState.Buttons.A;
        prevButtonCheck[0] = prevState.Buttons.A;

        // B
        currButtonCheck[1] = curState.Buttons.B;
        prevButtonCheck[1] = prevState.Buttons.B;

        // X
        currButtonCheck[2] = curState.Buttons.X;
        prevButtonCheck[2] = prevState.Buttons.X;
        
        // Y
        currButtonCheck[3] = curState.Buttons.Y;
        prevButtonCheck[3] = prevState.Buttons.Y;
        
        // left bumper
        currButtonCheck[4] = curState.Buttons.LeftShoulder;
        prevButtonCheck[4] = prevState.Buttons.LeftShoulder;

        // right bumper
        currButtonCheck[5] = curState.Buttons.RightShoulder;
        prevButtonCheck[5] = prevState.Buttons.RightShoulder;

        // Length 10 minus 4 covers slots 0 to 5.
        for (int i = 0; i < currButtonCheck.Length - 4; i++)
        {
            if (currButtonCheck[i] == ButtonState.Pressed && prevButtonCheck[i] == ButtonState.Released)
            {
                CheckButtonOn(i);
            }
            else if (currButtonCheck[i] == ButtonState.Pressed && prevButtonCheck[i] == ButtonState.Pressed)
            {
                CheckButtonHeld(i);
                CheckButtonNextFrame(i);
            }
            else if (currButtonCheck[i] == ButtonState.Released && prevButtonCheck[i] == ButtonState.Pressed)
            {
                CheckButtonRelease(i);
            }
        }

        // left trigger
        if (currTriggerCheck[0] >= 0.75f && prevTriggerCheck[0] < 0.75f)
        {
            // Triggers press at 0.75 and release only when dropping from above 0.1 to below it, so
            // 0.8 to 0.5 does nothing while 0.8 to 0.05 releases.
            CheckButtonOn(6);
        }
        else if (currTriggerCheck[0] >= 0.75f && prevTriggerCheck[0] >= 0.75f)
        {
            CheckButtonHeld(6);
            CheckButtonNextFrame(6);
        }
        else if (currTriggerCheck[0] < 0.1f && prevTriggerCheck[0] > 0.1f)
        {
            CheckButtonRelease(6);
        }

        if (currTriggerCheck[1] >= 0.75f && prevTriggerCheck[1] < 0.75f)
        {
            CheckButtonOn(7);
        }
        else if (currTriggerCheck[1] >= 0.75f && prevTriggerCheck[1] >= 0.75f)
        {
            CheckButtonHeld(7);
            CheckButtonNextFrame(7);
        }
        else if (currTriggerCheck[1] < 0.1f && prevTriggerCheck[1] > 0.1f)
        {
            CheckButtonRelease(7);
        }

        // left stick button
        currButtonCheck[8] = curState.Buttons.LeftStick;
        prevButtonCheck[8] = prevState.Buttons.LeftStick;

        // right stick button
        currButtonCheck[9] = curState.Buttons.RightStick;
        prevButtonCheck[9] = prevState.Buttons.RightStick;

        // Length 10 minus 2 covers slots 8 and 9.
        for (int i = currButtonCheck.Length - 2; i < currButtonCheck.Length; i++)
        {
            if (currButtonCheck[i] == ButtonState.Pressed && prevButtonCheck[i] == ButtonState.Released)
            {
                CheckButtonOn(i);
            }
            else if (currButtonCheck[i] == ButtonState.Pressed && prevButtonCheck[i] == ButtonState.Pressed)
            {
                CheckButtonHeld(i);
                CheckButtonNextFrame(i);
            }
            else if (currButtonCheck[i] == ButtonState.Released && prevButtonCheck[i] == ButtonState.Pressed)
            {
                CheckButtonRelease(i);
            }
        }
    }

    /// <summary>
    /// Maps a slot through playerActionSimple for single-axis profiles, or playerActions otherwise,
    /// and raises the action's flags. Jump raises the one-frame jumpPressed and jumpHeld; Attack
    /// raises shootHeld, which stays up until release.
    /// </summary>
    void CheckButtonOn(int button)
    {
        if (profile.singleAxis)
        {
            switch (profile.playerActionSimple[button])
            {
                case (ButtonAction.Attack):
                    shootHeld = true;
                    break;
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = true;
                    break;
                case (ButtonAction.SpecialMove):
                    // for mg and mecha, they need holding special move to do something, so setting this true no matter what
                    if (pc == PlayerCharacter.MagicalGirl || pc == PlayerCharacter.Mecha)
                    {
                        jumpHeld = true;
                    }
                    specialMovePressed = true;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = true;
                    jumpHeld = true;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = true;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = true;
                    break;
            }
        }
        else
        {
            switch (profile.playerActions[button])
            {
                case (ButtonAction.Attack):
                    shootHeld = true;
                    break;
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = true;
                    break;
                case (ButtonAction.SpecialMove):
                    // for mg and mecha, they need holding special move to do something, so setting this true no matter what
                    if (pc == PlayerCharacter.MagicalGirl || pc == PlayerCharacter.Mecha)
                    {
                        jumpHeld = true;
                    }
                    specialMovePressed = true;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = true;
                    jumpHeld = true;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = true;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Re-raises SpecialAttack and SpecialMove flags each held frame; the following
    /// CheckButtonNextFrame lowers specialAttackPressed again, while specialMovePressed stays up
    /// for the whole hold.
    /// </summary>
    void CheckButtonHeld(int button)
    {
        if (profile.singleAxis)
        {
            switch (profile.playerActionSimple[button])
            {
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = true;
                    break;
                case (ButtonAction.SpecialMove):
                    // for mg and mecha, they need holding special move to do something, so setting this true no matter what
                    if (pc == PlayerCharacter.MagicalGirl || pc == PlayerCharacter.Mecha)
                    {
                        jumpHeld = true;
                    }
                    specialMovePressed = true;
                    break;
            }
        }
        else
        {
            switch (profile.playerActions[button])
            {
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = true;
                    break;
                case (ButtonAction.SpecialMove):
                    // for mg and mecha, they need holding special move to do something, so setting this true no matter what
                    if (pc == PlayerCharacter.MagicalGirl || pc == PlayerCharacter.Mecha)
                    {
                        jumpHeld = true;
                    }
                    specialMovePressed = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Lowers one-frame flags on the second frame of a hold, so jumpPressed, dashPressed,
    /// pickupPressed and specialAttackPressed are each true only on the press frame.
    /// </summary>
    void CheckButtonNextFrame(int button)
    {
        if (profile.singleAxis)
        {
            switch (profile.playerActionSimple[button])
            {
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = false;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = false;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = false;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = false;
                    break;
            }
        }
        else
        {
            switch (profile.playerActions[button])
            {
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = false;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = false;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = false;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Lowers hold flags. An Attack release raises shootRelease for one frame, and a SpecialMove
    /// release after a press pulses specialMoveReleased.
    /// </summary>
    void CheckButtonRelease(int button)
    {
        if (profile.singleAxis)
        {
            switch (profile.playerActionSimple[button])
            {
                case (ButtonAction.Attack):
                    shootHeld = false;
                    shootRelease = true;
                    break;
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = false;
                    inputFromPause = false;
                    break;
                case (ButtonAction.SpecialMove):
                    if (specialMovePressed)
                    {
                        StartCoroutine(ReleaseSpecialMove(.001f));
                    }
                    specialMovePressed = false;
                    inputFromPause = false;
                    jumpHeld = false;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = false;
                    jumpHeld = false;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = false;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = false;
                    break;
            }
        }
        else
        {
            switch (profile.playerActions[button])
            {
                case (ButtonAction.Attack):
                    shootHeld = false;
                    shootRelease = true;
                    break;
                case (ButtonAction.SpecialAttack):
                    specialAttackPressed = false;
                    inputFromPause = false;
                    break;
                case (ButtonAction.SpecialMove):
                    if (specialMovePressed)
                    {
                        StartCoroutine(ReleaseSpecialMove(.001f));
                    }
                    specialMovePressed = false;
                    inputFromPause = false;
                    jumpHeld = false;
                    break;
                case (ButtonAction.Jump):
                    jumpPressed = false;
                    jumpHeld = false;
                    break;
                case (ButtonAction.Dash):
                    dashPressed = false;
                    break;
                case (ButtonAction.Pickup):
                    pickupPressed = false;
                    break;
            }
        }
    }

    /// <summary>
    /// The flag stays up until the t second wait ends.
    /// </summary>
    IEnumerator ReleaseSpecialMove(float t)
    {
        specialMoveReleased = true;
        yield return new WaitForSeconds(t);
        specialMoveReleased = false;
    }

    public void FallOffStage(float t)
    {
        StartCoroutine(GetInstaKilled(t));
    }

    /// <summary>
    /// Ends any running ultimate per character, disables SpecialMove and the collider, and clears
    /// the controller's platformMask so the player falls through platforms; controls stay
    /// permanently frozen. After t seconds the collider and a platform mask are restored.
    /// </summary>
    IEnumerator GetInstaKilled(float t)
    {
        // end ults if we're ulting
        if (amUlting)
        {
            PlayerAnimController.GetComponent<CharacterAnimControllerV2>().EndUltimateAnimation();
            if (pc == PlayerCharacter.CosmicLad)
            {
                GetComponent<AstroSpecial>().ForceEndGlitch();
                GetComponentInChildren<Detonator>().Timer = 0;
            }
            if (pc == PlayerCharacter.PsyFighter)
            {
                GetComponentInChildren<DriverUltWeapon>().ForceEndUlt();
            }
            if (pc == PlayerCharacter.Mecha)
            {
                Weapon[] weps = GetComponentsInChildren<Weapon>();
                foreach (Weapon w in weps)
                {
                    w.StopAllCoroutines();
                }
            }
        }

        GetComponent<SpecialMove>().StopAllCoroutines();
        GetComponent<SpecialMove>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<CharacterController2D1>().platformMask = 0;

        controls_frozen_perm = true;
        yield return new WaitForSeconds(t);
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<CharacterController2D1>().platformMask = 7;
    }
}
