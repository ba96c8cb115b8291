/*
 * Fires projectiles from a single spawn point and spawns a timed reflector object alongside each
 * one. The first volley uses the rotation the weapon had when Attack was called; each later volley
 * uses the weapon's rotation at that moment. While the user is grounded, each projectile's
 * collider is shifted up or down according to its horizontal direction and then handed to
 * StartColliderAdjust. The rest follows the other ranged weapons: the busy and ammo checks, the
 * facing fallback, one ammo per attack, the windup, volleys with random spread and an optional
 * self-destruct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaitoGun : Weapon {

    public GameObject Projectile;
    public GameObject ReflectorToMake;

    //These overlays were originally set up for a specific weapon with 4 bullets
    private float yOffsetCircle = 0.12f;
    /// <summary>
    /// Box colliders use this value as both their height and the size of their vertical offset.
    /// </summary>
    private float yOffsetSquare = 0.38f;
    /// <summary>
    /// Passed to StartColliderAdjust for every shot fired while the user is grounded.
    /// </summary>
    private float adjustTime = 0.08f;

    public void Attack(Vector3 attackVec) {

        //Checks if attacking
        if (GetAttacking()) {
            return;
        }

        //checks for ammo
        if (iAmmo == 0) {
            return;
        }


        if (attackVec == new Vector3(0.0f, 0.0f, 0.0f)) {
            KOpController kop = user.GetComponent<KOpController>();
            if (kop.curFacing == Facing.Right) {
                attackVec = new Vector3(1.0f, 0.0f, 0.0f);
            }
            else if (kop.curFacing == Facing.Left) {
                attackVec = new Vector3(-1.0f, 0.0f, 0.0f);
            }
        }

        // The rotation is captured here, before the windup, so the first volley keeps the angle
        // the weapon had when fired.
        StartCoroutine(ShootingGun(attackVec, this.transform.rotation));
    }

    IEnumerator ShootingGun(Vector3 attackVec, Quaternion _AttackRotation) {
        GameObject attack = AttackBasic(attackVec);

        // Working copy of the rotation, refreshed after each volley.
        Quaternion DummyRotationHolder = _AttackRotation;

        if (attack != null) {
            attack.layer = LayerMask.NameToLayer("Weapon");
        }

        // One ammo per Attack call, however many projectiles follow.
        iAmmo -= 1;

        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenStartingAttack);
        yield return new WaitForSeconds(fWinduptoAttack);
        SelfKnockback();
        RevertSpeed();

        /***********************************STARTING SPAWNING ATTACK***************************************************/
        for (int j = 0; j < iNumberOfAttacks; j++)
        {
            PlayAttackAnimation();

            //DESPAWN
            if (DestroyAfterFire)
            {
                transform.rotation = user.GetComponent<KOpController>().GetArm().transform.rotation;
            }


            for (int i = 0; i < iBulletsPerAttack; i++)
            {


                //PROJCTILE SETTUP
                Vector3 _vDirection = attackVec;
                _vDirection.Normalize();

                // Every shot in a volley starts at ProjSpawnPoint with the same rotation, so only
                // the random spread separates them.
                GameObject attackProj = Instantiate(Projectile, ProjSpawnPoint.transform.position, DummyRotationHolder);

                // The user must carry CharacterController2D1. Shots fired in the air keep the
                // prefab's own colliders.
                if (user.GetComponent<CharacterController2D1>().isGrounded)
                {
                    // A leftward direction shifts the collider down; a direction with x of zero or
                    // more shifts it up. Circles move by 0.12, and boxes become 0.14 by 0.38 and
                    // move by 0.38.
                    if (_vDirection.x < 0)
                    {
                        if (attackProj.GetComponent<CircleCollider2D>())
                        {
                            attackProj.GetComponent<CircleCollider2D>().offset = new Vector2(0, -yOffsetCircle);
                        }
                        else if (attackProj.GetComponent<BoxCollider2D>())
                        {
                            attackProj.GetComponent<BoxCollider2D>().size = new Vector2(0.14f, yOffsetSquare);
                            attackProj.GetComponent<BoxCollider2D>().offset = new Vector2(0, -yOffsetSquare);
                        }
                    }
                    else
                    {
                        if (attackProj.GetComponent<CircleCollider2D>())
                        {
                            attackProj.GetComponent<CircleCollider2D>().offset = new Vector2(0, yOffsetCircle);
                        }
                        else if (attackProj.GetComponent<BoxCollider2D>())
                        {
                            attackProj.GetComponent<BoxCollider2D>().size = new Vector2(0.14f, yOffsetSquare);
                            attackProj.GetComponent<BoxCollider2D>().offset = new Vector2(0, yOffsetSquare);
                        }
                    }

                    // Runs for every grounded shot, even when the projectile has neither a circle
                    // nor a box collider.
                    attackProj.GetComponent<Projectile>().StartColliderAdjust(adjustTime);
                }

                //Gravity 
                GameObject gravProj = Instantiate(ReflectorToMake, ProjSpawnPoint.transform.position, DummyRotationHolder);
                gravProj.GetComponent<ReflectorScript>().User = user;
                gravProj.GetComponent<ReflectorScript>().Destroy();

                Projectile proj = attackProj.GetComponent<Projectile>();
                proj.CollectorToReportTo = SpawnedCollector;
                if (tkfm_emitter != null)
                {
                    tkfm_emitter.playShoot();
                }

                //SPREAD CALCULATIONS
                float xmax = attackVec.x + fAccuracyRating;
                float xmin = attackVec.x - fAccuracyRating;
                float ymax = attackVec.y + fAccuracyRating;
                float ymin = attackVec.y - fAccuracyRating;
                // Aim (1,0,0) with a rating of 0.1 gives x equal to 1 plus a value in [0.9, 1.1],
                // and y in [-0.1, 0.1].
                _vDirection = new Vector3(_vDirection.x + Random.Range(xmin, xmax), _vDirection.y + Random.Range(ymin, ymax), _vDirection.z);

                attackProj.GetComponent<Projectile>()._user = user;
                attackProj.GetComponent<Projectile>()._weapon = this;
                attackProj.GetComponent<Projectile>()._pindex = _pindex;
                // The owner fields are filled in before Kickoff hands the projectile its
                // direction.
                attackProj.SendMessage("Kickoff", _vDirection);

                if (RemoveUpgradePointsFromProjs)
                {
                    attackProj.GetComponent<Projectile>().iPointsPerHit = 0;
                }

            }

            ChangeSpeedWhenAttacking((int)StatusToAffect.WhileAttacking);
            yield return new WaitForSeconds(fDelayBetweenAttacks);
            RevertSpeed();
            // The aim is read again after the pause between volleys.
            attackVec = UpdateAimDirection();
            // The next volley takes the weapon's current rotation rather than the one captured in
            // Attack.
            DummyRotationHolder = this.transform.rotation;

        }
        /**********************************ENDING SPAWNING ATTACK******************************************************/

        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds);

        if (DestroyAfterFire)
        {
            // The weapon is removed Cooldown plus 0.05 s after its final volley.
            StartCoroutine(SelfDestruct(Cooldown + 0.05f));
            RevertSpeed();
        }
        yield return new WaitForSeconds(0.0f);
    }

    private IEnumerator SelfDestruct(float _TimeDelay) {
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(this.gameObject);
    }
}
