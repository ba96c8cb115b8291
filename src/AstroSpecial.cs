/*
 * Runs a timed glitch special: while it lasts, the character controller is disabled and the player
 * is flagged as glitching. When it ends, the controller comes back with a small upward push.
 * ActivateSpecial refills charge on the ground and gates use behind a cooldown timer. It fires
 * either when a long jump hold is released or when the special button is pressed. The
 * glitchBehavior coroutine spends the charge when it finishes, and ForceEndGlitch can cut it
 * short.
 */
using UnityEngine;
using System.Collections;

public class AstroSpecial : SpecialMovement {

    private bool glitchReady = false;
    private int glitchCurrHeldFrames = 0;

    /// <summary>
    /// Starts equal to glitchCooldown, so the first call with any positive deltaTime already makes
    /// the glitch ready.
    /// </summary>
    private float glitchReadyTimer = 2.65f;
    public float glitchActiveTime = 0.5f;
    public float glitchCooldown = 2.65f;
    public int glitchHeldFrames = 17;

    public audio_playerAudioManager tkfm_playerMan;
    GameObject chargedParticle;

    public void Awake() {
        tkfm_playerMan = GetComponent<audio_playerAudioManager>();
    }

    public override Vector3 ActivateSpecial(Vector3 velocity) {

        // During a glitch the velocity passes through unchanged and the base special logic is
        // skipped.
        if(_pcon.glitching) {
            return velocity;
        }

        if(_controller.isGrounded) {
            specialMoveCharge = specialMoveChargeMax;
        }
        
        glitchReadyTimer += Time.deltaTime;
        if(glitchReadyTimer > glitchCooldown) {
            glitchReady = true;
        }
        
        // A held jump only counts frames, and this branch is tested first, so a special press
        // while jump is held does not fire. Releasing after more than glitchHeldFrames counts (18
        // with the default 17) triggers the glitch.
        if(_pcon.jumpHeld && specialMoveCharge > 0 && glitchReady) {
            ++glitchCurrHeldFrames;
        }
        else if((specialMoveCharge > 0 && glitchCurrHeldFrames > glitchHeldFrames && !_pcon.jumpHeld && glitchReady)
            || (specialMoveCharge > 0 && (_pcon.specialMovePressed && glitchReady))) {
            if(_pcon.sliding) {
                _pcon.sliding = false;
            }
            if(chargedParticle) {
                Destroy(chargedParticle);
            }
            StartCoroutine(glitchBehavior(glitchActiveTime));
            glitchCurrHeldFrames = 0;
            glitchReadyTimer = 0f;
            glitchReady = false;
            if(tkfm_playerMan) {
                tkfm_playerMan.playLooping3DAction(ELDATO.playerAction.chargeSpecJump);
            }
        }
        else {
            if(chargedParticle) {
                Destroy(chargedParticle);
            }
            if(tkfm_playerMan) {
                tkfm_playerMan.stopLooping3DAction(ELDATO.playerAction.chargeSpecJump);
            }
            glitchCurrHeldFrames = 0;
        }

        return base.ActivateSpecial(velocity);
    }
    
    public IEnumerator glitchBehavior(float glitchTime) {

        _pcon.glitching = true;
        _controller.enabled = false;
        _controller.collisionState.reset();
        yield return new WaitForSeconds(glitchTime);
        _pcon.glitching = false;
        _pcon.PlayerAnimController.EndFullBodyAnimationGeneric();
        _controller.velocity.y = 1.5f;
        _controller.enabled = true;

        // Charge is spent here, after the glitch ends, and ActivateSpecial refills it whenever the
        // controller is grounded.
        specialMoveCharge = 0;
    }

    public void ForceEndGlitch() {
        // Stops only this component's coroutines, so the tail of glitchBehavior (upward push,
        // charge reset) never runs.
        StopAllCoroutines();
        _controller.enabled = true;
        _pcon.glitching = false;
        _pcon.PlayerAnimController.EndFullBodyAnimationGeneric();
    }

    public override void Cleanup() {
        if(chargedParticle) {
            Destroy(chargedParticle);
        }
    }
}
