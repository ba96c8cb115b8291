/*
 * Plays a tk2d sprite sequence: a start clip, a loop clip repeated LoopAnimXTimes times, then an
 * end clip, after which the object destroys itself. Each stage is chained through the animator's
 * AnimationCompleted event.
 */
using UnityEngine;

public class AuraScript : MonoBehaviour {


    [SerializeField]
    private string StartAnimName;
    [SerializeField]
    private string LoopAnimName;
    [SerializeField]
    private string EndAnimName;
    [SerializeField]
    private int LoopAnimXTimes = 0;
    private int LoopCount;

    public bool PlayOnStart;

    tk2dSpriteAnimator myAnimator;


	// Use this for initialization
	void Start () {

        LoopCount = 0;

        if (GetComponent<tk2dSpriteAnimator>() != null)
        {
            myAnimator = GetComponent<tk2dSpriteAnimator>();
        }

        if (PlayOnStart == true)
        {
            PlayStartAnim();
        }

	}

    void IncrememtLoopCounter()
    {
        if (LoopCount < LoopAnimXTimes)
        {
            LoopCount++;
        }
    }

    void PlayStartAnim()
    {

        if (StartAnimName != null)
        {
            myAnimator.Play(StartAnimName);
        }

        myAnimator.AnimationCompleted += PlayMiddleAnim;


    }

    void PlayMiddleAnim(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {

        // With LoopAnimXTimes at 2, the start clip's completion raises LoopCount to 1 and plays
        // the loop. The next completion raises it to 2 and loops again. The third plays the end
        // clip. At 0, the end clip follows the start clip directly.
        if (LoopCount < LoopAnimXTimes)
        {
            IncrememtLoopCounter();
            myAnimator.Play(LoopAnimName);
        }

        else
        {
            PlayEndAnim();
            LoopCount = 0;
        }

    }

    void PlayEndAnim()
    {

        // Unsubscribing first stops the end clip's completion from re-entering the loop logic, so
        // only Die runs when it finishes.
        myAnimator.AnimationCompleted -= PlayMiddleAnim;
        myAnimator.Play(EndAnimName);

        myAnimator.AnimationCompleted += Die;



    }

    void Die(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        Destroy(gameObject);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
