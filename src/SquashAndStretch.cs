/*
 * Plays a squash or stretch scale animation on the head, arm and body tk2d sprites using two
 * AnimationCurves, one driving width and the other height. Squash and Stretch are coroutines that
 * advance the shared time field by frame time until the fourth key's time on SquashCurve, then
 * reset it to 0. Because both use the same field, running them at once makes each advance the same
 * clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SquashAndStretch : MonoBehaviour {

    [SerializeField]
    tk2dSprite HeadSprite;
    [SerializeField]
    tk2dSprite ArmSprite;
    [SerializeField]
    tk2dSprite BodySprite;

    [SerializeField]
    AnimationCurve SquashCurve;
    [SerializeField]
    AnimationCurve SquishCurve;

    //keep track of original sizes
    float OriginalHeadSprite_X;
    float OriginalHeadSprite_Y;

    float OriginalArmSprite_X;
    float OriginalArmSprite_Y;

    float OriginalBodySprite_X;
    float OriginalBodySprite_Y;

    float time;
	// Use this for initialization
	void Start () {
	    // Default keys are added only when both curves have at most one key; each coroutine reads
	    // keys[3], so a curve needs at least four keys.
	    if(SquishCurve.length <= 1 && SquashCurve.length <= 1)
        {
            SetUp();
        }
        OriginalHeadSprite_X = HeadSprite.scale.x;
        OriginalHeadSprite_Y = HeadSprite.scale.y;

        OriginalArmSprite_X = HeadSprite.scale.x;
        OriginalArmSprite_Y = HeadSprite.scale.y;

        OriginalBodySprite_X = HeadSprite.scale.x;
        OriginalBodySprite_Y = HeadSprite.scale.y;
    }

    private void SetUp()
    {
        // With these keys, SquashCurve lasts 0.25 s and peaks at 1.5 at 0.05 s, while SquishCurve
        // settles back to 1 by 0.025 s.
        SquashCurve.AddKey(0.0f, 1f);
        SquashCurve.AddKey(.05f, 1.5f);
        SquashCurve.AddKey(.125f, .75f);
        SquashCurve.AddKey(.25f, 1.0f);


        SquishCurve.AddKey(0.0f, 1.0f);
        SquishCurve.AddKey(.005f, 0.85f);
        SquishCurve.AddKey(.015f, 1.025f);
        SquishCurve.AddKey(.025f, 1.0f);


    }

    public IEnumerator Squash()
    {
        float SquashTime = SquashCurve.keys[3].time;
        float SquishTime = SquishCurve.keys[3].time;

        while (time < SquashTime)
        {
            time += Time.deltaTime;

            float newXScale = SquashCurve.Evaluate(time);
            float newYScale = SquishCurve.Evaluate(time);

            HeadSprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);
            BodySprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);
            ArmSprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);

            yield return null;
        }
        time = 0;   
    }

    public IEnumerator Stretch()
    {
        float SquashTime = SquashCurve.keys[3].time;
        float SquishTime = SquishCurve.keys[3].time;

        // Uses the same timing as Squash with the curves swapped, so at 0.05 s the sprites' Y
        // scale is 1.5 instead of their X scale.
        while (time < SquashTime)
        {
            time += Time.deltaTime;
            float newYScale = SquashCurve.Evaluate(time);
            float newXScale = SquishCurve.Evaluate(time);

            
            HeadSprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);
            BodySprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);
            ArmSprite.scale = new Vector3(newXScale, newYScale, HeadSprite.scale.z);
            
            yield return null;
        }
        time = 0;
    }

    // Update is called once per frame
    void Update () {
        
    }
}
