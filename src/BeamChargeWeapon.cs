using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeamChargeWeapon : Weapon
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
    public bool bChargeProjectiles;
    public bool bChargeAttacks;
    [Range(0, 2.0f)]
    public float fChargeDamageBoost;
    public float fKnockbackBoost;
    public int bChargeValidHits;
    public int iChangeAtMaxCharge;
    public GameObject WeapChangeAtMaxCharge;
    public GameObject ProjectileChangeAtMaxCharge;
    [Range(-0.5f, 0.5f)]
    public float bChargeAccuracy;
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
        // Set after StartCoroutine but before ShootingGun reads it, because the coroutine only
        // runs up to its first wait here.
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
        // Offsets are drawn around the raw aim, not around zero: aim (1,0) with fAccuracyRating
        // 0.1 gives x near 2 and y in -0.1..0.1, and the result is not normalized again.
        v3DummyRotationHolder = new Vector3(v3DummyRotationHolder.x + Random.Range(xVarianceNeg, xVariancePos),         //set vector
                                            v3DummyRotationHolder.y + Random.Range(yVarianceNeg, yVariancePos),
                                            v3DummyRotationHolder.z);
        GameObject beamParticle = Instantiate(BeamParticle, transform);                                                 //create beam
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(0, transform.position);                         //set beam start position
        // Only half of fBeamLength is used, so with a unit aim the roughly doubled direction above
        // draws about the full length.
        beamParticle.transform.GetComponent<LineRenderer>().SetPosition(1, transform.position + (v3DummyRotationHolder * (fBeamLength / 2)));  //set beam end position
        GameObject Particle = Instantiate(BeamEndParticle, transform);                                                  //create explosion
        Particle.transform.position = transform.position + (v3DummyRotationHolder * (fBeamLength / 2));                //set expolosion position
        // Detached so the explosion stays put and outlives the weapon.
        Particle.transform.parent = null;                                                                               //set parent to world because it doesn't need one
        yield return new WaitForSeconds(fBeamPlayTime);                                                                 //wait
        // The line is parented to the weapon, so destroying the weapon first also removes it.
        Destroy(beamParticle);  
        yield return null;
    }
    /// <summary>
    /// <param name="empty">
    /// Displays an animation of the beam for a determined amount of time.
    /// Not used if Miss effect is requested.
    /// </summary>
    IEnumerator PlayHitBeamAnimation(RaycastHit2D hitcollider)
    {
        print(hitcollider.transform.name);
        GameObject Particle = Instantiate(BeamEndParticle, transform);                                                  //create explosion
        // Ends at the hit object's transform position, not at the ray's contact point.
        Particle.transform.position = hitcollider.transform.position;                                                   //set it's position
        Particle.transform.parent = null;                                                                               //set it's parent to world
        GameObject beamParticle = Instantiate(BeamParticle, transform);                                                 //create beam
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
        if (RemoveUpgradePointsFromProjs)
        {
            iPointsPerHit = 0;
        }

        // Ammo is spent before the windup, so an attack interrupted later still costs a round.
        iAmmo--; //Remove 1 ammo..
        int iNewAttackAmmount = iNumberOfAttacks;
        int iNewNumOfShots = iBulletsPerAttack;
        float fNewDamage = Damage;
        float fNewKnockback = Knockback;
        // Attack and shot boosts add the whole floored charge number: a charge of 3.7 adds 3.
        if (bChargeAttacks)
        {
            iNewAttackAmmount += Mathf.FloorToInt(GetandIncreaseChargeNumber(0));//increase Charge and get the number. 
        }
        if (bChargeProjectiles)
        {
            iNewNumOfShots += Mathf.FloorToInt(GetandIncreaseChargeNumber(0));//increase Charge and get the number. 
        }
        // Damage and knockback boosts scale with charge / iChargeMax: Damage 10, boost 2 and
        // charge 5 of 10 give 11.
        if (fChargeDamageBoost > 0)
        {
            fNewDamage += fChargeDamageBoost * (GetandIncreaseChargeNumber(0) / iChargeMax); //increase Charge and get the number. 
        }
        if (fKnockbackBoost > 0)
        {
            fNewKnockback += fKnockbackBoost * (GetandIncreaseChargeNumber(0) / iChargeMax); //increase Charge and get the number. 
        }
        // Above a quarter of iChargeMax, StartSetGravity gets a duration of windup plus all
        // attacks: 3 attacks, a 0.2 s delay and a 0.5 s windup give 1.1 s.
        if (GetandIncreaseChargeNumber(0) > iChargeMax * 0.25f)                                     //Increase Charge and get the number.
        {
            user.GetComponent<KOpController>().StartSetGravity(iNewAttackAmmount * fDelayBetweenAttacks + fWinduptoAttack, 0);           //Set Gravity to non because why not?
        }
        // Speed events are 0 at windup start, 1 after each attack and 2 at the end; RevertSpeed
        // follows the first two.
        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenStartingAttack); //call event 0 (see change speed in document) which should be "at start of windup up"

        yield return new WaitForSeconds(fWinduptoAttack);

        SelfKnockback();
        RevertSpeed();

        // Saved because charge accuracy changes fAccuracyRating for this attack only. It is
        // restored after the last attack.
        float fOldAccHolder = fAccuracyRating;
        if (bChargeAccuracy != 0 && GetandIncreaseChargeNumber(0) > iChargeMax * 0.25f)                                  //Charge Accuracy is on and we are charged
        {
            if (bChargeAccuracy > 0)                                                                                    //Charge is postive, we have better Accuracy
            {
                fAccuracyRating = Mathf.Max(0, fAccuracyRating - bChargeAccuracy * (GetandIncreaseChargeNumber(0) / iChargeMax)); //Narrow the spread, down to none
            }
            else                                                                                                        //Charge is negative, we have worse accuracy.
            {
                fAccuracyRating -= bChargeAccuracy * (GetandIncreaseChargeNumber(0) / iChargeMax);               //Subtract our charged accuracy
            }
        }

        // Aim is refreshed through UpdateAimDirection after each attack's delay, so later attacks
        // can point elsewhere.
        for (int i = 0; i < iNewAttackAmmount; i++)//repeat for number of attacks... a beam usually equals on lnumber of shot per attack but this caters for two beams.
        {
            if(tkfm_emitter != null)                                                                                    //not null
            {
                // Stops the charge sound on every attack, not only the first.
                tkfm_emitter.stopCharge();                                                                              //stop charge
                tkfm_emitter.playShoot();                                                                               //play gun noise.
            }
            // Every shot gets its own random spread, like a shotgun.
            for (int j = 0; j < iNewNumOfShots; j++)                                                                    //repeat amount of shots fired by gun weapon (Like a shotgun even with beams)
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
                List<RaycastHit2D> HitColliders = new List<RaycastHit2D>();                                             //create listt
                // Hits from every shoot location share one list, so a collider crossed by two rays
                // is processed twice.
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
                // Drawn from the weapon's own position, not from the shoot locations, and kept for
                // Cooldown seconds.
                Debug.DrawLine(transform.position, transform.position + (v3DummyRotationHolder * fBeamLength), Color.blue, Cooldown, false); //draw line to see it
                // Fresh copies for each shot, so both limits restart with every ray set. As a
                // damage limit, -1 only goes further negative, so damage is unlimited; 0 stops
                // blocks and players taking damage.
                int dummyNumberofHitsPerBeam = iNumberOfHitsPerBeam;//not really required
                int dummyHitsLeftPerBeam = iHitsLeftPerBeam;//not really required
                if (HitColliders.Count == 0)//no hits
                {
                    // Started by name, so this string must match the method name.
                    StartCoroutine("PlayMissBeamAnimation", attackVec); //play miss
                }
                foreach (var raycastHitCollider in HitColliders)        //else for each hit...
                {
                    // With a limit N, the first N hits animate: N 2 gives 1 and then 0, both at
                    // least 0, then -1 stops. Values below -1 animate nothing.
                    if (iNumberOfHitsPerBeam == -1)                     //beam unlimited
                    {
                        StartCoroutine("PlayHitBeamAnimation", raycastHitCollider); //hit miss
                    }
                    else
                    {
                        dummyHitsLeftPerBeam--;                         //take one from our hits limit
                        if (dummyHitsLeftPerBeam >= 0)                  //if the hits left exceeds used hits
                        {
                            StartCoroutine("PlayHitBeamAnimation", raycastHitCollider); //play a hit beam
                        }
                    }
                    //same as projectilehit basically.
                    if (dummyNumberofHitsPerBeam != 0 && raycastHitCollider.transform.GetComponent<BlockBehavior>())
                    {
                        // Blocks take the base Damage, not the charged value, and the packet names
                        // no source.
                        raycastHitCollider.transform.gameObject.SendMessage("OnTakeDamage", new DamagePacket(null, null, Damage));
                        BlockBehavior HitBlock = raycastHitCollider.transform.GetComponent<BlockBehavior>();
                        dummyNumberofHitsPerBeam--;
                    }                                                                                                           //if player
                    else if (dummyNumberofHitsPerBeam != 0 && raycastHitCollider.transform.GetComponent<KOpController>())
                    {
                        raycastHitCollider.transform.GetComponent<audio_playerAudioManager>().playHurt();
                        //VO
                        raycastHitCollider.transform.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.hurt, 0);
                        // Knockback gates damage, points and the hit limit, so with Knockback 0 a
                        // player only gets the hurt sounds. The check uses base Knockback while
                        // the charged value is applied.
                        if (Knockback > 0)                                                                                      //check if has knockback
                        {/*taking damage code.*/
                            if (bDistanceBasedKnockBack)//if distance knockback excludes pound and grapple attacks
                            {
                                float separationDistance = Vector3.Distance(transform.position, raycastHitCollider.transform.position); //get distance
                                // Falloff is linear in the distance from the weapon to the
                                // target's transform: knockback 20, beam 10 and a target 2.5 away
                                // give 15; a target whose center lies past the beam's end gets none.
                                separationDistance = Mathf.Min(separationDistance / fBeamLength, 1);              //get distance relative to beam
                                KOpController target = raycastHitCollider.transform.GetComponent<KOpController>();          
                                target.Knockback(fNewKnockback - (fNewKnockback * separationDistance), transform.position, fNewDamage);//do knockback using distance
                            }
                            else
                            {
                                KOpController target = raycastHitCollider.transform.GetComponent<KOpController>();
                                target.Knockback(fNewKnockback, transform.position, fNewDamage);                                //do knockback without relative distance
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
                        // Deflectors take damage within the hit limit, like blocks and players, and
                        // receive the user as source.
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
                fAccuracyRating = fOldAccHolder;
        
                ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds); //call event 2, which is end of beam
                if (DestroyAfterFire)
                {
                    // Beam lines are parented to the weapon, so a Cooldown shorter than
                    // fBeamPlayTime cuts them short.
                    StartCoroutine(SelfDestruct(Cooldown)); //end beam
                }

                yield return new WaitForSeconds(0);
            }
    /// <summary>
    /// <param name="empty">
    /// Called for destroying after firing..
    /// </summary>
    IEnumerator SelfDestruct(float _TimeDelay)
    {
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(gameObject);
    }
    #endregion
}
