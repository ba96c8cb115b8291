/*
 * Drives a special move each frame from ActivateSpecial. It lazily spawns a rose indicator and a
 * grapple helper, refills the charge while grounded, and fires a grapple when a held jump or the
 * special button is released with charge left. Holding jump counts unbroken frames and, once past
 * grappleHeldFrames, attaches a single ready particle. ShowIndicator and HideIndicator place or
 * hide a dash marker offset along the stick direction, and a coroutine fades the rose's colour.
 * setFullThisFrame is shared with UpdateRose, and Cleanup destroys every spawned object.
 */
using UnityEngine;
using System.Collections;

public class FencerSpecial : SpecialMovement {

    public GameObject rose;
    /// <summary>
    /// Created on the first ShowIndicator call; after that it is only toggled and moved.
    /// </summary>
    private GameObject dashIndicator = null;
    private GameObject grappleHelper = null;
    private GameObject roseIndicator = null;
    private GameObject chargedParticle = null;
    /// <summary>
    /// Counts the frames jump has been held without a break and goes back to zero on any frame it
    /// is not held.
    /// </summary>
    private int grappleCurrHeldFrames = 0;
    /// <summary>
    /// Set when the grounded refill resets the rose and cleared only by UpdateRose. The sprite
    /// reset and fade therefore start once per UpdateRose call, not on every grounded frame.
    /// </summary>
    private bool setFullThisFrame = false;
    /// <summary>
    /// Set as soon as a fade starts, not when it finishes.
    /// </summary>
    [HideInInspector] public bool roseLerpActive = false;

    public float tpMultiplier = 1.25f;
    public int grappleHeldFrames = 20;
    private Color clearWhite = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	public override Vector3 ActivateSpecial(Vector3 velocity)
	{
        if (!roseIndicator)
        {
            roseIndicator = Instantiate(rose, transform.position, Quaternion.identity);
            roseIndicator.SendMessage("SetOwner", this.gameObject);
        }

        // Standing on the ground refills the charge to its maximum on every frame.
        if (_controller.isGrounded)
        {
            specialMoveCharge = specialMoveChargeMax;
            if (!setFullThisFrame)
            {
                roseIndicator.GetComponent<StepIndicator>().ResetSprite();
                setFullThisFrame = true;
                LerpRoseClear();
            }
        }

        if (_pcon.controls_frozen)
        {
            HideIndicator();
        }

        if (!grappleHelper)
        {
            grappleHelper = Instantiate(Resources.Load("GrappleHelper"), transform.position, Quaternion.identity) as GameObject;
            grappleHelper.GetComponent<GrappleBehavior>().SetOwner(_pcon);
        }


        if (_pcon.specialMovePressed && specialMoveCharge > 0)
        {
            ShowIndicator(1.0f);
        }

        if (_pcon.jumpHeld)
        {
            grappleCurrHeldFrames++;

            // With grappleHeldFrames at 20, the particle appears on the 21st held frame. The null
            // check keeps it to one instance.
            if (grappleCurrHeldFrames > grappleHeldFrames &&
                specialMoveCharge > 0 && chargedParticle == null)
            {
                chargedParticle = Instantiate(Resources.Load("DivekickReadyParticle"), transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
                chargedParticle.transform.SetParent(gameObject.transform, true);
            }
        }
        else
        {
            // && binds tighter than ||, so this fires in two cases, each needing charge above
            // zero: on the first frame jump is up after more than grappleHeldFrames held frames,
            // or when special is released. For example, a 10-frame jump tap fires nothing unless
            // special is also released.
            if(grappleCurrHeldFrames > grappleHeldFrames &&
                specialMoveCharge > 0 || _pcon.specialMoveReleased && specialMoveCharge > 0)
            {
                HideIndicator();

                if (chargedParticle)
                {
                    Destroy(chargedParticle);
                }

                // The direction falls back from the right stick to the left stick, then to
                // straight up. It is passed on without normalizing.
                Vector3 dirToShootGrapple = new Vector3(_pcon.curState.ThumbSticks.Right.X,
                                                        _pcon.curState.ThumbSticks.Right.Y, 0);

                if(dirToShootGrapple == Vector3.zero)
                {
                    dirToShootGrapple = new Vector3(_pcon.curState.ThumbSticks.Left.X,
                                                    _pcon.curState.ThumbSticks.Left.Y, 0);
                }

                if(dirToShootGrapple == Vector3.zero)
                {
                    dirToShootGrapple = Vector3.up;
                }

                grappleHelper.SendMessage("TryShootGrapple", dirToShootGrapple);
            }

            // Resetting here means the hold threshold counts only an unbroken hold.
            grappleCurrHeldFrames = 0;
        }
        return base.ActivateSpecial(velocity);
    }

    public void UpdateRose()
    {
        if (roseIndicator)
        {
            roseIndicator.GetComponent<StepIndicator>().UpdateSprite();
            setFullThisFrame = false;
        }

    }

    public override void HideIndicator()
    {
        if (!dashIndicator)
        {
            return;
        }
        if (dashIndicator.GetComponent<LineRenderer>() != null)
        {
            LineRenderer lr = dashIndicator.GetComponent<LineRenderer>();
            lr.enabled = false;
        }
        if (dashIndicator != null)
        {
            dashIndicator.SetActive(false);
        }
    }

    public override void ShowIndicator(float frac)
    {
        Vector3 vec = new Vector3(_pcon.curState.ThumbSticks.Right.X,
                                               _pcon.curState.ThumbSticks.Right.Y, 0);

        // Only the upper bound is clamped; frac is not checked against zero or negative values.
        if (frac > 1.0f)
        {
            frac = 1.0f;
        }
        
        if(vec == Vector3.zero)
        {
            vec = new Vector3(_pcon.curState.ThumbSticks.Left.X,
                                                _pcon.curState.ThumbSticks.Left.Y, 0);
        }

        if (vec == Vector3.zero)
        {
            vec = Vector3.up;
        }

        // Normalizing and then scaling makes the offset length tpMultiplier times frac, whatever
        // the stick magnitude. A stick at (1,1) gives about (0.88, 0.88) at the default 1.25.
        vec.Normalize();
        vec *= tpMultiplier;

        if (dashIndicator == null)
        {
            // The first call only spawns the marker; its line renderer is positioned on later
            // calls.
            dashIndicator = Instantiate(Resources.Load("UI/UI_DashIndicator_Saito"), transform.position + frac * vec, Quaternion.identity) as GameObject;
        }
        else
        {
            dashIndicator.SetActive(true);
            dashIndicator.transform.position = transform.position + frac * vec;

            if (dashIndicator.GetComponent<LineRenderer>() != null)
            {
                LineRenderer lr = dashIndicator.GetComponent<LineRenderer>();
                lr.enabled = true;
                // Both line ends are shifted 5 units along Vector3.back, so the line runs from the
                // player to the marker at the same depth offset.
                lr.SetPosition(0, transform.position + 5.0f * Vector3.back);
                lr.SetPosition(1, dashIndicator.transform.position + 5.0f * Vector3.back);
            }
        }
    }

    public void LerpRoseActive()
    {
        StartCoroutine(LerpRoseColor(0.33f, Color.white));
        roseLerpActive = true;
    }

    public void LerpRoseClear()
    {
        StartCoroutine(LerpRoseColor(0.33f, clearWhite));
        roseLerpActive = false;
    }

    public IEnumerator LerpRoseColor(float time, Color newColor)
    {
        float ElapsedTime = 0.0f;
        Color oColor = Color.clear;

        if (roseIndicator)
        {
            // The start colour is sampled once. If no rose exists, the fade starts from
            // Color.clear.
            oColor = roseIndicator.GetComponent<tk2dSprite>().color;
        }

        while (ElapsedTime < time)
        {
            ElapsedTime += Time.deltaTime;

            if (roseIndicator)
            {
                // t grows by frame time: with time 0.33 it is about 0.5 after 0.165 s. Color.Lerp
                // clamps a final step past 1, so the fade lands exactly on newColor.
                roseIndicator.GetComponent<tk2dSprite>().color = Color.Lerp(oColor, newColor, (ElapsedTime / time));
            }

            yield return null;

        }

    }

    /// <summary>
    /// Destroys each object this component spawned. Each one is checked first, since any of them
    /// may never have been created.
    /// </summary>
    public override void Cleanup()
    {
        if (dashIndicator)
        {
            Destroy(dashIndicator);
        }
        if (chargedParticle)
        {
            Destroy(chargedParticle);
        }
        if (grappleHelper)
        {
            Destroy(grappleHelper);
        }
        if (roseIndicator)
        {
            Destroy(roseIndicator);
        }
    }
}
