/*
 * Plays a victory animation on start: either a single clip, or a first clip whose completion
 * starts a second clip through a one-shot AnimationCompleted handler. If both flags are set, the
 * solo flag wins.
 */
using UnityEngine;

public class VictoryAnimationScript : MonoBehaviour
{
    [SerializeField] private bool PlayAnimationSoloOnStart;

    [SerializeField] private bool PlayAnimationTwoParterOnStart;

    [SerializeField] private tk2dSpriteAnimator VictoryAnimator;

	void Start()
    {
	    if (PlayAnimationSoloOnStart)
	    {
	        PlayVictoryAnimationSolo();
	    }
	    else if (PlayAnimationTwoParterOnStart)
	    {
            PlayVictoryAnimationTwoParter();
	    }
	}

    void PlayVictoryAnimationSolo()
    {
        VictoryAnimator.Play("VictoryAnimation");
    }

    void PlayVictoryAnimationTwoParter()
    {
        VictoryAnimator.Play("VictoryAnimation_Pt1");
        VictoryAnimator.AnimationCompleted += PlaySecondPart;
    }

    void PlaySecondPart(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        // Unsubscribed before playing part two, so that part two finishing does not start itself
        // again.
        VictoryAnimator.AnimationCompleted -= PlaySecondPart;
        VictoryAnimator.Play("VictoryAnimation_Pt2");
    }

	void Update ()
    {
	
	}
}
