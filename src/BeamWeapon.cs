using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeamWeapon : Weapon
{
    public GameObject Projectile;
    public float fBeamPlayTime;
    public float fBeamLength;
    public int iNumberOfHitsPerBeam;
    int iHitsLeftPerBeam;
    public LayerMask BeamHitLayerMask;
    public bool bDistanceBasedKnockBack;
    public tk2dSpriteAnimator SpecialEffectAnimator;
    private bool BeamAnimIsPlaying;
    [SerializeField]
    private GameObject BeamParticle;
    [SerializeField]
    private GameObject BeamEndParticle;
    [SerializeField]
    private bool UseScaleLerpAnim;
    [SerializeField]
    private bool HasProjectileLerpAnim;
    GameObject LerpProjectile;
    public int iPointsPerHit = 5;
    
    #region Access Methods 
    /// <summary>
    ///<param name="empty"> 
    /// Attack method used to call StartSelfKnockback, 
    /// handles directional input and Negative input for direction.
    /// 
    /// **ON PC FOR NEGATIVE DIRECTION HOLD THE CORRESPONDING DIRECTION
    /// ** PRESS AND HOLD DOWN AND RELEASE, THEN IMMEDIATELY RELEASE DOWN
    /// ** EFFECTIVELY ALLOWING TO GET A DIRECTION OF NEGATIVE ZERO.
    /// ** SO FOR EXAMPLE IF UP AND RIGHT ARE THE CONTROLS FOR ATTCKS,
    /// ** PRESS UP AND RIGHT THEN PRESS AND RELEASE DOWN WITHOUT RELEASING UP OR RIGHT.
    /// 
    /// </summary>
    public void Attack(Vector3 attackVec)
    {
        // Only exactly zero blocks firing; a negative ammo count still fires.
        if (iAmmo == 0)
        {
            return;
        }
        if (GetAttacking())
        {
            return;
        }
        //First we check Directions
        if (attackVec == new Vector3(0.0f, 0.0f, 0.0f))
        {
            // A zero aim becomes one unit along the user's facing.
            KOpController KOP = user.GetComponent<KOpController>();
            if (KOP.curFacing == Facing.Right)
            {
                attackVec = new Vector3(1.0f, 0.0f, 0.0f);
            }
            else if (KOP.curFacing == Facing.Left)
            {
                attackVec = new Vector3(-1.0f, 0.0f, 0.0f);
            }
        }
        //Second we start the coroutine which handles knockback and attack creation.
        StartCoroutine(ShootingGun(attackVec));
        // Set before ShootingGun reads it, because the coroutine only runs up to its first wait
        // here.
        iHitsLeftPerBeam = iNumberOfHitsPerBeam;
        PlayAttackAnimation();
    }

    /// <summary>
    /// <param name="empty">
    /// Misses are now a thing, Misses occur when the number of hits per beam is equal to -1
    /// Playing this animation means that the beam has hit nothing and we should display an 
    /// animation of the full length of the beam.
    /// </summary>
    IEnumerator PlayMissBeamAnimation(Vector3 attackVec)
    {
        // The miss direction is randomized again here, so it need not match the direction that was
        // raycast.
        Vector3 v3DummyRotationHolder = attackVec;                          //get the pointing vector 
        v3DummyRotationHolder.Normalize();                                  //normalize it for beam tangent plane
        float xVariancePos = attackVec.x + fAccuracyRating;                 //get values for spread
        float xVarianceNeg = attackVec.x - fAccuracyRating;
        float yVariancePos = attackVec.y + fAccuracyRating;
        float yVarianceNeg = attackVec.y - fAccuracyRating;
        // Offsets are drawn around the raw aim, not zero: aim (1,0) with accuracy 0.1 gives x near
        // 2, not normalized again, so the half-length end below lands near the full length.
        v3DummyRotationHolder = new Vector3(v3DummyRotationHolder.x + Random.Range(xVarianceNeg, xVariancePos),         //set vector
                                            v3DummyRotationHolder.y + Random.Range(yVarianceNeg, yVariancePos),
                                            v3DummyRotationHolder.z);
        GameObject beamParticle = Instantiate(BeamParticle, transform);                                                 //create beam
        // Width steps through 0.25, then 0.5 after a tenth of fBeamPlayTime, then 0 after two
        // tenths; with fBeamPlayTime 1 the line is hidden for its last 0.8 s.
        if (UseScaleLerpAnim == true)
        {
            StartCoroutine(LerpScaleBeamAnimation(beamParticle));
        }
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(0, transform.position);                         //set beam start position
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(1, transform.position + (v3DummyRotationHolder * (fBeamLength / 2)));  //set beam end position
        GameObject Particle = Instantiate(BeamEndParticle, transform);                                                  //create explosion
        Particle.transform.position = transform.position + (v3DummyRotationHolder * (fBeamLength / 2));                //set expolosion position
        // Detached so the explosion stays put and outlives the weapon.
        Particle.transform.parent = null;                                                                               //set parent to world because it doesn't need one
        
        if (HasProjectileLerpAnim == true)
        {
            // The projectile is parented to the weapon and needs MoveTowardsScript; LerpProjectile
            // only keeps the latest one.
            SpawnProjectile(Particle.transform.position);
        }

        yield return new WaitForSeconds(fBeamPlayTime);                                                                 //wait
        Destroy(beamParticle);
        yield return null;
    }

    IEnumerator LerpScaleBeamAnimation(GameObject beamParticle)
    {
        beamParticle.GetComponent<LineRenderer>().widthMultiplier = 0.25f;
        yield return new WaitForSeconds(fBeamPlayTime / 10);
        beamParticle.GetComponent<LineRenderer>().widthMultiplier = 0.5f;
        yield return new WaitForSeconds(fBeamPlayTime / 10);
        beamParticle.GetComponent<LineRenderer>().widthMultiplier = 0f;
        yield return null;
    }

    private void SpawnProjectile(Vector3 Pos)
    {
        LerpProjectile = Instantiate(Projectile, gameObject.transform);
        LerpProjectile.GetComponent<MoveTowardsScript>().SetLerpInfo(Pos);
    }


    /// <summary>
    /// <param name="empty">
    /// Displays an animation of the beam for a determined amount of time.
    /// Not used if Miss effect is requested.
    /// </summary>
    IEnumerator PlayHitBeamAnimation(RaycastHit2D hitcollider)
    {
        GameObject Particle = Instantiate(BeamEndParticle, transform);                                                  //create explosion
        // Ends at the hit object's transform position, not at the ray's contact point.
        Particle.transform.position = hitcollider.transform.position;                                                   //set it's position
        Particle.transform.parent = null;                                                                               //set it's parent to world
        GameObject beamParticle = Instantiate(BeamParticle, transform);                                                 //create beam
        if (UseScaleLerpAnim == true)
        {
            StartCoroutine(LerpScaleBeamAnimation(beamParticle));
        }
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(0, transform.position);                         //set start
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(1, hitcollider.transform.position);             //set end
        yield return new WaitForSeconds(fBeamPlayTime);                                                                 //wait
        Destroy(beamParticle);
        yield return null;
    }
    /// <summary>
    /// <param name="empty">
    /// Shoots the beam, performs raycasts and damage.
    /// </summary>
    IEnumerator ShootingGun(Vector3 attackVec)
    {
        GameObject attack = AttackBasic(attackVec);
        if (attack != null)
        {
            attack.layer = LayerMask.NameToLayer("Weapon");
        }

        // Overwrites the field, so points stay zero for this weapon instance from then on.
        if (RemoveUpgradePointsFromProjs == true)
        {
            iPointsPerHit = 0;
        }

        // Spent before the windup, so an interrupted attack still costs a round.
        iAmmo--; //Remove 1 ammo..

        // Plays the shoot sound only when the charge sound is not already playing.
        if (tkfm_emitter != null && !(tkfm_emitter.bIsChargePlaying))
        {                                                                                                               //since it's a beam weapon, shoot the charge, no need to stop charge.
            tkfm_emitter.playShoot();
        }


        // Gravity changes only when no slow event is set, for windup plus all attacks: 3 attacks,
        // a 0.2 s delay and a 0.5 s windup give 1.1 s.
        if (fSlowOnCooldown == 0 && fSlowOnShoot == 0 && fSlowOnWindup == 0)
        {
            user.GetComponent<KOpController>().StartSetGravity((iNumberOfAttacks * fDelayBetweenAttacks) + fWinduptoAttack, 0);           //Set Gravity to non because why not? But only if no event speed changers exist.
        }
        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenStartingAttack); //call event 0 (see change speed in document) which should be "at start of windup up"

        yield return new WaitForSeconds(fWinduptoAttack);

        SelfKnockback();
        RevertSpeed();

        // Aim is refreshed through UpdateAimDirection after each attack's delay, so later attacks
        // can point elsewhere.
        for (int i = 0; i < iNumberOfAttacks; i++)//repeat for number of attacks... a beam usually equals on lnumber of shot per attack but this caters for two beams.
        {

            for (int j = 0; j < iBulletsPerAttack; j++)                                                                    //repeat amount of shots fired by gun weapon (Like a shotgun even with beams)
            {
                
                
                Vector3 v3DummyRotationHolder = attackVec;                                                              //set holder
                v3DummyRotationHolder.Normalize();                                                                      //normalize
                float xVariancePos = attackVec.x + fAccuracyRating;                                                     //get accuracy
                float xVarianceNeg = attackVec.x - fAccuracyRating;
                float yVariancePos = attackVec.y + fAccuracyRating;
                float yVarianceNeg = attackVec.y - fAccuracyRating;
                v3DummyRotationHolder = new Vector3(v3DummyRotationHolder.x + Random.Range(xVarianceNeg, xVariancePos),
                                                    v3DummyRotationHolder.y + Random.Range(yVarianceNeg, yVariancePos),
                                                    v3DummyRotationHolder.z);                                           //get final vector
                // Hits from all shoot locations share one list, so a collider crossed by two rays
                // is processed and recorded twice.
                List<RaycastHit2D> HitColliders = new List<RaycastHit2D>();                                             //create listt
                foreach (GameObject shootLocation in ShootLocations)                                                    //for each shoot point
                {
                    RaycastHit2D[] HitCollidersArray = Physics2D.RaycastAll(shootLocation.transform.position,           //raycast down vector.
                                                                                    v3DummyRotationHolder,
                                                                                    fBeamLength,
                                                                                    (int)BeamHitLayerMask);
                    foreach (RaycastHit2D HitCol in HitCollidersArray)                                                  //add to our list for each collider hit.
                    {
                        HitColliders.Add(HitCol);
                    }
                }

                

                // TotalPossibleHits is the limit when it is positive, else the hits found, and at
                // least one: 3 hits give 3, and no hits give 1.
                if (iNumberOfHitsPerBeam > 0)
                {
                    SpawnedCollector.TotalPossibleHits = iNumberOfHitsPerBeam;
                }
                else
                {
                    SpawnedCollector.TotalPossibleHits = Mathf.Max(HitColliders.Count, 1);
                }
                // Fresh copies for each ray set. As a damage limit, -1 or -2 only go further
                // negative, so damage is unlimited; 0 stops blocks and players taking damage.
                int dummyNumberofHitsPerBeam = iNumberOfHitsPerBeam;//not really required
                int dummyHitsLeftPerBeam = iHitsLeftPerBeam;//not really required
                // A limit of -2 forces the miss animation even when something was hit; those hits
                // are still processed below, animated as unlimited and damaged without limit.
                if (HitColliders.Count == 0 || iNumberOfHitsPerBeam == -2)//no hits
                {
                    // Started by name, so this string must match the method name.
                    StartCoroutine("PlayMissBeamAnimation", attackVec); //play miss
                    SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.Nothing, SpawnedCollector.TotalPossibleHits);
                }
                foreach (var raycastHitCollider in HitColliders)        //else for each hit...
                {
                    // Every hit animation ends at the last collider in the list, while projectiles
                    // spawn at the current one.
                    int curIndex = HitColliders.Count - 1;              //Animations were being very finicky so we force the final index which is the final hit.

                    // Players 0 to 3 are recorded by index, and any other index records nothing.
                    // Every non-player hit, blocks and deflectors included, is recorded as Ground.
                    if (raycastHitCollider.transform.GetComponent<KOpController>() != null)
                    {
                        switch (raycastHitCollider.transform.GetComponent<KOpController>().playerIndex)
                        {
                            case 0:
                                SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.PlayerOne, 1);
                                break;
                            case 1:
                                SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.PlayerTwo, 1);
                                break;
                            case 2:
                                SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.PlayerThree, 1);
                                break;
                            case 3:
                                SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.PlayerFour, 1);
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.Ground, 1);
                    }

                    // Any limit of -1 or less animates every hit.
                    if (iNumberOfHitsPerBeam <= -1)                     //beam unlimited
                    {
                        StartCoroutine("PlayHitBeamAnimation", HitColliders[curIndex]); //hit miss
                        if (HasProjectileLerpAnim == true)
                        {
                            SpawnProjectile(raycastHitCollider.transform.position);
                        }
                    }
                    else
                    {
                        // With a limit N the beam ends at the Nth collider, or at the last one if
                        // fewer were hit; the unused hits are recorded once, at the first hit.
                        if (HitColliders.Count < iNumberOfHitsPerBeam)  //beam limited but our hits do not exceed limit
                        {
                            curIndex = HitColliders.Count - 1;//since the list isn't cleared and this is a loop we need to sanity check for this.
                            if (dummyHitsLeftPerBeam == iHitsLeftPerBeam)
                            {
                                SpawnedCollector.AddHitToList(HitTargetCollector.TargetHit.Nothing, (iNumberOfHitsPerBeam - HitColliders.Count));
                            }
                        }
                        else
                        {
                            curIndex = iNumberOfHitsPerBeam - 1;        //else we set it to the max.
                        }
                        // Starting from iHitsLeftPerBeam, the first N hits animate: N 2 gives 1
                        // and then 0, then -1 stops.
                        dummyHitsLeftPerBeam--;                         //take one from our hits limit
                        if (dummyHitsLeftPerBeam > 0)                  //if the hits left exceeds used hits
                        {
                            StartCoroutine("PlayHitBeamAnimation", HitColliders[curIndex]); //play a hit beam
                            if (HasProjectileLerpAnim == true)
                            {
                                SpawnProjectile(raycastHitCollider.transform.position);
                            }
                        }
                        else if (dummyHitsLeftPerBeam == 0)
                        {
                            StartCoroutine("PlayHitBeamAnimation", HitColliders[curIndex]); //play a hit beam
                            if (HasProjectileLerpAnim == true)
                            {
                                SpawnProjectile(raycastHitCollider.transform.position);
                            }
                        }
                    }
                    //same as projectilehit basically.
                    if (dummyNumberofHitsPerBeam != 0 && raycastHitCollider.transform.GetComponent<BlockBehavior>())
                    {
                        // Blocks take the base Damage, and the packet names no source.
                        raycastHitCollider.transform.gameObject.SendMessage("OnTakeDamage", new DamagePacket(null, null, Damage));
                        BlockBehavior HitBlock = raycastHitCollider.transform.GetComponent<BlockBehavior>();
                        dummyNumberofHitsPerBeam--;
                    }                                                                                                           //if player
                    else if (dummyNumberofHitsPerBeam != 0 && raycastHitCollider.transform.GetComponent<KOpController>() && raycastHitCollider.transform.GetComponent<KOpController>().playerIndex != (user.GetComponent<KOpController>().playerIndex))
                    {
                        // Only reached for players other than the user, so the wielder is never
                        // hurt by their own beam.
                        raycastHitCollider.transform.GetComponent<audio_playerAudioManager>().playHurt();
                        //VO
                        raycastHitCollider.transform.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.hurt, 0);
                        // Knockback gates damage, points and the hit limit, so with Knockback 0 a
                        // player only gets the hurt sounds.
                        if (Knockback > 0)                                                                                      //check if has knockback
                        {/*taking damage code.*/
                            if (bDistanceBasedKnockBack)//if distance knockback excludes pound and grapple attacks
                            {
                                float separationDistance = Vector3.Distance(transform.position, raycastHitCollider.transform.position); //get distance
                                // Linear falloff from the weapon to the target's transform:
                                // knockback 20, beam 10 and a target 2.5 away give 15; a target
                                // whose center lies past the beam's end gets none.
                                separationDistance = Mathf.Min(separationDistance / fBeamLength, 1);              //get distance relative to beam
                                KOpController target = raycastHitCollider.transform.GetComponent<KOpController>();          
                                target.Knockback(Knockback - (Knockback * separationDistance), transform.position, Damage);//do knockback using distance
                            }
                            else
                            {
                                KOpController target = raycastHitCollider.transform.GetComponent<KOpController>();
                                target.Knockback(Knockback, transform.position, Damage);                                //do knockback without relative distance
                            }
                            // Points and the last-hit index go to the user on every damaging
                            // player hit.
                            user.GetComponent<KOpController>().IncreasePoints(iPointsPerHit);                                   //give points for attack
                            raycastHitCollider.transform.GetComponent<KOpController>().SetLastHitIndex(user.GetComponent<KOpController>().playerIndex);
                            dummyNumberofHitsPerBeam--;
                        }
                    }                                                                                                               //if deflector
                    else if (dummyNumberofHitsPerBeam != 0 && raycastHitCollider.transform.GetComponent<Deflector>())
                    {
                        // Deflectors take damage within the hit limit, like blocks and players, with
                        // the user as source.
                        raycastHitCollider.transform.gameObject.SendMessage("OnTakeDamage", new DamagePacket(user, null, Damage));
                        dummyNumberofHitsPerBeam--;
                    }
                    
                }
            }


            ChangeSpeedWhenAttacking((int)StatusToAffect.WhileAttacking);//call event 1, which is mid beam
            // The delay follows the last attack too, so event 2 comes a full delay after the final
            // shot.
            yield return new WaitForSeconds(fDelayBetweenAttacks);
            RevertSpeed();
            //Per attack changes..
            attackVec = UpdateAimDirection(); 
                }
        
                ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds); //call event 2, which is end of beam
                if (DestroyAfterFire)
                {
                    // Destruction lands 0.05 s after Cooldown, and beam lines parented to the
                    // weapon vanish with it.
                    StartCoroutine(SelfDestruct(Cooldown + 0.05f)); //end beam
                    RevertSpeed();//just incase
                }

                yield return new WaitForSeconds(0);
            }
    /// <summary>
    /// <param name="empty">
    /// Called for destroying after firing..
    /// </summary>
    IEnumerator SelfDestruct(float _TimeDelay)
    {
        // The broadcast goes out at once, before the delay.
        if (user.GetComponent<KOpController>().GetPC() == PlayerCharacter.PsyFighter)
        {
            user.BroadcastMessage("EndUltimateAnimation");
        }
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(gameObject);
    }
    #endregion
}
