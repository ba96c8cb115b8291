/*
 * Runs a charged card throw as a special move. Each ActivateSpecial call advances a cooldown timer
 * and counts the frames jump is held. It throws when a long hold is released in the air, or when
 * the special button is pressed in the air with the card ready. A helper object, created on the
 * first call and kept in cHelper, is told through SendMessage when the card becomes ready and when
 * it is used. The throw coroutine freezes controls, sets gravity to zero, spawns three CardBlock
 * objects below the player, then gives a small upward bounce.
 */
using UnityEngine;
using XInputDotNetPure;
using System.Collections;

public class CardSpecial : SpecialMovement
{
    private int cardCurrHeldFrames;
    public int cardHeldFrames = 20;
    private bool cardRespawned;
    public float cardCooldown = 4.0f;
    /// <summary>
    /// Starts equal to cardCooldown, so the first call adds one frame's deltaTime, passes 4.0 and
    /// reports the card ready at once.
    /// </summary>
    public float cardTime = 4.0f;

    private GameObject cHelper, chargedParticle;

    public override Vector3 ActivateSpecial(Vector3 velocity)
    {
        if (cHelper == null)
        {
            cHelper = Instantiate(Resources.Load("CardHelper"), transform.position, Quaternion.identity) as GameObject;
            cHelper.SendMessage("SetOwner", gameObject);
        }

        cardTime += Time.deltaTime;

        if (cardTime > cardCooldown && cardRespawned == false)
        {
            cHelper.SendMessage("CardReady");
            cardRespawned = true;
        }

        if (_pcon.jumpPressed == false && _pcon.jumpHeld == true && cardTime > cardCooldown)
        {
            cardCurrHeldFrames++;
            // With the default of 20, the particle appears once the count passes 15, five frames
            // before a release can throw.
            if (cardCurrHeldFrames > cardHeldFrames - 5 && chargedParticle == null)
            {
                chargedParticle = Instantiate(Resources.Load("DivekickReadyParticle"), transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
                chargedParticle.transform.SetParent(transform, true);
            }
        }
        else if ((cardCurrHeldFrames > cardHeldFrames && _controller.isGrounded == false && _pcon.jumpHeld == false) ||
                (_pcon.specialMovePressed && _controller.isGrounded == false && cardRespawned))
        {
            if (_pcon.sliding)
                _pcon.sliding = false;

            if (chargedParticle != null)
                Destroy(chargedParticle);

            cardTime = 0.0f;
            cardRespawned = false;
            cardCurrHeldFrames = 0;
            StartCoroutine(cardThrow(0.11f));
            cHelper.SendMessage("CardUsed");
        }
        else
        {
            if (chargedParticle != null)
                Destroy(chargedParticle);

            // Any frame that neither continues the hold nor throws discards the count, for example
            // landing before releasing jump.
            cardCurrHeldFrames = 0;
        }

        return base.ActivateSpecial(velocity);
    }


    private IEnumerator cardThrow(float time)
    {
        StartCoroutine(_pcon.freezeControls(time));
        StartCoroutine(_pcon.changeGravityScale(time, 0.0f));
        Instantiate(Resources.Load("Ninja_SmokeExplosion"), transform.position, new Quaternion(0, 0, 0, 0));
        _pcon.teleporting = true;
        Vector3 oPos = transform.position;
        GameObject newBlock2 = Instantiate(Resources.Load("CardBlock"), oPos, Quaternion.identity) as GameObject;

        // The blocks all spawn at the start point and get targets 0.48 below it, at x offsets of
        // -0.24, 0 and +0.24, spawned in that order 0.05 s apart.
        newBlock2.GetComponent<CardBehavior>().finalPos = oPos + Vector3.down * 0.48f + Vector3.left * 0.24f;

        yield return new WaitForSeconds(0.05f);

        GameObject newBlock1 = Instantiate(Resources.Load("CardBlock"), oPos, Quaternion.identity) as GameObject;
        newBlock1.GetComponent<CardBehavior>().finalPos = oPos + Vector3.down * 0.48f;

        yield return new WaitForSeconds(0.05f);

        GameObject newBlock3 = Instantiate(Resources.Load("CardBlock"), oPos, Quaternion.identity) as GameObject;
        newBlock3.GetComponent<CardBehavior>().finalPos = oPos + Vector3.down * 0.48f + Vector3.right * 0.24f;

        // With time 0.11 this waits 0.01 s, so the whole coroutine lasts about as long as the 0.11
        // s freeze and zero-gravity window before the bounce.
        yield return new WaitForSeconds(time - 0.1f);
        _pcon.teleporting = false;
        _controller.velocity.x *= 0.25f;
        _controller.velocity.y = 2.0f;
    }

    public override void Cleanup()
    {
        if (chargedParticle != null)
            Destroy(chargedParticle);

        if (cHelper != null)
            Destroy(cHelper);
    }
}
