/*
 * Drives a player's HUD portrait: an idle look picked from damage thresholds, short reactions for
 * attack, stun and idle, and a final dead look. PlayPortraitAnim is the entry point, and it
 * fetches the animator and sprite, so the other play methods rely on it having run once. Each
 * reaction waits 1.5 seconds and then returns to the damage-based idle through
 * PlayDefaultPortrait, which also spawns or removes the damage effects. Death and winning lock the
 * portrait against later changes.
 */
using UnityEngine;
using System.Collections;

public class PortraitScript : MonoBehaviour {

    private enum PortraitState {
        Idle1, Idle2, Idle3
    }
    PortraitState curPortraitState;
    PortraitState prevPortraitState;

    private BodyAnimState curAnimState;

    tk2dSpriteAnimator myPortraitAnimator;
    tk2dSprite mySprite;

    [SerializeField]
    GameObject Idle2Effect;
    [SerializeField]
    GameObject Idle3Effect;

    bool isDead;
    bool isWinner;

    /// <summary>
    /// A new reaction other than death starts only while this is true. It is cleared while a
    /// reaction plays and set again when the idle portrait returns.
    /// </summary>
    bool isDefault = true;

    public string myCharacterType;

    public float curDamage;
    [SerializeField]
    float Portrait_Idle2Threshhold = 16f;
    [SerializeField]
    float Portrait_Idle3Threshhold = 32f;

    void Start() {
        isDead = false;
        curAnimState = BodyAnimState.Idle;
    }

    /// <summary>
    /// Effects are spawned only on entry into a state, found by comparing with prevPortraitState.
    /// Entering Idle3 replaces the Idle2 effect, while returning to Idle1 leaves existing effects
    /// in place.
    /// </summary>
    void ManagePortraitEffects() {
        if(curPortraitState == PortraitState.Idle1) {

        }
        else if(curPortraitState == PortraitState.Idle2 && prevPortraitState != PortraitState.Idle2) {
            Idle2Effect = Instantiate((GameObject)Resources.Load("PortraitEffect_Idle2"), transform);
        }
        else if(curPortraitState == PortraitState.Idle3 && prevPortraitState != PortraitState.Idle3) {
            Destroy(Idle2Effect);
            Idle3Effect = Instantiate((GameObject)Resources.Load("PortraitEffect_Idle3"), transform);

        }
    }

    void PlayDefaultPortrait() {
        if(!isDead && !isWinner) {
            isDefault = true;
            // With thresholds 16 and 32, damage 16 gives Idle1, 20 gives Idle2, and 40 gives Idle3
            // with the darkest red tint.
            if(curDamage <= Portrait_Idle2Threshhold) {
                prevPortraitState = curPortraitState;
                myPortraitAnimator.Play(myCharacterType + "_Idle1");
                mySprite.color = new Color(1, 1, 1);
                curPortraitState = PortraitState.Idle1;
                ManagePortraitEffects();
            }
            else if(curDamage > Portrait_Idle2Threshhold && curDamage <= Portrait_Idle3Threshhold) {
                prevPortraitState = curPortraitState;
                myPortraitAnimator.Play(myCharacterType + "_Idle2");
                mySprite.color = new Color(.85f, .65f, .65f);
                curPortraitState = PortraitState.Idle2;
                ManagePortraitEffects();
            }
            else if(curDamage > Portrait_Idle3Threshhold) {
                prevPortraitState = curPortraitState;
                myPortraitAnimator.Play(myCharacterType + "_Idle3");
                mySprite.color = new Color(.65f, .35f, .35f);
                curPortraitState = PortraitState.Idle3;
                ManagePortraitEffects();
            }
        }
    }
    void PlayDeadPortrait() {
        prevPortraitState = curPortraitState;
        // Death reuses the Idle3 animation and tint regardless of the current damage.
        myPortraitAnimator.Play(myCharacterType + "_Idle3");
        mySprite.color = new Color(.65f, .35f, .35f);
        curPortraitState = PortraitState.Idle3;

        // Cancels any reaction still waiting, so its delayed PlayDefaultPortrait cannot overwrite
        // the dead look.
        StopAllCoroutines();

        Destroy(Idle2Effect);
        Destroy(Idle3Effect);
    }

    public void PlayWinPortrait() {
        // Called before isWinner is set, because PlayDefaultPortrait does nothing once winning;
        // afterwards the portrait stays frozen.
        PlayDefaultPortrait();
        isWinner = true;
        StopAllCoroutines();
    }

    public IEnumerator PlayPortraitAnim(BodyAnimState newAnimState) {

        myPortraitAnimator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
        mySprite = this.gameObject.GetComponent<tk2dSprite>();


        // Reactions are ignored while dead, after winning, or while another reaction is still
        // playing; death cuts such a reaction short.
        if(!isDead && !isWinner && (isDefault || newAnimState == BodyAnimState.Dead)) {
            // Cleared so that overlapping reactions are dropped; PlayDefaultPortrait sets it again
            // after the wait.
            isDefault = false;

            if(newAnimState == BodyAnimState.Idle) {
                myPortraitAnimator.Play(myCharacterType + "_Idle1");
                yield return new WaitForSeconds(1.5f);
                PlayDefaultPortrait();
            }
            // This is a plain if after the Idle branch, not an else-if; for Idle the remaining
            // tests all fail, so nothing more runs.
            if(newAnimState == BodyAnimState.Attack) {
                myPortraitAnimator.Play(myCharacterType + "_Attack");
                yield return new WaitForSeconds(1.5f);
                PlayDefaultPortrait();
            }
            else if(newAnimState == BodyAnimState.Stun) {
                myPortraitAnimator.Play(myCharacterType + "_Hurt");
                yield return new WaitForSeconds(1.5f);
                PlayDefaultPortrait();
            }
            else if(newAnimState == BodyAnimState.Dead && isDead == false) {
                isDead = true;
                PlayDeadPortrait();
            }
        }
    }

    void Update() {
    }
}
