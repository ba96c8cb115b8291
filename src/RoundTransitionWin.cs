/*
 * Whitens the round-win sprite, plays its appear clip, and then switches to the loop clip through
 * a completion handler.
 */
using UnityEngine;

public class RoundTransitionWin : MonoBehaviour {

    [SerializeField]
    private tk2dSpriteAnimator spriteAnimator;

    void Awake()
    {
        spriteAnimator = this.GetComponent<tk2dSpriteAnimator>();
    }
    public void PlayWinAnimation()
    {
        this.spriteAnimator.GetComponent<tk2dSprite>().color = Color.white;

        this.spriteAnimator.Play("RoundWin_Appear");
        // The handler runs after every clip that completes on this animator.
        this.spriteAnimator.AnimationCompleted += PlayLoopAnimation;
    }
    public void PlayLoopAnimation(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        animator.Play("RoundWin_Loop");
    }
}
