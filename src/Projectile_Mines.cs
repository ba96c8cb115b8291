/*
 * Mine projectile. It flies until its timer runs out or the owner presses pickup, then stops and
 * registers with the owner's MineLayerWeapon. After that it plays a summon clip then an idle clip
 * and counts down MineLifeTime. In the last quarter of that time it switches to an armed clip or a
 * flicker, and when the time runs out it removes itself and may spawn a drop. An optional outline
 * animator follows the main sprite's clip, frame and alpha.
 */
using UnityEngine;

public class Projectile_Mines : Projectile
{
    public float MineLifeTime;
    float maxLifeTime;
    bool Stopped;

    [SerializeField]
    string SummonAnimName;
    [SerializeField]
    string IdleAnimName;
    [SerializeField]
    string ArmedAnimName;
    [SerializeField]
    string DieAnimName;

    [SerializeField]
    GameObject Drop;

    tk2dSpriteAnimator MineSpriteAnimator;

    public tk2dSpriteAnimator SpriteOutline;

    public virtual void Awake()
    {
        // Lifetime saved for the quarter threshold: MineLifeTime 8 arms the mine with 2 s left.
        maxLifeTime = MineLifeTime;
        // Player hits do not end a moving mine; Update turns the flag back on when the mine stops.
        CallBlockBehaviourOnPlayerHit = false;
    }

    bool playsummononce;
    void PlaySummonSequence()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        playsummononce = true;
        MineSpriteAnimator = GetComponent<tk2dSpriteAnimator>();
        MineSpriteAnimator.Play(SummonAnimName);
        if (SpriteOutline)
        {
            SpriteOutline.Play("Outline_" + SummonAnimName);
            SpriteOutline.SetFrame(MineSpriteAnimator.CurrentFrame);
        }
        // Subscribed only once because of playsummononce; after any clip completes, the idle clip
        // starts again.
        MineSpriteAnimator.AnimationCompleted += PlayIdleLoopSequence;
        // Every animation event on this animator increments idleloops.
        MineSpriteAnimator.AnimationEventTriggered += CountIdleLoops;
    }

    void PlayIdleLoopSequence(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        MineSpriteAnimator.Play(IdleAnimName);
        if (SpriteOutline)
        {
            SpriteOutline.Play("Outline_" + IdleAnimName);
            SpriteOutline.SetFrame(MineSpriteAnimator.CurrentFrame);
        }
    }

    [SerializeField]
    bool HasArmedAnim;
    void PlayArmedSequence()
    {
        MineSpriteAnimator.Play(ArmedAnimName);
        if (SpriteOutline)
        {
            SpriteOutline.Play("Outline_" + ArmedAnimName);
            SpriteOutline.SetFrame(MineSpriteAnimator.CurrentFrame);
        }
    }

    void PlayDieSequence()
    {
        MineSpriteAnimator.Play(DieAnimName);

        if (SpriteOutline)
        {
            SpriteOutline.GetComponent<Renderer>().enabled = false;
        }
    }

    int idleloops;

    void CountIdleLoops(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
    {
        idleloops++;
    }

    bool createdroponce;

    /// <summary>
    /// Unity calls this Update in place of the base one, so the base timer, boomerang and
    /// triggered-destruction code does not run for mines.
    /// </summary>
    void Update()
    {
        if (paused) { return; }

        if (SpriteOutline)
        {
            // Keeps the outline's own RGB but copies the main sprite's alpha, so a flicker fades
            // both.
            SpriteOutline.GetComponent<tk2dSprite>().color = new Color(SpriteOutline.GetComponent<tk2dSprite>().color.r, SpriteOutline.GetComponent<tk2dSprite>().color.g, SpriteOutline.GetComponent<tk2dSprite>().color.b, GetComponent<tk2dSprite>().color.a);

            if (MineSpriteAnimator)
            {
                SpriteOutline.SetFrame(MineSpriteAnimator.CurrentFrame);
            }
        }

        if (Stopped)
        {
            if (!playsummononce)
            {
                PlaySummonSequence();
            }

            // Once the mine is in its last quarter, the armed clip or the flicker is triggered
            // again every frame.
            if (MineLifeTime <= (maxLifeTime / 4f))
            {
                if (HasArmedAnim)
                {
                    PlayArmedSequence();
                }
                else
                {
                    GetComponent<FlickerScript>().StartCoroutine("FlickerAway");
                }
            }

            MineLifeTime -= Time.deltaTime;
            if (MineLifeTime <= 0)
            {
                // If the owner's current weapon is a MineLayerWeapon, removal goes through
                // DeleteMine; otherwise ProjectileDeath destroys the mine directly.
                if (_user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>())
                {
                    _user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>().DeleteMine(gameObject);
                }
                else
                {
                    ProjectileDeath();
                }

                PlayProjectileDeathAnim();

                if (Drop != null)
                {
                    // Update keeps running until the object is destroyed, so this flag limits the
                    // drop to one.
                    if (!createdroponce)
                    {
                        createdroponce = true;
                        Instantiate(Drop, transform.position, new Quaternion(0, 0, 0, 0));
                    }
                }
            }
        }
        else if (!Stopped)
        {
            // In flight, the timer stops the mine instead of killing it.
            if (fTimedDeath >= 0)
            {
                fTimedDeath -= Time.deltaTime;
                if (fTimedDeath <= 0)
                {
                    GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    
                    if(_user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>())
                    {
                        _user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>().AddMine(gameObject);
                    }

                    Stopped = true;

                    // From now on, player hits end the mine through the BlockBehavior check in
                    // OnPlayerHit.
                    CallBlockBehaviourOnPlayerHit = true;
                }
            }

            if (AllowTriggeredDestruction)
            {
                if (_user.GetComponent<KOpController>().pickupPressed)
                {
                    GetComponent<Rigidbody2D>().velocity = Vector3.zero;

                    if (_user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>())
                    {
                        _user.GetComponent<KOpController>().CurrentWep.GetComponent<MineLayerWeapon>().AddMine(gameObject);
                    }

                    // A pickup press stops the mine early, just as the timer does.
                    Stopped = true;
                    CallBlockBehaviourOnPlayerHit = true;
                }
            }
        }
    }
}
