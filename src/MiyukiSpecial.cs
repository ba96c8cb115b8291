/*
 * Lets the character hover. While airborne, holding jump and no longer rising, vertical velocity
 * is zeroed for up to hoverMax seconds of total hover time, with a looping sound and a meter. The
 * timer resets only on landing.
 */
using UnityEngine;

public class MiyukiSpecial : SpecialMovement
{
    private float hoverTimer = 0.0f;
    public float hoverMax = 2.5f;

    private GameObject specialMeter;

    public override Vector3 ActivateSpecial(Vector3 velocity)
    {
        if(hoverTimer >= hoverMax)
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);

        // The velocity.y below 0.1 check means hovering starts near or after the jump's peak and
        // never cuts an ascent short.
        if (!_controller.isGrounded && _pcon.jumpHeld && velocity.y < 0.1f
            && hoverTimer < hoverMax)
        {
            if (_pcon.sliding)
            {
                _pcon.sliding = false;
            }
            _pcon.inAction = true;

            hoverTimer = hoverTimer + Time.deltaTime;

            // Zeroing vertical velocity on each frame holds the current height instead of just
            // slowing the fall.
            velocity.y = 0.0f;

            _pcon.TKFM_comp.playLooping3DAction(ELDATO.playerAction.specJump);

            // The first hover frame creates the meter; later frames update and show it.
            if (!specialMeter)
            {
                specialMeter = Instantiate(Resources.Load("UI/UI_SpecialResourceMeter"), transform.position, Quaternion.identity) as GameObject;
                specialMeter.SendMessage("SetParent", _pcon);
			}
			else
			{
                specialMeter.GetComponent <MovementResourceMeter>().SetMeter(hoverTimer,hoverMax);
				specialMeter.SendMessage("ShowMeter");
			}
        }
        else if (_controller.isGrounded)
        {
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);

       	    if(specialMeter)
				specialMeter.SendMessage("HideMeter");
        	hoverTimer = 0.0f;
            _pcon.inAction = false;
        }
        else
        {
            _pcon.TKFM_comp.stopLooping3DAction(ELDATO.playerAction.specJump);
            _pcon.inAction = false;
        }

        return (base.ActivateSpecial(velocity));
    }

    public override void Cleanup()
    {
        if (specialMeter)
            Destroy(specialMeter);
    }
}
