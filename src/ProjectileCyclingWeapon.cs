/*
 * Fires projectiles from a prefab list, moving to the next prefab after each full attack and
 * wrapping back to the first. Attack refuses while an attack is running or ammo is 0, turns a zero
 * direction into the facing direction, and starts ShootingGun. That coroutine spends one ammo,
 * waits out the windup, then fires iNumberOfAttacks volleys of iBulletsPerAttack shots. Each shot
 * is spawned, given a random spread, wired to this weapon and collector, and launched with
 * Kickoff. Movement speed is changed and restored around each phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileCyclingWeapon : Weapon
{
    public GameObject[] ProjectileList;

    /// <summary>
    /// All volleys of one attack use the same prefab; the index only advances when ShootingGun
    /// finishes.
    /// </summary>
    private int CurrentProjectile;

    public virtual void Attack(Vector3 attackVec)
    {
        if (GetAttacking())
        {
            return;
        }
        if (iAmmo == 0)
        {
            return;
        }

        // Always attack in the direction the character is facing
        if (attackVec == new Vector3(0, 0, 0))
        {
            KOpController kop = user.GetComponent<KOpController>();

            if (kop.curFacing == Facing.Right)
            {
                attackVec = new Vector3(1, 0, 0);
            }
            else if (kop.curFacing == Facing.Left)
            {
                attackVec = new Vector3(-1, 0, 0);
            }
        }

        StartCoroutine(ShootingGun(attackVec));
    }

    IEnumerator ShootingGun(Vector3 attackVec)
    {
        GameObject attack = AttackBasic(attackVec);

        if (attack != null)
        {
            attack.layer = LayerMask.NameToLayer("Weapon");
        }

        // One ammo is spent per attack, however many volleys or bullets it fires.
        iAmmo--;
        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenStartingAttack);
        yield return new WaitForSeconds(fWinduptoAttack);
        SelfKnockback();
        RevertSpeed();

        // Projectile Loop
        for (int j = 0; j < iNumberOfAttacks; j++)
        {

            PlayAttackAnimation();

            if (DestroyAfterFire)
            {
                transform.rotation = user.GetComponent<KOpController>().GetArm().transform.rotation;
            }

            // How many bullets actually generate
            for (int i = 0; i < iBulletsPerAttack; i++)
            {
                Vector3 attackVector = attackVec;
                // Get normalized attackVec
                attackVector.Normalize();

                // Generate the projectile, set its variables, and call to Kickoff() into motion
                GameObject _Projectile;

                
                // With one shoot location, every bullet spawns there; otherwise bullet i uses
                // location i, so ShootLocations needs at least iBulletsPerAttack entries.
                if(ShootLocations.Length == 1)
                {
                    _Projectile = Instantiate(ProjectileList[CurrentProjectile], ShootLocations[0].transform.position, Quaternion.identity);
                }
                else
                {
                    _Projectile = Instantiate(ProjectileList[CurrentProjectile], ShootLocations[i].transform.position, Quaternion.identity);
                }

                if (tkfm_emitter != null)
                {
                    tkfm_emitter.playShoot();
                }

                // The spread ranges are centred on the raw attackVec and added to the normalized
                // vector. With attackVec (1,0) and rating 0.1, x becomes 1.9 to 2.1 and y becomes
                // -0.1 to 0.1 before Kickoff normalizes the result.
                float _MaxAccuracy = attackVec.x + fAccuracyRating;
                float _MinAccuracy = attackVec.x - fAccuracyRating;
                float _MaxyAccuracy = attackVec.y + fAccuracyRating;
                float _MinyAccuracy = attackVec.y - fAccuracyRating;

                attackVector = new Vector3(attackVector.x + UnityEngine.Random.Range(_MinAccuracy, _MaxAccuracy), attackVector.y + UnityEngine.Random.Range(_MinyAccuracy, _MaxyAccuracy), attackVector.z);

                // Set the projectile variables that need to be set
                _Projectile.GetComponent<Projectile>()._user = user;
                _Projectile.GetComponent<Projectile>()._weapon = this;
                _Projectile.GetComponent<Projectile>()._pindex = _pindex;
                _Projectile.GetComponent<Projectile>().CollectorToReportTo = SpawnedCollector;

                // Kickoff is private to Projectile, so it is reached through SendMessage.
                _Projectile.SendMessage("Kickoff", attackVector);

                if (RemoveUpgradePointsFromProjs)
                {
                    _Projectile.GetComponent<Projectile>().iPointsPerHit = 0;
                }
            }

            ChangeSpeedWhenAttacking((int)StatusToAffect.WhileAttacking);

            yield return new WaitForSeconds(fDelayBetweenAttacks);
            // Special case where the attack vector can be changed between attacks, and thus the direction that all the shots can go in can differ
            RevertSpeed();

            // The aim is read again after each volley, so later volleys follow the current aim.
            attackVec = UpdateAimDirection();
        }

        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds);

        // If it's destroyed after the attack, call for self destruction
        if (DestroyAfterFire)
        {
            // The weapon object is removed 0.05 s after its Cooldown.
            StartCoroutine(SelfDestruct(Cooldown + 0.05f));
            RevertSpeed();
        }

        CurrentProjectile++;

        // Wraps back to the first prefab after the last one.
        if(CurrentProjectile >= ProjectileList.Length)
        {
            CurrentProjectile = 0;
        }

        yield return new WaitForSeconds(0);
    }

    IEnumerator SelfDestruct(float _TimeDelay)
    {
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(this.gameObject);
    }
}
