/*
 * Applies a time-limited jetpack. While jump is held and fuel time remains, vertical velocity is
 * set from the accumulated thrust time and capped, and a resource meter and thruster effects are
 * shown. Fuel refills only on landing, so releasing jump in mid-air leaves the remaining time
 * unused until the next ground contact.
 */
using UnityEngine;

public class JiroSpecial : SpecialMovement {
    private float fJetPackTime;
    public float fJetPackMax = 1.5f;
    public float fJetPackAccel = 395.0f;
    public float fJetPackMaxVel = 1.45f;

    private GameObject specialMeter;

    public override Vector3 ActivateSpecial(Vector3 velocity)
    {
        // Stops the looping sound once fuel runs out, even if jump is still held.
        if(fJetPackTime >= fJetPackMax)
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);

        if ((_pcon.jumpHeld && fJetPackTime <fJetPackMax))
        {
            _pcon.TKFM_comp.playLooping3DAction(ELDATO.playerAction.specJump);

            _pcon.PlayerAnimController.GetComponent<VFXAnimator>().PlayUpThrusterEffect();

            if (!specialMeter)
            {
                specialMeter = Instantiate(Resources.Load("UI/UI_SpecialResourceMeter"), transform.position, Quaternion.identity) as GameObject;
                specialMeter.SendMessage("SetParent", _pcon);
			}
			else
			{
                specialMeter.GetComponent <MovementResourceMeter>().SetMeter(fJetPackTime,fJetPackMax);
				specialMeter.SendMessage("ShowMeter");
			}

            fJetPackTime = fJetPackTime + Time.deltaTime;
            // Lift grows with total hold time. With 0.016 s frames, 395 × 0.016 × 0.1 ≈ 0.63 after
            // 0.1 s, and it reaches the 1.45 cap at about 0.23 s.
            velocity.y = fJetPackAccel * Time.deltaTime * fJetPackTime;
            _pcon.inAction = true;
            // While thrusting, horizontal speed is also clamped to the same limit in both
            // directions.
            if (velocity.y > fJetPackMaxVel)
                velocity.y = fJetPackMaxVel;
            if (velocity.x > fJetPackMaxVel)
                velocity.x = fJetPackMaxVel;
            if (velocity.x < -fJetPackMaxVel)
                velocity.x = -fJetPackMaxVel;
        }
        else if (_controller.isGrounded)
        {
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);
            _pcon.PlayerAnimController.GetComponent<VFXAnimator>().ResetUpThrusterEffect();

       	    if(specialMeter)
				specialMeter.SendMessage("HideMeter");
        	fJetPackTime = 0.0f;
            _pcon.inAction = false;
        }
        else
        {
            // In the air without thrust, fJetPackTime is kept, so thrust cannot resume until
            // landing once the fuel is spent.
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);
            _pcon.inAction = false;
        }

        return (base.ActivateSpecial(velocity));
    }

    public override void Cleanup()
    {
        if(specialMeter)
            Destroy(specialMeter);
    }
}
