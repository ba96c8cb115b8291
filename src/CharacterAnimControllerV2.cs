using System.Collections;
using UnityEngine;

/// <summary>
/// Plays "Body_" + the BodyAnimState and "Head_" + the HeadAnimState on the animators of BodySprite
/// and HeadSprite; the art faces right, and a facing mirrors the sprite. A full-body animation
/// ("FullBody_" + the FullBodyAnim) plays on the body with the head hidden. Intro and an Ultimate
/// played on a target end when their clip completes; the others run until the game ends them.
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
    FullBodyAnim curFullBody;
    tk2dSpriteAnimationClip fullBodyClip;
    Vector3 restLocalPosition;

    Color damageTint = Color.white;
    bool flashing;

    void Start()
    {
        TurnOnBody();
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
        bool ahead = (aim.x < 0) == (curBodyFacing == Facing.Left);
        Owner().GetArm().GetComponent<tk2dBaseSprite>().SortingOrder = BodySprite.SortingOrder + (ahead ? 1 : -1);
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
            BodyAnimator().Play("Body_" + state);

        VFXAnimator vfx = GetComponent<VFXAnimator>();
        vfx.PlayVFXAnimation(state);
        if (state == BodyAnimState.Land)
            vfx.SpawnLandingSmoke();
    }

    public void ChangeHeadAnimState(HeadAnimState state, float speed = 0f)
    {
        if (state == curHeadState)
            return;

        curHeadState = state;
        if (!fullBodyPlaying)
            HeadAnimator().Play("Head_" + state);
    }

    public void PlayFullBodyAnimation(FullBodyAnim anim)
    {
        StartFullBody(anim, anim == FullBodyAnim.Intro);
    }

    /// <summary>
    /// Plays the animation at position (a hit Ultimate plays on its target).
    /// </summary>
    public void PlayFullBodyAnimation(FullBodyAnim anim, Vector3 position)
    {
        StartFullBody(anim, true);
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    void StartFullBody(FullBodyAnim anim, bool endsItself)
    {
        // While glitching the call repeats every frame; only the first one starts the animation.
        if (fullBodyPlaying && curFullBody == anim)
            return;
        EndFullBodyAnimationGeneric();

        fullBodyPlaying = true;
        curFullBody = anim;
        fullBodyEndsItself = endsItself;
        restLocalPosition = transform.localPosition;

        SetVisible(BodySprite, true);
        SetVisible(HeadSprite, false);
        fullBodyClip = BodyAnimator().GetClipByName("FullBody_" + anim);
        BodyAnimator().AnimationCompleted += OnBodyClipCompleted;
        BodyAnimator().Play(fullBodyClip);

        if (anim == FullBodyAnim.Ultimate)
            ChangeBodyAnimState(BodyAnimState.Ult);
        else if (anim == FullBodyAnim.SpecialJump)
            GetComponent<VFXAnimator>().SpawnSpecialJumpParticles();
    }

    void OnBodyClipCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if (!fullBodyEndsItself || clip != fullBodyClip)
            return;
        if (curFullBody == FullBodyAnim.Ultimate)
            EndUltimateAnimation();
        else
            EndFullBodyAnimationGeneric();
    }

    public void EndFullBodyAnimationGeneric()
    {
        if (!fullBodyPlaying)
            return;

        fullBodyPlaying = false;
        BodyAnimator().AnimationCompleted -= OnBodyClipCompleted;
        transform.localPosition = restLocalPosition;
        TurnOnBody();
        Owner().PlayDefaultAnim();
    }

    /// <summary>
    /// Also received as a broadcast. A target held by a hit Ultimate is let go, and the owner's
    /// ult is over.
    /// </summary>
    public void EndUltimateAnimation()
    {
        EndFullBodyAnimationGeneric();

        if (UltimateTarget != null)
        {
            UltimateTarget.GetComponent<KOpController>().StopStayAtPosition();
            Owner().amUlting = false;
            UltimateTarget = null;
        }
    }

    /// <summary>
    /// Shows body and head and plays the clips of their current states.
    /// </summary>
    public void TurnOnBody()
    {
        SetVisible(BodySprite, true);
        SetVisible(HeadSprite, true);
        BodyAnimator().Play("Body_" + curAnimState);
        HeadAnimator().Play("Head_" + curHeadState);
    }

    public void PlayFullBodyEffect(FullBodyEffects effect)
    {
        StopAllCoroutines();
        StartCoroutine(DamageFlash());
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
        float damage = Owner().damage;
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
        return BodySprite.GetComponent<tk2dSpriteAnimator>();
    }

    tk2dSpriteAnimator HeadAnimator()
    {
        return HeadSprite.GetComponent<tk2dSpriteAnimator>();
    }

    static void Mirror(tk2dBaseSprite sprite, Facing facing)
    {
        Vector3 scale = sprite.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (facing == Facing.Left ? -1f : 1f);
        sprite.transform.localScale = scale;
    }

    static void SetVisible(tk2dBaseSprite sprite, bool visible)
    {
        sprite.GetComponent<Renderer>().enabled = visible;
    }

    void Tint(Color color)
    {
        BodySprite.color = color;
        HeadSprite.color = color;
    }
}
