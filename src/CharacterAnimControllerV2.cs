using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the fighter's body and head clips for the states KOpController sets: "Body_" + the
/// BodyAnimState and "Head_" + the HeadAnimState, on the animators of BodySprite and HeadSprite;
/// a clip the library lacks is skipped. The art faces right, and a facing mirrors the sprite.
/// Every change of body state is passed to the VFXAnimator beside this. A full-body animation
/// ("FullBody_" + the FullBodyAnim) plays on the body animator with the head hidden. Intro and an
/// Ultimate played on a target end when their clip completes (at once when there is no clip); the
/// others run until the game ends them.
/// </summary>
public class CharacterAnimControllerV2 : MonoBehaviour
{
    public enum WallSlideSide { Left, Right }

    public tk2dSprite BodySprite;
    public tk2dSprite HeadSprite;
    [HideInInspector] public Collider2D UltimateTarget;

    [HideInInspector] public Facing curBodyFacing = Facing.Right;
    [HideInInspector] public BodyAnimState curAnimState;
    [HideInInspector] public BodyAnimState prevAnimState;
    [HideInInspector] public WallSlideSide curWallSlideSide;
    [HideInInspector] public bool isAiming;

    HeadAnimState curHeadState;

    bool fullBodyPlaying;
    bool fullBodyEndsItself;
    bool fullBodyMoved;
    FullBodyAnim curFullBody;
    tk2dSpriteAnimationClip fullBodyClip;
    Vector3 restLocalPosition;

    Color damageTint = Color.white;
    bool flashing;

    void Start()
    {
        TurnOnBody();
    }

    void Update()
    {
        // Deferred to here because a hit Ultimate's UltimateTarget is set just after the call.
        if (fullBodyPlaying && fullBodyEndsItself && fullBodyClip == null)
        {
            EndOwnFullBody();
        }
    }

    public BodyAnimState GetAnimState()
    {
        return curAnimState;
    }

    public void setBodyFacing(Facing facing)
    {
        curBodyFacing = facing;
        Mirror(BodySprite, facing);
    }

    public void setHeadFacing(Facing facing)
    {
        Mirror(HeadSprite, facing);
    }

    /// <summary>
    /// The head looks the way the aim points. With no aim from the stick, KOpController's aim is
    /// the facing, and with singleAxis it is the left stick (isAiming reads only the right one).
    /// </summary>
    public void setHeadOrientation(Vector3 aim)
    {
        setHeadFacing(aim.x < 0 ? Facing.Left : Facing.Right);
    }

    /// <summary>
    /// The arm is drawn in front of the body while it points the way the body faces, behind it
    /// otherwise.
    /// </summary>
    public void ChangeArmAnimState(Vector3 aim)
    {
        KOpController owner = Owner();
        tk2dBaseSprite arm = owner != null && owner.GetArm() != null ? owner.GetArm().GetComponent<tk2dBaseSprite>() : null;
        if (arm == null || BodySprite == null)
            return;

        bool ahead = (aim.x < 0) == (curBodyFacing == Facing.Left);
        arm.SortingOrder = BodySprite.SortingOrder + (ahead ? 1 : -1);
    }

    /// <summary>
    /// prevAnimState is the state before this call, even when the state repeats, so after a run of
    /// Fall calls it reads Fall on the landing frame.
    /// </summary>
    public void ChangeBodyAnimState(BodyAnimState state, float speed = 0f)
    {
        // Jump is only set on a jump press, so a double jump while still rising counts as new.
        bool changed = state != curAnimState || state == BodyAnimState.Jump;
        prevAnimState = curAnimState;
        curAnimState = state;
        if (!changed)
            return;

        // A wall slide is drawn against the wall, whichever way the fighter faces.
        Mirror(BodySprite, state != BodyAnimState.WallSlide ? curBodyFacing
            : curWallSlideSide == WallSlideSide.Left ? Facing.Left : Facing.Right);
        if (!fullBodyPlaying)
            Play(BodyAnimator(), "Body_" + state);

        VFXAnimator vfx = GetComponent<VFXAnimator>();
        if (vfx != null)
        {
            vfx.PlayVFXAnimation(state);
            if (state == BodyAnimState.Land)
                vfx.SpawnLandingSmoke();
        }
    }

    public void ChangeHeadAnimState(HeadAnimState state, float speed = 0f)
    {
        if (state == curHeadState)
            return;

        curHeadState = state;
        if (!fullBodyPlaying)
            Play(HeadAnimator(), "Head_" + state);
    }

    public void PlayFullBodyAnimation(FullBodyAnim anim)
    {
        StartFullBody(anim, false, Vector3.zero);
    }

    /// <summary>
    /// Plays the animation at position (a hit Ultimate plays on its target); the animation object
    /// goes back to its place when it ends.
    /// </summary>
    public void PlayFullBodyAnimation(FullBodyAnim anim, Vector3 position)
    {
        StartFullBody(anim, true, position);
    }

    void StartFullBody(FullBodyAnim anim, bool positioned, Vector3 position)
    {
        // A glitch repeats the call every frame; only the first one starts the animation.
        if (fullBodyPlaying && curFullBody == anim)
            return;
        EndFullBody();

        fullBodyPlaying = true;
        curFullBody = anim;
        fullBodyEndsItself = anim == FullBodyAnim.Intro || positioned;
        if (positioned)
        {
            fullBodyMoved = true;
            restLocalPosition = transform.localPosition;
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        SetVisible(BodySprite, true);
        SetVisible(HeadSprite, false);
        tk2dSpriteAnimator body = BodyAnimator();
        fullBodyClip = body != null ? body.GetClipByName("FullBody_" + anim) : null;
        if (fullBodyClip != null)
        {
            body.AnimationCompleted += OnBodyClipCompleted;
            body.Play(fullBodyClip);
        }

        if (anim == FullBodyAnim.Ultimate)
        {
            ChangeBodyAnimState(BodyAnimState.Ult);
        }
        else if (anim == FullBodyAnim.SpecialJump && GetComponent<VFXAnimator>() != null)
        {
            GetComponent<VFXAnimator>().SpawnSpecialJumpParticles();
        }
    }

    void OnBodyClipCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if (fullBodyPlaying && fullBodyEndsItself && clip == fullBodyClip)
        {
            EndOwnFullBody();
        }
    }

    void EndOwnFullBody()
    {
        if (curFullBody == FullBodyAnim.Ultimate)
            EndUltimateAnimation();
        else
            EndFullBodyAnimationGeneric();
    }

    public void EndFullBodyAnimationGeneric()
    {
        EndFullBody();
    }

    /// <summary>
    /// Also received as a broadcast. A target held by a hit Ultimate is let go to fall, and the
    /// owner's ult is over.
    /// </summary>
    public void EndUltimateAnimation()
    {
        EndFullBody();

        if (UltimateTarget != null)
        {
            KOpController target = UltimateTarget.GetComponent<KOpController>();
            if (target != null)
                target.StopStayAtPosition();
            if (Owner() != null)
                Owner().amUlting = false;
            UltimateTarget = null;
        }
    }

    void EndFullBody()
    {
        if (!fullBodyPlaying)
            return;

        fullBodyPlaying = false;
        tk2dSpriteAnimator body = BodyAnimator();
        if (body != null)
            body.AnimationCompleted -= OnBodyClipCompleted;
        if (fullBodyMoved)
        {
            fullBodyMoved = false;
            transform.localPosition = restLocalPosition;
        }

        TurnOnBody();
        if (Owner() != null)
            Owner().PlayDefaultAnim();
    }

    /// <summary>
    /// Shows body and head and plays the clips of their current states.
    /// </summary>
    public void TurnOnBody()
    {
        SetVisible(BodySprite, true);
        SetVisible(HeadSprite, true);
        Play(BodyAnimator(), "Body_" + curAnimState);
        Play(HeadAnimator(), "Head_" + curHeadState);
    }

    public void PlayFullBodyEffect(FullBodyEffects effect)
    {
        if (effect == FullBodyEffects.TakeDamage)
        {
            StopAllCoroutines();
            StartCoroutine(DamageFlash());
        }
    }

    IEnumerator DamageFlash()
    {
        flashing = true;
        Tint(Color.red);
        yield return new WaitForSeconds(0.1f);
        flashing = false;
        Tint(damageTint);
    }

    /// <summary>
    /// Darkens the fighter in the same steps as the HUD portrait: above 16 and above 32 damage.
    /// </summary>
    public void ChangeCurDamageState()
    {
        float damage = Owner() != null ? Owner().damage : 0f;
        damageTint = damage > 32f ? new Color(.65f, .35f, .35f)
            : damage > 16f ? new Color(.85f, .65f, .65f) : Color.white;
        if (!flashing)
            Tint(damageTint);
    }

    KOpController Owner()
    {
        return GetComponentInParent<KOpController>();
    }

    tk2dSpriteAnimator BodyAnimator()
    {
        return BodySprite != null ? BodySprite.GetComponent<tk2dSpriteAnimator>() : null;
    }

    tk2dSpriteAnimator HeadAnimator()
    {
        return HeadSprite != null ? HeadSprite.GetComponent<tk2dSpriteAnimator>() : null;
    }

    static void Play(tk2dSpriteAnimator animator, string clipName)
    {
        if (animator != null && animator.GetClipByName(clipName) != null)
            animator.Play(clipName);
    }

    static void Mirror(tk2dBaseSprite sprite, Facing facing)
    {
        if (sprite == null)
            return;

        Vector3 scale = sprite.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (facing == Facing.Left ? -1f : 1f);
        sprite.transform.localScale = scale;
    }

    static void SetVisible(tk2dBaseSprite sprite, bool visible)
    {
        Renderer r = sprite != null ? sprite.GetComponent<Renderer>() : null;
        if (r != null)
            r.enabled = visible;
    }

    void Tint(Color color)
    {
        if (BodySprite != null)
            BodySprite.color = color;
        if (HeadSprite != null)
            HeadSprite.color = color;
    }
}
