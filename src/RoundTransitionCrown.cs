/*
 * Drives a crown sprite through its empty, appear, loop and disappear clips. The two public Play
 * methods swap which completion handler is attached, so the appear clip rolls into the loop and
 * the disappear clip settles on the empty frame. crownActive records which of the two was last
 * requested.
 */
using UnityEngine;

public class RoundTransitionCrown : MonoBehaviour {

    [SerializeField]
    private tk2dSpriteAnimator spriteAnimator;
    public bool crownActive = false;

    void Awake()
    {
        spriteAnimator = this.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Play("Crown_Empty");
    }

    public void PlayAppearAnimation()
    {
        this.spriteAnimator.GetComponent<tk2dSprite>().color = Color.white;
        this.spriteAnimator.Play("Crown_Appear");
        // Detach the empty handler first, so a finished clip can no longer drop back to the empty
        // frame.
        this.spriteAnimator.AnimationCompleted -= PlayEmptyAnimation;
        this.spriteAnimator.AnimationCompleted += PlayLoopAnimation;
        crownActive = true;
    }
    public void PlayLoopAnimation (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        this.spriteAnimator.Play("Crown_Loop");
    }
    public void PlayBreakAnimation()
    {
        this.spriteAnimator.Play("Crown_Disappear");
        this.spriteAnimator.AnimationCompleted -= PlayLoopAnimation;
        this.spriteAnimator.AnimationCompleted += PlayEmptyAnimation;
        crownActive = false;
    }
    public void PlayEmptyAnimation(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        this.spriteAnimator.Play("Crown_Empty");
    }
}
