/*
 * Fires uncharged volleys and moves through a list of projectile prefabs, one full attack per
 * prefab. Attack turns away calls while the weapon is busy or out of ammo, uses the user's facing
 * in place of a zero aim, and starts ShootingGun. ShootingGun spends one ammo, winds up, and
 * spawns iNumberOfAttacks volleys of iBulletsPerAttack spread projectiles. It then advances to the
 * next prefab and, if enabled, swaps the weapon sprite to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[System.Serializable]
public class RangedWeapon : Weapon {

    public GameObject[] ProjectileList;
    /// <summary>
    /// Shared index into ProjectileList and WeaponSpriteChanges. It advances after each attack and
    /// wraps back to 0.
    /// </summary>
    private int CurrentProjectile = 0;
    public bool ChangeWeaponSpriteWithProjChange;
    /// <summary>
    /// Read with CurrentProjectile, so when sprite changing is on it needs an entry for every
    /// ProjectileList slot.
    /// </summary>
    public tk2dBaseSprite[] WeaponSpriteChanges;

    /// <summary>
    /// Public and virtual, so other scripts such as SnowShooter can fire this weapon directly.
    /// </summary>
    public virtual void Attack(Vector3 attackVec)
    {
        //Checks if attacking
        if (GetAttacking())
        {
            return;
        }

        //checks for ammo
        if (iAmmo == 0)
        {
            return;
        }

        // A zero aim falls back to the user's facing; any facing other than left or right leaves
        // it zero.
        if (attackVec == new Vector3(0.0f, 0.0f, 0.0f))
        {
            KOpController kop = user.GetComponent<KOpController>();
            if (kop.curFacing == Facing.Right)
            {
                attackVec = new Vector3(1.0f, 0.0f, 0.0f);
            }
            else if (kop.curFacing == Facing.Left)
            {
                attackVec = new Vector3(-1.0f, 0.0f, 0.0f);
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

        // Each call to Attack costs one ammo, no matter how many projectiles it spawns.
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
                // Single-use weapons re-aim to the arm once per volley, not once per shot.
                transform.rotation = user.GetComponent<KOpController>().GetArm().transform.rotation;
            }

            for (int i = 0; i < iBulletsPerAttack; i++)
            {
                   

                //PROJCTILE SETTUP
                Vector3 _vDirection = attackVec;
                _vDirection.Normalize();

                GameObject attackProj;
                if (ShootLocations.Length == 1)
                {
                    attackProj = Instantiate(ProjectileList[CurrentProjectile], ShootLocations[0].transform.position, Quaternion.identity);
                }
                else
                {
                    // Shot i uses spawn point i, so when there is more than one point there must
                    // be at least iBulletsPerAttack of them.
                    attackProj = Instantiate(ProjectileList[CurrentProjectile], ShootLocations[i].transform.position, Quaternion.identity);
                }
                Projectile proj = attackProj.GetComponent<Projectile>();
                proj.CollectorToReportTo = SpawnedCollector;
                // The possible-hit score is counted per spawned projectile, each adding its own
                // collision count.
                proj.CollectorToReportTo.TotalPossibleHits += proj.iNumberofCollisions;

                if (tkfm_emitter != null)
                {
                    tkfm_emitter.playShoot();
                }

                //SPREAD CALCULATIONS
                float xmax = attackVec.x + fAccuracyRating;
                float xmin = attackVec.x - fAccuracyRating;
                float ymax = attackVec.y + fAccuracyRating;
                float ymin = attackVec.y - fAccuracyRating;
                // The offsets are drawn around the raw aim components: aim (0,1,0) with a rating
                // of 0.2 gives an x offset in [-0.2, 0.2] and y equal to 1 plus a value in [0.8,
                // 1.2].
                _vDirection = new Vector3(_vDirection.x + Random.Range(xmin, xmax), _vDirection.y + Random.Range(ymin, ymax), _vDirection.z);

                attackProj.GetComponent<Projectile>()._user = user;
                attackProj.GetComponent<Projectile>()._weapon = this;
                attackProj.GetComponent<Projectile>()._pindex = _pindex;
                // The owner fields are set before Kickoff, so they are in place when the
                // projectile starts.
                attackProj.SendMessage("Kickoff", _vDirection);

                if (RemoveUpgradePointsFromProjs)
                {
                    attackProj.GetComponent<Projectile>().iPointsPerHit = 0;
                }

            }

            //UPDATE DIRECTION
            ChangeSpeedWhenAttacking((int)StatusToAffect.WhileAttacking);
            yield return new WaitForSeconds(fDelayBetweenAttacks);
            RevertSpeed();
            // The aim is read again after the pause, so each volley follows the user's current
            // aim.
            attackVec = UpdateAimDirection();

        }
        /**********************************ENDING SPAWNING ATTACK******************************************************/

        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds);

        if (DestroyAfterFire)
        {
            // The weapon is removed Cooldown plus 0.05 s after its last volley.
            StartCoroutine(SelfDestruct(Cooldown + 0.05f));
            RevertSpeed();
        }

        //CHANGING PROJECTILES AND CHANGING WEAPON SPRITES
        CurrentProjectile += 1;
        // With three prefabs, the index goes 0, 1, 2, then back to 0.
        if (CurrentProjectile > (ProjectileList.Length - 1))
        {
            CurrentProjectile = 0;
        }

        if (ChangeWeaponSpriteWithProjChange)
        {
            // The sprite shown matches the prefab that will fire next.
            GetComponent<tk2dBaseSprite>().SetSprite(WeaponSpriteChanges[CurrentProjectile].spriteId);
        }
        //END CHANGE SPRITE

        yield return new WaitForSeconds(0.0f);
    }

    private IEnumerator SelfDestruct(float _TimeDelay)
    {
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(this.gameObject);
    }
}
