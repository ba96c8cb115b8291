/*
 * An experience crystal that moves toward a player and gives points on touch. XPPickupHelper calls
 * SetTarget when a player enters its trigger, which restarts the LerpScript toward that player,
 * and Update moves the end point every frame to follow. On touch the player gains PointIncrease
 * points, and the object is destroyed once its death clip finishes.
 */
using UnityEngine;

public class XPPickup : MonoBehaviour {

    bool bTaken;
    public int PointIncrease = 25;
    bool FollowTarget;
    Collider2D curTarget;

    void OnTriggerStay2D(Collider2D col)
    {
        // Trigger stay repeats every physics step, so bTaken lets only the first contact give
        // points and subscribe the completion handler.
        if (col.GetComponent<KOpController>() != null && !bTaken)
        {
            bTaken = true;
            // The sound and the voice line play only when the player has the pickup audio manager.
            if (col.GetComponent<audio_playerAudioManager>() != null )
            {
                col.GetComponent<audio_playerAudioManager>().playPickup(ELDATO.playerPickups.xpCrystal);
                col.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.pickup_gun, 0);
            }

            col.GetComponent<KOpController>().IncreasePoints(PointIncrease);
            col.GetComponent<KOpController>().PlayXPPickupEffect();
            GetComponent<tk2dSpriteAnimator>().Play("Pickup_EXP_Death");
            GetComponent<tk2dSpriteAnimator>().AnimationCompleted += OnAnimComplete;
        }
    }

    public void SetTarget(Collider2D col)
    {
        FollowTarget = true;
        curTarget = col;
        GetComponent<LerpScript>().StopAllCoroutines();
        GetComponent<LerpScript>().ResetLerp();
        GetComponent<LerpScript>().SetNewEndPosition(col.transform.position);
        GetComponent<LerpScript>().LerpToPosition();
    }
	
	// Update is called once per frame
	void Update () {
        if (FollowTarget)
        {
            GetComponent<LerpScript>().SetNewEndPosition(curTarget.transform.position);
        }
	}

    void OnAnimComplete(tk2dSpriteAnimator myAnimator, tk2dSpriteAnimationClip clip)
    {
        Die();
    }

    void Die()
    {
        FollowTarget = false;
        Destroy(this.gameObject);
    }
}
