/*
 * Runs a grappling hook for one character. SetOwner binds it to a KOpController and its
 * CharacterController2D1, and TryShootGrapple spawns a GrappleProjectile that flies along the aim.
 * GrappleHookedBlock and GrappleHookedPlayer switch the owner into a timed pull toward the hook or
 * a midpoint. Update follows the owner, draws the rope with a LineRenderer and overrides the
 * owner's velocity while shooting or pulling. KillGrapple ends both pulls, damps velocity and
 * tells the projectile to remove itself.
 */
using UnityEngine;

public class GrappleBehavior : MonoBehaviour
{

    /// <summary>
    /// Seconds after firing during which the owner's y velocity is held upward.
    /// </summary>
    float velocityAdjustCD = 0.15f;
    /// <summary>
    /// Longest a pull lasts before KillGrapple ends it.
    /// </summary>
    float hookPullCD = 0.45f;

    Vector3 targetVec;
    RaycastHit2D hit;
    public KOpController pc;
    public audio_playerAudioManager pc_audio;
    LineRenderer line;
    GameObject grappleObject;
    GameObject grappleLine;
    GameObject hook;
    GameObject hookPullBlock;
    bool hookPull;
    bool hookPullPlayer;
    bool hookShooting;
    float velocityAdjustTimer;
    Vector3 midpoint;
    float hookPullTimer;
    CharacterController2D1 _controller;

    /// <summary>
    /// Must run before the first Update, which reads pc and _controller every frame.
    /// </summary>
    public void SetOwner(KOpController player)
    {
        pc = player.GetComponent<KOpController>();
        _controller = player.GetComponent<CharacterController2D1>();
        pc_audio = pc.GetComponent<audio_playerAudioManager>();
    }

    // Use this for initialization
    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.enabled = false;
        line.widthMultiplier = 0.02f;
        // Only the prefab is loaded here; instances are spawned in ShootGrapple.
        grappleLine = Resources.Load("GrappleProjectile") as GameObject;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = pc.transform.position;

        if (hook)
        {
            line.enabled = true;
            // Both rope ends are offset by Vector3.back, one unit along negative z.
            line.SetPosition(0, transform.position + Vector3.back);
            line.SetPosition(1, hook.transform.position + Vector3.back);
        }
        else
        {
            line.enabled = false;
        }

        // Block pull: each frame velocity points at the hook with speed 5, and an exactly level
        // pull gets y 0.1. The pull ends within 0.3 units of the hook, after hookPullCD seconds,
        // or when the hook is gone.
        if (hookPull)
        {
            if (hook)
                _controller.velocity = Vector3.Normalize(hook.transform.position - transform.position) * 5;
            else
            {
                KillGrapple();
            }

            if (_controller.velocity.y == 0)
            {
                _controller.velocity.y = 0.1f;
            }
            hookPullTimer += Time.deltaTime;
            if (hook)
            {
                if (Vector3.Distance(transform.position, hook.transform.position) < 0.3f || hookPullTimer > hookPullCD)
                {
                    KillGrapple();
                }
            }
            else
            {
                KillGrapple();
            }
        }

        // Player pull: same rule toward the stored midpoint, with no hook involved.
        if(hookPullPlayer)
        {
            _controller.velocity = Vector3.Normalize(midpoint - transform.position) * 5;

            if(_controller.velocity.y == 0)
            {
                _controller.velocity.y = 0.1f;
            }

            hookPullTimer += Time.deltaTime;
            if(Vector3.Distance(transform.position, midpoint) < 0.3f || hookPullTimer > hookPullCD)
            {
                KillGrapple();
            }
        }

        // For velocityAdjustCD seconds after firing, y is held at 0.5.
        if (hookShooting)
        {
            _controller.velocity.y = 0.5f;
            velocityAdjustTimer += Time.deltaTime;
            if (velocityAdjustTimer > velocityAdjustCD)
            {
                hookShooting = false;
                velocityAdjustTimer = 0;
            }
        }
    }

    /// <summary>
    /// Fires only when no hook exists, then spends one special-move charge and refreshes the
    /// owner's FencerSpecial rose display; the owner needs SpecialMovement and FencerSpecial
    /// components.
    /// </summary>
    void TryShootGrapple(Vector3 aim)
    {
        if (!hook)
        {
            ShootGrapple(aim);
            pc.GetComponent<SpecialMovement>().specialMoveCharge--;
            pc.GetComponent<FencerSpecial>().UpdateRose();
            if (!pc.GetComponent<FencerSpecial>().roseLerpActive)
                pc.GetComponent<FencerSpecial>().LerpRoseActive();
        }
        else
        {
            if (hookPull)
            {
            }
        }
    }

    /// <summary>
    /// Jumping during a block pull releases the grapple through KillGrapple.
    /// </summary>
    void TryJump()
    {
        if (hookPull)
        {
            transform.SendMessage("KillGrapple", Vector2.zero);
        }
    }

    /// <summary>
    /// Spawns the hook at the current weapon's first shoot location; zero aim fires straight up,
    /// e.g. aim (0, 0) becomes (0, 1). Kickoff gives the hook its direction and AssignOwner points
    /// it back at this object.
    /// </summary>
    void ShootGrapple(Vector3 aim)
    {
        hook = Instantiate(grappleLine, pc.CurrentWep.GetComponent<Weapon>().ShootLocations[0].transform.position, Quaternion.identity);
        hookShooting = true;

        if (aim.x != 0 || aim.y != 0)
        {
            targetVec = new Vector3(aim.x, aim.y);
        }
        else
        {
            targetVec = Vector3.up;
        }

        if(pc_audio)
            pc_audio.play3DAction(ELDATO.playerAction.airdash);

        hook.SendMessage("Kickoff", targetVec);
        hook.SendMessage("AssignOwner", gameObject);
    }

    /// <summary>
    /// Ends block and player pulls, keeps a quarter of the current velocity, resets the pull timer
    /// and tells the hook to remove itself before dropping the reference; hookShooting runs out on
    /// its own.
    /// </summary>
    void KillGrapple()
    {
        hookPull = false;
        hookPullPlayer = false;
        pc.grappling = false;
        _controller.velocity *= 0.25f;
        hookPullTimer = 0;

        if (hook)
        {
            hook.SendMessage("KillHook");
            hook = null;
        }

        if(pc_audio)
            pc_audio.stopLooping3DAction(ELDATO.playerAction.specJump);
    }

    /// <summary>
    /// Hides the rope, removes any live hook and stops the looping grapple sound.
    /// </summary>
    void OnDestroy()
    {
        if(line)
            line.enabled = false;

        if (hook)
            hook.SendMessage("KillHook");

        if(pc_audio)
            pc_audio.stopLooping3DAction(ELDATO.playerAction.specJump);
    }

    /// <summary>
    /// Hook caught a block: the owner gets one jump back, is marked grappling and starts the block
    /// pull.
    /// </summary>
    void GrappleHookedBlock()
    {
        pc.jumpsLeft = 1f;
        pc.grappling = true;
        hookPull = true;

        if(pc_audio)
            pc_audio.playLooping3DAction(ELDATO.playerAction.specJump);
    }

    /// <summary>
    /// Hook caught a player: the owner is pulled toward _midpoint rather than the hook.
    /// </summary>
    public void GrappleHookedPlayer(Vector3 _midpoint)
    {
        midpoint = _midpoint;
        pc.jumpsLeft = 1f;
        pc.grappling = true;
        hookPullPlayer = true;

        if(pc_audio)
            pc_audio.playLooping3DAction(ELDATO.playerAction.specJump);
    }
}
