/*
 * Runs a two-stage directional dash. Pressing special while charge remains starts rDashWindup. The
 * windup freezes controls, zeroes gravity and shows a particle. It then damages BlockBehavior
 * objects hit by three short raycasts and sets dashCharged. The next ActivateSpecial call sees
 * that flag and launches the dash: gravity stays at zero while dashBehavior drives the velocity
 * along the left stick. At the same time, dashEffect attaches a damage hitbox and one charge is
 * spent. Landing refills the charge to its maximum. ShowIndicator and HideIndicator manage a
 * marker and line that preview the direction. StopDash and Cleanup tear down what the coroutines
 * create.
 */
using UnityEngine;
using ELDATO;
using System.Collections;

public class DriverSpecial : SpecialMovement
{
    public float windupTime = 0.33f;
    public float dashTime = 0.33f;
    public float dashForce = 11.0f;
    public float tpMultiplier = 1.25f;

    private bool dashCharged;
    private int dashHeldFrames = 20;
    private int dashCurrHeldFrames = 0;

    private GameObject dashClone;
    private GameObject dashParticle;
    private GameObject dashIndicator;

    private Vector3 vDash;

    /// <summary>
    /// These hold coroutines built in ActivateSpecial but started inside rDashWindup, so they must
    /// be assigned before that coroutine runs.
    /// </summary>
    private IEnumerator freezeControls;
    private IEnumerator changeGravity;
    private IEnumerator dashWindup;

    public override Vector3 ActivateSpecial(Vector3 velocity)
    {
        // Charge is refilled every frame on the ground, so the dash limit only counts uses in the
        // air.
        if (_controller.isGrounded == true)
        {
            specialMoveCharge = specialMoveChargeMax;
        }

        if (_pcon.controls_frozen)
        {
            HideIndicator();
        }

        // Set only at the end of rDashWindup, so the dash starts on the first call after the
        // windup finishes and clears the flag at once.
        if (dashCharged)
        {
            if (_pcon.sliding)
                _pcon.sliding = false;

            StartCoroutine(_pcon.changeGravityScale(dashTime, 0.0f));
            StartCoroutine(dashBehavior(dashTime));
            StartCoroutine(dashEffect(dashTime, 1.0f));
            dashCharged = false;
            // The charge is spent here, when the dash launches, rather than when the button is
            // pressed.
            specialMoveCharge--;
        }

        if (specialMoveCharge > 0)
        {           
            if (_pcon.specialMovePressed)
            {
                _pcon.TKFM_comp.stopLooping3DAction(playerAction.chargeSpecJump);
                _pcon.TKFM_comp.play3DAction(playerAction.specJump);
                if (_pcon.TKFM_vo)
                    _pcon.TKFM_vo.playVO(voCharLine.dash, 0);
                // The windup's raycast direction is taken from the stick now, while dashBehavior
                // reads the left stick again when the dash starts.
                dashWindup = rDashWindup(windupTime, _pcon.GetLeftStickDirection());
                // The freeze lasts 0.20 s longer than the windup, for example 0.53 s with the
                // default windupTime of 0.33.
                freezeControls = _pcon.freezeControls(windupTime + 0.20f);
                changeGravity = _pcon.changeGravityScale(windupTime, 0.0f);
                StartCoroutine(dashWindup);

                HideIndicator();
                GameObject windupAura = Instantiate(Resources.Load("DriverSpecialMovementAura"), transform.position, Quaternion.identity) as GameObject;
                windupAura.transform.SetParent(transform);
            }
            dashCurrHeldFrames = 0;
        }
        return base.ActivateSpecial(velocity);
    }

    public override void HideIndicator()
    {
        if (!dashIndicator)
            return;

        if (dashIndicator.GetComponent<LineRenderer>() != null)
        {
            LineRenderer _line = dashIndicator.GetComponent<LineRenderer>();
            _line.enabled = false;
        }
        if (dashIndicator != null)
            dashIndicator.SetActive(false);
    }

    public override void ShowIndicator(float frac)
    {
        Vector3 curStick = new Vector3(_pcon.curState.ThumbSticks.Right.X, _pcon.curState.ThumbSticks.Right.Y, 0);

        // Clamping keeps the marker no farther than tpMultiplier from the player.
        if(frac > 1.0f)
        {
            frac = 1.0f;
        }

        if (curStick == Vector3.zero)
            curStick = new Vector3(_pcon.curState.ThumbSticks.Left.X, _pcon.curState.ThumbSticks.Left.Y, 0);

        if (curStick == Vector3.zero)
            curStick = Vector3.up;

        // Example: frac 0.5 with the stick pointing right gives an offset of (0.625, 0, 0) with
        // the default multiplier of 1.25.
        curStick.Normalize();
        curStick *= tpMultiplier;

        // The first call only creates the marker, and the line is positioned and enabled from the
        // next call on.
        if(dashIndicator == null)
        {
            dashIndicator = Instantiate(Resources.Load("UI/UI_DashIndicator_Driver"), transform.position + curStick * frac, Quaternion.identity) as GameObject;
        }

        else
        {
            dashIndicator.SetActive(true);
            dashIndicator.transform.position = transform.position + curStick * frac;

            if (dashIndicator.GetComponent<LineRenderer>() != null)
            {
                LineRenderer _line = dashIndicator.GetComponent<LineRenderer>();
                _line.enabled = true;
                // Both ends of the line are shifted by -5 on z, running from the player to the
                // marker.
                _line.SetPosition(0, transform.position + Vector3.back * 5.0f);
                _line.SetPosition(1, dashIndicator.transform.position + Vector3.back * 5.0f);
            }
        }
    }

    public void StopDash()
    {
        // This halts every coroutine on this component, including windup, dash, hitbox timer and
        // the freeze and gravity change started on it, so the flags, gravity, particle and hitbox
        // they would clear are handled by hand.
        StopAllCoroutines();
        MoveActivated = false;
        _pcon.controls_frozen = false;
        _pcon.teleporting = false;
        _pcon.gravity = _pcon.gravityDefault;
        if (dashClone)
            Destroy(dashClone);
        if (dashParticle)
            Destroy(dashParticle);
    }

    private IEnumerator dashBehavior(float time)
    {
        MoveActivated = true;
        _pcon.controls_frozen = true;

        float elapsedTime = 0.0f;

        // The direction is sampled once, so the dash keeps a straight path even if the stick moves
        // during it.
        vDash = new Vector3(_pcon.curState.ThumbSticks.Left.X, _pcon.curState.ThumbSticks.Left.Y, 0);

        if (vDash == Vector3.zero)
            vDash = Vector3.up;

        vDash.Normalize();

        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            // Speed falls linearly from dashForce to zero. With the defaults, at 0.11 s of 0.33 s
            // the speed is 11 × 0.22 / 0.33, about 7.3.
            _controller.velocity = vDash * dashForce * ((time - elapsedTime) / time);
            yield return new WaitForFixedUpdate();
        }

        MoveActivated = false;
        _pcon.controls_frozen = false;
    }

    IEnumerator rDashWindup(float time, Vector3 vec)
    {
        _pcon.teleporting = true;
        dashParticle = Instantiate(Resources.Load("DashChargeParticle"), transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
        dashParticle.transform.SetParent(transform, true);
        StartCoroutine(freezeControls);
        StartCoroutine(changeGravity);
        yield return new WaitForSeconds(time);

        // A straight ray of length 0.25 and two rays of length 0.30 at -30 and +30 degrees damage
        // each block they cross with a packet of 5.
        RaycastHit2D[] ray = Physics2D.RaycastAll(transform.position, vec, 0.25f);
        Debug.DrawLine(transform.position, vec * 50 + transform.position, Color.red);
        foreach(RaycastHit2D r in ray)
        {
            if (r.transform.GetComponent<BlockBehavior>())
            {
                DamagePacket dp = new DamagePacket(null, null, 5.0f, 0.0f);
                r.transform.gameObject.SendMessage("OnTakeDamage", dp);
            }
        }

        ray = Physics2D.RaycastAll(transform.position, Quaternion.AngleAxis(-30, Vector3.forward) * vec, 0.30f);
        foreach (RaycastHit2D r in ray)
        {
            if (r.transform.GetComponent<BlockBehavior>())
            {
                DamagePacket dp = new DamagePacket(null, null, 5.0f, 0.0f);
                r.transform.gameObject.SendMessage("OnTakeDamage", dp);
            }
        }

        ray = Physics2D.RaycastAll(transform.position, Quaternion.AngleAxis(30, Vector3.forward) * vec, 0.30f);
        foreach (RaycastHit2D r in ray)
        {
            if (r.transform.GetComponent<BlockBehavior>())
            {
                DamagePacket dp = new DamagePacket(null, null, 5.0f, 0.0f);
                r.transform.gameObject.SendMessage("OnTakeDamage", dp);
            }
        }

        Instantiate(Resources.Load("PsyFighter_SmokeExplosion"), transform.position, new Quaternion(0, 0, 0 , 0));
        _pcon.teleporting = false;
        Destroy(dashParticle);
        // Setting this hands control to the dash branch of ActivateSpecial on its next call.
        dashCharged = true;
    }

    IEnumerator dashEffect(float time, float frac)
    {
        // Only one hitbox exists at a time. It is parented to the player so it follows the dash,
        // and it is removed after time seconds.
        if (dashClone == null)
        {
            dashClone = Instantiate(Resources.Load("DashHitbox"), transform.position, Quaternion.identity) as GameObject;
            dashClone.transform.SetParent(transform, true);
            dashClone.GetComponent<DashBehavior>()._user = GetComponent<KOpController>();
        }
        yield return new WaitForSeconds(time);
        Destroy(dashClone);
    }

    public override void Cleanup()
    {
        if (dashClone)
            Destroy(dashClone);

        if (dashIndicator)
            Destroy(dashIndicator);
    }
}
