/*
 * Runs a fired 2D shot from launch to destruction. A weapon instantiates it, sets its owner,
 * weapon and hit collector, then sends Kickoff to give it an impulse along a normalized direction.
 * Start tints the first child sprite by player index and copies damage and knockback from the
 * weapon unless the shot already has its own values. Update runs the lifetime timer,
 * pickup-triggered destruction and the boomerang return, and OnTriggerEnter2D handles reflection,
 * damage, bouncing and hit reporting while CanCollide is set. Death normally goes through
 * PlayProjectileDeathAnim, which the Dying flag limits to one run; it either waits for a clip or
 * calls ProjectileDeath, which reports unused hits and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{

    public float Speed;
    /// <summary>
    /// Written to Rigidbody2D.gravityScale in Kickoff when bUsesGravity is set, so 9.8 scales the
    /// project gravity 9.8 times rather than being an acceleration.
    /// </summary>
    public float fRateOfGravity = 9.8f;
    /// <summary>
    /// Seconds until timed death; Update only counts down while this is zero or more, so the
    /// default of -2 turns the timer off.
    /// </summary>
    public float fTimedDeath = -2;
    /// <summary>
    /// Hits remaining: at 1 or less a collision takes the final-hit branch, and above 1 the
    /// multi-hit branch spends one; whatever is left is reported as missed hits in ProjectileDeath.
    /// </summary>
    public int iNumberofCollisions = 1;
    public bool bDeathOnCollision = true;
    public bool bUsesGravity;
    public int iPointsPerHit = 5;
    public bool Arcs;
    public float fDamage;
    public float fKnockback;
    public float fStunDuration;
    public bool AllowTriggeredDestruction;

    /// <summary>
    /// When set, each handled collision turns collisions off until the next fixed step through
    /// WaitToHitAgain.
    /// </summary>
    public bool CollisionDelay = true;
    bool CanCollide = true;
    /// <summary>
    /// Added to iNumberofCollisions when a boomerang starts back, so the return leg can pass
    /// through that many extra targets.
    /// </summary>
    public int ReturnCollisions = 5;

    public GameObject _user;

    public Weapon _weapon;
    [HideInInspector]
    public Vector3 _weaponPosition;
    /// <summary>
    /// Owner's player index, compared with hit controllers to skip the owner and the owner's own
    /// reflectors.
    /// </summary>
    public int _pindex;

    Rigidbody2D rbRigidBody;

    /// <summary>
    /// Per-player tints for player indices One to Four; any other index leaves the sprite color as
    /// it is.
    /// </summary>
    Color p1 = new Color(1f, 88f / 255f, 88f / 255f, 1),
    p2 = new Color(30f / 255f, 170f / 255f, 1),
    p3 = new Color(253f / 255f, 225f / 255f, 0f),
    p4 = new Color(79f / 255f, 210f / 255f, 0f);


    private void Start()
    {
        // Overwrites any _pindex the weapon assigned with the index of the weapon's user, so
        // _weapon must be set before the first frame.
        _pindex = _weapon.GetComponent<Weapon>().user.GetComponent<KOpController>().playerIndex;

        if (transform.childCount > 0)
        {
            if (transform.GetChild(0).GetComponent<tk2dSprite>())
            {
                tk2dSprite _child = transform.GetChild(0).GetComponent<tk2dSprite>();
                switch (_pindex)
                {
                    case (int)XInputDotNetPure.PlayerIndex.One:
                        _child.color = p1;
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Two:
                        _child.color = p2;
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Three:
                        _child.color = p3;
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Four:
                        _child.color = p4;
                        break;
                }
            }
        }

        _weaponPosition = _weapon.transform.position;

        // Charge weapons, and shots whose damage or knockback is already nonzero, keep their own
        // values; every other shot takes the weapon's Damage and Knockback.
        if (_weapon.GetComponent<RangedChargeWeapon>() || fDamage != 0 || fKnockback != 0)
        {
            return;
        }
        else
        {
            fDamage = _weapon.Damage;
            fKnockback = _weapon.Knockback;
        }
    }

    // Push projectile in a direction
    private void Kickoff(Vector3 dir)
    {
        // Normalizing makes the impulse size equal Speed whatever the input length: (3,4) becomes
        // (0.6,0.8), and with Speed 10 the impulse is (6,8). The stored direction is what
        // ReflectProjectile reverses.
        dir.Normalize();
        AimDirectionHolder = dir;

        // The body is cached only here, and OnPause uses this cached body.
        rbRigidBody = GetComponent<Rigidbody2D>();

        if (bUsesGravity)
        {
            rbRigidBody.gravityScale = fRateOfGravity;
        }
        else
        {
            rbRigidBody.gravityScale = 0;
        }

        GetComponent<Rigidbody2D>().AddForce(dir * Speed, ForceMode2D.Impulse);
        // Turns the local x axis along the flight direction.
        transform.right = dir;
    }

    public bool Boomerang;

    /// <summary>
    /// Set only by SetBoomerangReturnValues; while true, Update steers the shot toward the owner,
    /// and touching the owner ends it.
    /// </summary>
    bool Returning;

    Vector3 AimDirectionHolder;

    private void Update()
    {
        if (paused) { return; }

        if (fTimedDeath >= 0)
        {
            fTimedDeath -= Time.deltaTime;
            if (fTimedDeath <= 0)
            {
                // A boomerang whose timer runs out starts its return leg instead of dying.
                if (Boomerang)
                {
                    SetBoomerangReturnValues();
                }
                else
                {
                    PlayProjectileDeathAnim();
                }
            }
        }

        if (AllowTriggeredDestruction)
        {
            if (_user.GetComponent<KOpController>().pickupPressed)
            {
                if (AllowTriggeredDestruction)
                {
                    PlayProjectileDeathAnim();
                }
            }
        }

        if(Boomerang)
        {
            if (Returning)
            {
                // Moves the transform straight toward the owner at 1.5 times Speed; with Speed 10
                // that is 15 units per second along the current line to the owner.
                transform.position += (_user.transform.position - transform.position).normalized * Time.deltaTime * Speed *1.5f;
            }
            else if (!Returning )
            {
                // Before the timer expires, the owner's pickup press recalls the boomerang early.
                if (_user.GetComponent<KOpController>().pickupPressed)
                {
                    SetBoomerangReturnValues();
                }
            }
        }
    }

    private void SetBoomerangReturnValues()
    {
        // Clears the launch velocity so the transform steering in Update sets the path, and halves
        // knockback for hits on the way back.
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        fKnockback = fKnockback / 2;
        iNumberofCollisions += ReturnCollisions;
        Returning = true;
    }


    // Collision
    private void OnTriggerEnter2D(Collider2D col)
    {
        // A reflector held by another player turns the shot around before normal hit handling; the
        // owner's own reflectors are ignored.
        if (col.GetComponent<ReflectorScript>() && col.GetComponent<ReflectorScript>().User.GetComponent<KOpController>().playerIndex != _pindex)
        {
            ReflectProjectile(col.GetComponent<ReflectorScript>().User);
        }

        if (CanCollide)
        {
            // On the return leg, touching the owner ends the shot without damage, delay or
            // reporting.
            if (Returning)
            {
                if(col.gameObject.GetComponent<KOpController>() != null)
                {
                    if (col.gameObject.GetComponent<KOpController>().playerIndex == _pindex)
                    {
                        PlayProjectileDeathAnim();
                        return;
                    }
                }
            }

            // Final-hit branch. Hits on the firing weapon's object or on the owner return early,
            // so they start no delay and record no hit.
            if (bDeathOnCollision && iNumberofCollisions <= 1)
            {
                if (_weapon && col.gameObject == _weapon.gameObject)
                {
                    return;
                }
                
                if(col.gameObject.GetComponent<KOpController>() != null)
                {
                    // If the weapon that generated the projectile is the character itself, ignore collisions between the two
                    if (col.gameObject.GetComponent<KOpController>().playerIndex == _pindex)
                    {
                        return;
                    }
                }

                // Damage goes out by SendMessage, so any hit object with an OnTakeDamage handler
                // gets it, not only players.
                col.gameObject.SendMessage("OnTakeDamage", new DamagePacket(_user, gameObject, fDamage, fKnockback));

                // Impact particle at the shot's position; the instance is not kept or used
                // afterward.
                GameObject _death = Instantiate(BulletDeathParticle, transform.position, new Quaternion(0, 0, 0, 0));

                if (col.transform.GetComponent<KOpController>())
                {
                    OnPlayerHit(col);
                }

                // A boomerang's first outbound hit starts its return leg. This branch does not
                // change iNumberofCollisions, so any other shot reaching it still has one or fewer
                // hits and dies.
                if(Boomerang && !Returning)
                {
                    SetBoomerangReturnValues();
                }
                else if (iNumberofCollisions <= 1)
                {
                    PlayProjectileDeathAnim();
                }
            }
            else if (iNumberofCollisions > 1)
            {
                if (_weapon && col.gameObject == _weapon.gameObject)
                {
                    return;
                }

                if (col.gameObject.GetComponent<KOpController>() != null)
                {
                    // If the weapon that generated the projectile is the character itself, ignore collisions between the two
                    if (col.gameObject.GetComponent<KOpController>().playerIndex == _pindex)
                    {
                        return;
                    }
                }

                if (col.transform.GetComponent<KOpController>())
                {
                    OnPlayerHit(col);
                }

                iNumberofCollisions--;

                // Velocity is cleared, then an impulse of BounceForce is applied along the flipped
                // normalized direction. The axis comes from the absolute centre offset: an offset
                // of (0.8, 0.2) reads as side contact and flips x, and equal offsets reverse both
                // axes.
                if(BounceForce > 0)
                {
                    Rigidbody2D thisRigidBody = GetComponent<Rigidbody2D>();
                    Vector2 ProjectileVelocity = thisRigidBody.velocity.normalized;
                    Vector2 Difference = new Vector2(Mathf.Abs(transform.position.x - col.transform.position.x), Mathf.Abs(transform.position.y - col.transform.position.y));
                    thisRigidBody.velocity = new Vector2(0, 0);
                    // Just reverse it if the difference is spot on
                    if(Difference.x == Difference.y)
                    {
                        thisRigidBody.AddForce(ProjectileVelocity *-1 * BounceForce, ForceMode2D.Impulse);
                    }
                    // Reflect on the X if the horizontal distance between the projectile and the Block is more pronounced, and vice versa
                    else if(Difference.x > Difference.y)
                    {
                        ProjectileVelocity.x *= -1;
                        thisRigidBody.AddForce(ProjectileVelocity * BounceForce, ForceMode2D.Impulse);
                    }
                    else
                    {
                        ProjectileVelocity.y *= -1;
                        thisRigidBody.AddForce(ProjectileVelocity * BounceForce, ForceMode2D.Impulse);
                    }

                    // Each bounce subtracts BounceReuctionForce; for example BounceForce 6 with
                    // reduction 2 reaches 0 on the third bounce, and the shot dies.
                    if(BounceReuctionForce > 0)
                    {
                        BounceForce -= BounceReuctionForce;
                        if(BounceForce == 0)
                        {
                            PlayProjectileDeathAnim();
                        }
                    }
                }

                // In this branch damage is sent after the bounce impulse.
                col.gameObject.SendMessage("OnTakeDamage", new DamagePacket(_user, gameObject, fDamage, fKnockback));
            }

            // Reached by every collision that passed CanCollide and did not return early above.
            if (CollisionDelay)
            {
                StartCoroutine(WaitToHitAgain());
            }
            // Each handled collision records one hit: a player target by its index, and anything
            // else as Ground. CollectorToReportTo must already be assigned, which the firing
            // weapon does.
            if (col.GetComponent<KOpController>())
            {
                switch (col.GetComponent<KOpController>().playerIndex)
                {
                    case (int)XInputDotNetPure.PlayerIndex.One:
                        CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.PlayerOne, 1);
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Two:
                        CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.PlayerTwo, 1);
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Three:
                        CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.PlayerThree, 1);
                        break;
                    case (int)XInputDotNetPure.PlayerIndex.Four:
                        CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.PlayerFour, 1);
                        break;
                }
            }
            else
            {
                CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.Ground, 1);
            }
        }
    }

    /// <summary>
    /// Hits still unused at death are reported as Nothing. When the flag is on, a shot carrying
    /// BlockBehavior also has that component's Die run first.
    /// </summary>
    public void ProjectileDeath()
    {
        if (GetComponent<BlockBehavior>() && CallBlockBehaviourOnPlayerHit)
        {
            GetComponent<BlockBehavior>().Die();
        }

        CollectorToReportTo.AddHitToList(HitTargetCollector.TargetHit.Nothing, iNumberofCollisions);
        Destroy(gameObject);
    }

    [HideInInspector]
    public bool CallBlockBehaviourOnPlayerHit = true;
    /// <summary>
    /// Called for each player hit and overridden by subclasses. It plays hurt audio, applies a stun
    /// when the shot has no damage or knockback, and applies knockback when that is positive. It
    /// then awards the owner points and records the owner as the victim's last hitter.
    /// </summary>
    public virtual void OnPlayerHit(Collider2D _col)
    {
        _col.GetComponent<audio_playerAudioManager>().playHurt();
        _col.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.hurt, 0);
            // A shot with zero damage and zero knockback acts as a stun for fStunDuration; the
            // freeze status and ice effect are applied only when the target has no status effect.
            if ((fDamage == 0 && fKnockback == 0))
            {
                _col.GetComponent<KOpController>().StartFreezeControls(fStunDuration);

                if (InflictsFreeze)
                {
                    if (_col.GetComponent<KOpController>().curStatusEffect == StatusEffect.None)
                    {
                        _col.GetComponent<KOpController>().SetStatusEffect(StatusEffect.Frozen);

                        GameObject _FreezeObj = (GameObject)Instantiate(Resources.Load("Ice_StatusEffect"), _col.transform);
                    }
                }
            }

            if (fKnockback > 0)
            {
                _col.GetComponent<KOpController>().Knockback(fKnockback, _weaponPosition, fDamage);
            }

        // Projectile_Mines turns this flag off until the mine stops, so a moving mine survives
        // player hits.
        if (GetComponent<BlockBehavior>() && CallBlockBehaviourOnPlayerHit)
        {
            PlayProjectileDeathAnim();
        }
        // Points are awarded on every player hit, stuns included; the cycling weapon sets
        // iPointsPerHit to 0 when RemoveUpgradePointsFromProjs is on.
        _user.GetComponent<KOpController>().IncreasePoints(iPointsPerHit);
        _col.GetComponent<KOpController>().SetLastHitIndex(_user.GetComponent<KOpController>().playerIndex);
    }

    [HideInInspector]
    public bool paused;
    /// <summary>
    /// Pause message handler: turns the body's simulation off or on and sets the paused flag that
    /// Update checks.
    /// </summary>
    private void OnPause(bool state)
    {
        if (state)
        {
            rbRigidBody.simulated = false;
            paused = true;
        }
        else
        {
            rbRigidBody.simulated = true;
            paused = false;
        }
    }

    public bool SetRotationToDefault;
    public HitTargetCollector CollectorToReportTo;

    [SerializeField]
    GameObject BulletDeathParticle;
    [SerializeField]
    bool InflictsFreeze;

    [SerializeField]
    bool HasDeathAnim;

    [SerializeField]
    string ProjectileAnimName;

    /// <summary>
    /// Blocks collisions for one physics step, or for good once the projectile is dying.
    /// </summary>
    public IEnumerator WaitToHitAgain()
    {
        CanCollide = false;
        yield return new WaitForFixedUpdate();
        // Collisions come back only if the shot is not dying, so a death that starts during the
        // wait keeps them off.
        CanCollide = !Dying;
    }

    /// <summary>
    /// Moves ownership and recolors the first child when, as in Start, it has a tk2dSprite.
    /// </summary>
    public void SetUser(GameObject _NewUser)
    {
        _user = _NewUser;
        // _weapon is left unchanged, so the weapon-object skip in OnTriggerEnter2D still checks
        // the shooter's original weapon.
        _pindex = _user.GetComponent<KOpController>().playerIndex;

        if (transform.childCount > 0 && transform.GetChild(0).GetComponent<tk2dSprite>())
        {
            tk2dSprite _child = transform.GetChild(0).GetComponent<tk2dSprite>();
            switch (_pindex)
            {
                case (int)XInputDotNetPure.PlayerIndex.One:
                    _child.color = p1;
                    break;
                case (int)XInputDotNetPure.PlayerIndex.Two:
                    _child.color = p2;
                    break;
                case (int)XInputDotNetPure.PlayerIndex.Three:
                    _child.color = p3;
                    break;
                case (int)XInputDotNetPure.PlayerIndex.Four:
                    _child.color = p4;
                    break;
            }
        }
    }

    /// <summary>
    /// Subscribed in PlayProjectileDeathAnim; it fires on the completion of any clip on this
    /// animator.
    /// </summary>
    void OnAnimComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        ProjectileDeath();
    }

    bool Dying;
    /// <summary>
    /// Runs once. With a death animation, collisions stop and destruction waits for the
    /// "&lt;ProjectileAnimName&gt;Die" clip to complete.
    /// </summary>
    public void PlayProjectileDeathAnim()
    {
        if (Dying) { return; }
        Dying = true;
        if (HasDeathAnim)
        {
            CanCollide = false;
            // With no name set, no Die clip starts, and destruction waits for whatever clip is
            // playing to complete.
            if (ProjectileAnimName != null)
            {
                GetComponent<tk2dSpriteAnimator>().Play(ProjectileAnimName + "Die");
            }

            GetComponent<tk2dSpriteAnimator>().AnimationCompleted += OnAnimComplete;
        }
        else
        {
            ProjectileDeath();
        }
    }

    public float BounceForce;
    public float BounceReuctionForce;

    [Range(-2f, 2f)]
    public float BounceAngle;

    /// <summary>
    /// The reflector becomes the owner, and knockback is measured from the weapon it holds. The
    /// remaining hits are added to TotalPossibleHits so accuracy counts the returned shot.
    /// </summary>
    public void ReflectProjectile(GameObject _Reflector)
    {
        StartCoroutine(WaitToHitAgain());

        SetUser(_Reflector);
        _weaponPosition = _user.GetComponent<KOpController>().CurrentWep.transform.position;

        // Rotating by the negated Euler angles returns the rotation to identity before Kickoff
        // sets transform.right again.
        transform.Rotate(-transform.rotation.eulerAngles);
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        CollectorToReportTo.TotalPossibleHits += iNumberofCollisions;

        // Reverses the last launch direction, for example (0.6,0.8) to (-0.6,-0.8), at full Speed
        // whatever the current velocity.
        Kickoff(-AimDirectionHolder);
    }

    public void StartColliderAdjust(float _time)
    {
        StartCoroutine(AdjustCollider(_time));
    }

    /// <summary>
    /// Counts time in fixed steps, then resets collider offsets and gives a box collider a fixed
    /// size. For example, _time 0.1 with a fixedDeltaTime of 0.02 waits 5 steps.
    /// </summary>
    IEnumerator AdjustCollider(float _time)
    {
        float elapsedTime = 0;
        while(elapsedTime < _time)
        {
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if (GetComponent<CircleCollider2D>())
        {

            GetComponent<CircleCollider2D>().offset = Vector2.zero;
        }
        if (GetComponent<BoxCollider2D>())
        {

            GetComponent<BoxCollider2D>().offset = Vector2.zero;
            GetComponent<BoxCollider2D>().size = new Vector2(.14f, .76f);
        }
    }
}
