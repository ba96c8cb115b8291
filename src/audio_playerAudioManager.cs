/*
 * Plays the player's movement, pickup and hurt sounds as FMOD events attached to the player's
 * transform and rigidbody, so they follow the player. One-shots from play3DAction, playPickup and
 * playHurt are created, started and released at once, and only the latest handle is kept. The
 * looping sounds for dash, wall slide, special jump and its charge each have their own field and
 * flag: playLooping3DAction creates a loop only while its flag is clear, and stopLooping3DAction
 * fades it out and clears the flag, so callers can call play repeatedly without stacking sounds.
 * selfDestruct tears down all held instances when the object is destroyed or suspended.
 */
using UnityEngine;

public class audio_playerAudioManager : class_audiotools
{
    /*in-game object references*/
    public Transform playerTransform;
    /// <summary>
    /// Start overwrites this and playerTransform with the components on this object, replacing
    /// anything assigned in the inspector.
    /// </summary>
    public Rigidbody2D playerRigidbody;
    public audio_playerVOManager playerVO;

    [FMODUnity.EventRef]
    public string defaultEvent;

    [FMODUnity.EventRef]
    public string playerHurtEvent;

    [FMODUnity.EventRef]
    public string movementFootstep;
    [FMODUnity.EventRef]
    public string movementJumpEvent;
    [FMODUnity.EventRef]
    public string movementSpecialJumpEvent;
    /// <summary>
    /// Holds the literal string "null" by default, which Start and playLooping3DAction treat as a
    /// missing path, so they skip the charge sound.
    /// </summary>
    [FMODUnity.EventRef]
    public string movementSpecJumpCharge;
    [FMODUnity.EventRef]
    public string movementDashEvent;
    [FMODUnity.EventRef]
    public string movementAirDashEvent;
    [FMODUnity.EventRef]
    public string movementWallSlideEvent;

    /// <summary>
    /// Shared by play3DAction and playPickup; each call overwrites the handle, so it refers only to
    /// the most recent one-shot.
    /// </summary>
    private FMOD.Studio.EventInstance fmodInstance;
    /// <summary>
    /// Handle of the latest hurt sound from playHurt.
    /// </summary>
    private FMOD.Studio.EventInstance fmodHealth;
    /// <summary>
    /// These four fields each hold the looping instance guarded by the matching flag below.
    /// </summary>
    private FMOD.Studio.EventInstance fmodInstDash;
    private FMOD.Studio.EventInstance fmodInstWallSlide;
    private FMOD.Studio.EventInstance fmodInstSpecialJump;
    private FMOD.Studio.EventInstance fmodInstSpecialJumpCharge;

    /// <summary>
    /// True while the dash loop is playing; public so other code can read it, but hidden in the
    /// inspector.
    /// </summary>
    [HideInInspector]
    public bool isDashing;
    /// <summary>
    /// These flags stay true from the play call that created the loop until its stop call or
    /// selfDestruct.
    /// </summary>
    bool isWallSlide;
    bool bIsSpecJump;
    bool bIsSpecJumpCharging;
    void Start()
    {
        playerTransform = GetComponent<Transform>();
        playerRigidbody = GetComponent<Rigidbody2D>();
        playerVO = GetComponent<audio_playerVOManager>();

        isDashing = false;
       isWallSlide = false;
        bIsSpecJump = false;
        bIsSpecJumpCharging = false;

        // Both checks are needed: an unset field is null, while Reset stores the string "null" to
        // mean no charge event.
        if (movementSpecJumpCharge != null && movementSpecJumpCharge != "null")
        {
            // This instance is attached and released but never started; playLooping3DAction
            // creates and starts its own charge instance.
            fmodInstSpecialJumpCharge = createInstance(movementSpecJumpCharge);
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstSpecialJumpCharge, playerTransform, playerRigidbody);
            fmodInstSpecialJumpCharge.release();
        }
    }
   

    /*reset used to declare default fmod events and references */
    void Reset()
    { 
        // Reset runs when the component is added or reset in the editor, and fills in these
        // default FMOD event paths.
        defaultEvent = "event:/test/test_1";
        playerHurtEvent = "event:/sfx/hurtSounds/hurt";
        movementFootstep = "event:/sfx/player/footsteps";
        movementJumpEvent = "event:/sfx/player/jump";
        // The special jump defaults to the same event path as the wall slide.
        movementSpecialJumpEvent = "event:/sfx/player/wallSlide";
 movementSpecJumpCharge = "null";
        movementDashEvent = "event:/sfx/player/dash";
            movementAirDashEvent = "event:/sfx/player/airdash";
        movementWallSlideEvent = "event:/sfx/player/wallSlide";
    }

    public void suspend()
    {
        selfDestruct();
    }

    public void OnDestroy()
    {
        selfDestruct();
    }
    public void onSuspend()
    {
        selfDestruct();
    }
    /// <summary>
    /// Stops the held one-shot and looping instances with no fade and releases them. Reached
    /// through suspend, OnDestroy and onSuspend. Clearing the flags makes the next play create a new
    /// instance.
    /// </summary>
    public void selfDestruct()
    {
        //stop instances

        if (fmodInstance != null)
        {
            // The latest one-shot is stopped as well, so a pickup or action sound that is still
            // playing gets cut off here.
            fmodInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            fmodInstance.release();
        }

        if (fmodInstDash != null)
        {
            fmodInstDash.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            fmodInstDash.release();
        }
        if (fmodInstWallSlide != null)
        {
            fmodInstWallSlide.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            fmodInstWallSlide.release();
        }
        if (fmodInstSpecialJump != null)
        {
            fmodInstSpecialJump.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            fmodInstSpecialJump.release();
        }
        if (fmodInstSpecialJumpCharge != null)
        {
            fmodInstSpecialJumpCharge.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            fmodInstSpecialJumpCharge.release();
        }
        isDashing = isWallSlide = bIsSpecJump = bIsSpecJumpCharging = false;
    }

    /// <summary>
    /// Maps an action to its configured event path; any action without a case here falls back to
    /// defaultEvent.
    /// </summary>
    string getPlayerActionEvent(ELDATO.playerAction _action)
    {
        switch (_action)
        {
            case ELDATO.playerAction.walk: return movementFootstep;
            case ELDATO.playerAction.jump: return movementJumpEvent;
            case ELDATO.playerAction.specJump: return movementSpecialJumpEvent;
            case ELDATO.playerAction.chargeSpecJump:return movementSpecJumpCharge;
            case ELDATO.playerAction.dash: return movementDashEvent;
            case ELDATO.playerAction.airdash: return movementAirDashEvent;
            case ELDATO.playerAction.wallSlide: return movementWallSlideEvent;
        }

        return defaultEvent;
    }

    /// <summary>
    /// Pickup paths are fixed in code, not set in the inspector; any other pickup plays
    /// defaultEvent.
    /// </summary>
    string getPlayerPickupEvent(ELDATO.playerPickups _pickup)
    {
        switch (_pickup)
        {
            case ELDATO.playerPickups.xpCrystal: return "event:/sfx/player/pickup_xp";
            case ELDATO.playerPickups.wep: return "event:/sfx/player/pickup_wep";
        }

        return defaultEvent;   
    }

    /*playing event moved to an independent function*/
    public FMOD.Studio.EventInstance play3DAction(ELDATO.playerAction _action)
    {
        fmodInstance = createInstance(getPlayerActionEvent(_action));
        fmodInstance.start();
        // Attaching the instance keeps its 3D position following the player's transform and
        // rigidbody.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstance, playerTransform, playerRigidbody);
        // Release marks the instance to be freed once it stops, so the one-shot needs no cleanup,
        // and the returned handle goes stale after that.
        fmodInstance.release();

        return fmodInstance;
    }
    public FMOD.Studio.EventInstance playLooping3DAction(ELDATO.playerAction _action)
    {
        // Only the four looping actions create anything; any other action returns the last
        // one-shot handle unchanged.
        switch (_action)
        {
            case ELDATO.playerAction.specJump:
                // A repeat call while the loop is already playing does nothing and returns the
                // held instance, so the sound does not stack.
                if (!bIsSpecJump)
                {
                    // Not released here: the handle must stay valid so stopLooping3DAction can
                    // stop it.
                    fmodInstSpecialJump = FMODUnity.RuntimeManager.CreateInstance(movementSpecialJumpEvent);
                    fmodInstSpecialJump.start();
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstSpecialJump, playerTransform, playerRigidbody);
                    bIsSpecJump = true;
                }
                return fmodInstSpecialJump;
            case ELDATO.playerAction.chargeSpecJump:
                // When the charge path is missing or "null", no instance is created and the flag
                // stays false, so the returned handle is whatever the field already held, such as
                // the one built in Start.
                if (!bIsSpecJumpCharging && movementSpecJumpCharge != null && movementSpecJumpCharge != "null")
                {
                    fmodInstSpecialJumpCharge = FMODUnity.RuntimeManager.CreateInstance(movementSpecJumpCharge);
                    fmodInstSpecialJumpCharge.start();
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstSpecialJumpCharge, playerTransform, playerRigidbody);
                    bIsSpecJumpCharging = true;
                }
                return fmodInstSpecialJumpCharge;
            case ELDATO.playerAction.dash:
                if (!isDashing)
                {
                    fmodInstDash = FMODUnity.RuntimeManager.CreateInstance(movementDashEvent);
                    fmodInstDash.start();
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstDash, playerTransform, playerRigidbody);
                    isDashing = true;
                }
                return fmodInstDash;
            case ELDATO.playerAction.wallSlide:
                if (!isWallSlide)
                {
                    fmodInstWallSlide = FMODUnity.RuntimeManager.CreateInstance(movementWallSlideEvent);
                    fmodInstWallSlide.start();
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstWallSlide, playerTransform, playerRigidbody);
                    isWallSlide = true;
                }
                return fmodInstWallSlide;
            default:
                return fmodInstance;
        }
    }
    /// <summary>
    /// Mirrors playLooping3DAction: each loop is stopped only if its flag says it is playing, so a
    /// stop call with no matching play does nothing.
    /// </summary>
    public FMOD.Studio.EventInstance stopLooping3DAction(ELDATO.playerAction _action)
    {
        switch (_action)
        {
            case ELDATO.playerAction.specJump:
                if(bIsSpecJump)
                {
                    // ALLOWFADEOUT lets the event play its fade instead of cutting off, and
                    // release then frees the instance once the fade ends.
                    fmodInstSpecialJump.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    // Clearing the flag lets the next play call create a fresh instance.
                    bIsSpecJump = false;
                    fmodInstSpecialJump.release();
                }
                return fmodInstSpecialJump;

            case ELDATO.playerAction.chargeSpecJump:
                if (bIsSpecJumpCharging)
                {
                    fmodInstSpecialJumpCharge.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    bIsSpecJumpCharging = false;
                    fmodInstSpecialJumpCharge.release();
                }
                return fmodInstSpecialJumpCharge;
            case ELDATO.playerAction.dash:
                if (isDashing)
                {
                    if (fmodInstDash != null)
                    {
                        fmodInstDash.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        fmodInstDash.release();
                    }
                    isDashing = false;
                }
                return fmodInstDash;
            case ELDATO.playerAction.wallSlide:
                if (isWallSlide)
                {
                    fmodInstWallSlide.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    isWallSlide = false;
                    fmodInstWallSlide.release();
                }
                return fmodInstWallSlide;
            default:
                return fmodInstance;
        }
    }

    public FMOD.Studio.EventInstance playPickup(ELDATO.playerPickups _pickup)
    {
        // Reuses fmodInstance, replacing the handle of any action one-shot that is still playing.
        fmodInstance = createInstance(getPlayerPickupEvent(_pickup));
        fmodInstance.start();
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodInstance, playerTransform, playerRigidbody);
        fmodInstance.release();

        return fmodInstance;
    }

    public FMOD.Studio.EventInstance playHurt()
    {
        // Hurt sounds have their own field, so a later pickup or action one-shot does not replace
        // this handle.
        fmodHealth = createInstance(playerHurtEvent);
        fmodHealth.start();
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(fmodHealth, playerTransform, playerRigidbody);
        fmodHealth.release();

        return fmodHealth;
    }

}
