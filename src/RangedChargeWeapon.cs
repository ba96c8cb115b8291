/*
 * Fires a charged ranged attack in which the number of volleys, the shots per volley, the damage,
 * the knockback and the spread can each grow with the weapon's current charge, which every step
 * reads through GetandIncreaseChargeNumber(0). Attack drops calls while the weapon is busy or
 * empty. When iChangeAtMaxCharge is set and MaxCharge is true, it hands the shot to a spawned
 * replacement weapon; otherwise it fills in a facing-based direction and starts ShootingGun.
 * ShootingGun winds up, spawns the projectiles, then waits out Cooldown before it clears MaxCharge
 * and restores the accuracy it changed. Weapons flagged DestroyAfterFire then remove themselves
 * after a further delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RangedChargeWeapon : Weapon {

    public GameObject Projectile;
    public bool bChargeProjectiles;
    public bool bChargeAttacks;
    [Range(0, 6)]
    public float fChargeDamageBoost;
    [Range(0, 6)]
    public float fKnockbackBoost;
    public int bChargeValidHits;
    public int iChangeAtMaxCharge;
    /// <summary>
    /// Prefab that takes over the shot when iChangeAtMaxCharge is 1 and MaxCharge is set.
    /// </summary>
    public GameObject WeapChangeAtMaxCharge;
    public GameObject ProjectileChangeAtMaxCharge;
    [Range(-0.5f, 0.5f)]
    public float bChargeAccuracy;

    private void Attack(Vector3 attackVec) {
        if (GetAttacking()) {
            return;
        }

        if (iAmmo == 0) {
            return;
        }

        //IF SPECIAL EVENT HAPPENS AT MAX CHARGE
        if (iChangeAtMaxCharge > 0 && MaxCharge) {
            // Only the value 1 has a case, so any other positive value falls through to the normal
            // shot below.
            switch (iChangeAtMaxCharge) {
                case 1:{
                        // The replacement is parented to this weapon and given its user.
                        // SendMessage reaches its Attack by name, and the charge is then zeroed so
                        // the next shot starts uncharged.
                        GameObject SpecialRanged = Instantiate(WeapChangeAtMaxCharge, this.transform.position, this.transform.rotation, transform);
                        SpecialRanged.GetComponent<Weapon>().user = user;
                        SpecialRanged.SendMessage("Attack", attackVec);
                        SetChargeNumber(0);
                        MaxCharge = false;
                        return;
                }
            }
        }

        // A zero vector means there was no aim input, so the user's facing supplies a horizontal
        // direction; any other facing leaves the vector at zero.
        if (attackVec == new Vector3(0.0f, 0.0f, 0.0f)) {
            KOpController kop = user.GetComponent<KOpController>();
            if (kop.curFacing == Facing.Right) {
                attackVec = new Vector3(1.0f, 0.0f, 0.0f);
            }
            else if (kop.curFacing == Facing.Left) {
                attackVec = new Vector3(-1.0f, 0.0f, 0.0f);
            }
        }

        StartCoroutine(ShootingGun(attackVec));
    }

    public IEnumerator ShootingGun(Vector3 attackVec)
    {
        // Set before the first yield, so Attack's GetAttacking check turns away repeat calls from
        // this point.
        SetAttacking(true);

        //FIRST ANIMATION
        GameObject attack = AttackBasic(attackVec);
        // Saved so the charge-based accuracy change below can be undone after Cooldown.
        float fOldAccHolder = fAccuracyRating;

        //VIBRATION
        user.GetComponent<KOpController>().StartVibration(0.0f, 0, 0); 

        if (attack != null) {
            attack.layer = LayerMask.NameToLayer("Weapon");
        }

        iAmmo -= 1;


        //CHARGE BUILDS
        int iNewAttackAmmount = iNumberOfAttacks;
        int iNewNumOfShots = iBulletsPerAttack;
        float fNewDamage = Damage;
        float fNewKnockback = Knockback;
        // Hits each projectile may land, read from the prefab; with 3 volleys, 2 shots and 1 hit,
        // the possible-hit total grows by 6 before anything is fired.
        int iNumOfHits = Projectile.GetComponent<Projectile>().iNumberofCollisions;
        if (bChargeAttacks)
        {
            // Each whole unit of charge adds one volley, so a charge of 2.7 adds 2.
            iNewAttackAmmount += Mathf.FloorToInt(GetandIncreaseChargeNumber(0));
        }
        if (bChargeProjectiles)
        {
            iNewNumOfShots += Mathf.FloorToInt(GetandIncreaseChargeNumber(0));
        }
        if (fChargeDamageBoost > 0)
        {
            fNewDamage += fChargeDamageBoost * (GetandIncreaseChargeNumber(0) / iChargeMax);
        }

        if (fKnockbackBoost > 0)
        {
            fNewKnockback += fKnockbackBoost * (GetandIncreaseChargeNumber(0) / iChargeMax);
        }

        // With iChargeMax at 8, the charge must exceed 2. The duration covers the windup, every
        // volley and 0.2 s more: 3 volleys at 0.1 s with a 0.2 s windup give 0.7 s.
        if (GetandIncreaseChargeNumber(0) > iChargeMax * 0.25f && DestroyAfterFire)
        {
            user.GetComponent<KOpController>().StartSetGravity(iNewAttackAmmount * fDelayBetweenAttacks + fWinduptoAttack + 0.2f, 0.0f);
        }

        //SCORING
        SpawnedCollector.TotalPossibleHits += (iNewAttackAmmount * (iNewNumOfShots * iNumOfHits));

        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenStartingAttack);
        yield return new WaitForSeconds(fWinduptoAttack);
        SelfKnockback();
        RevertSpeed();

        // Uses the same quarter-of-iChargeMax threshold as the gravity step above.
        if (bChargeAccuracy != 0 && GetandIncreaseChargeNumber(0) > iChargeMax * 0.25f)
        {
            if (bChargeAccuracy > 0)
            {
                // A positive value narrows the spread, down to none; a negative value is
                // subtracted below, so its size widens it.
                fAccuracyRating = Mathf.Max(0, fAccuracyRating - bChargeAccuracy * (GetandIncreaseChargeNumber(0) / iChargeMax));
            }
            else
            {
                // No clamp applies on this side, so fAccuracyRating can grow past its starting
                // value.
                fAccuracyRating -= bChargeAccuracy * (GetandIncreaseChargeNumber(0) / iChargeMax);
            }
            
        }

        //VIBRATION
        user.GetComponent<KOpController>().StartVibration(iNewAttackAmmount * fDelayBetweenAttacks + 0.1f, 0.25f, 0.25f);
        
        /***********************************STARTING SPAWNING ATTACK***************************************************/
        for (int j = 0; j < iNewAttackAmmount; j++)
        {
            PlayAttackAnimation();
            
            for (int i = 0; i < iNewNumOfShots; i++)
            {
                //DESPAWN
                if (DestroyAfterFire) {
                    // Single-use weapons re-aim to the user's arm before every shot.
                    transform.rotation = user.GetComponent<KOpController>().GetArm().transform.rotation;
                }

                //PROJCTILE SETTUP
                Vector3 _vDirection = attackVec;
                _vDirection.Normalize();

                GameObject attackProj;
                // With several spawn points, shot i uses point i; charged shots beyond the last
                // point start again from the first.
                if (ShootLocations.Length == 1) {
                    attackProj = Instantiate(Projectile, ShootLocations[0].transform.position, Quaternion.identity);
                }
                else {
                    attackProj = Instantiate(Projectile, ShootLocations[i % ShootLocations.Length].transform.position, Quaternion.identity);
                }
                Projectile proj = attackProj.GetComponent<Projectile>();
                proj.CollectorToReportTo = SpawnedCollector;

                // The charge sound is stopped and the shot sound is played once for each
                // projectile.
                if (tkfm_emitter != null)
                {
                    tkfm_emitter.stopCharge();
                    tkfm_emitter.playShoot();
                }

                //SPREAD CALCULATIONS
                float xmax = attackVec.x + fAccuracyRating;
                float xmin = attackVec.x - fAccuracyRating;
                float ymax = attackVec.y + fAccuracyRating;
                float ymin = attackVec.y - fAccuracyRating;
                // The offsets are drawn around the raw aim, not around zero. With aim (1,0,0) and
                // a rating of 0.1, x becomes 1 plus a value in [0.9, 1.1], and y falls in [-0.1,
                // 0.1].
                _vDirection = new Vector3(_vDirection.x + Random.Range(xmin, xmax), _vDirection.y + Random.Range(ymin, ymax), _vDirection.z);

                proj._user = user;
                proj._weapon = this;
                proj._pindex = _pindex;
                // The charged damage and knockback are written onto each projectile before Kickoff
                // launches it.
                proj.fDamage = fNewDamage;
                proj.fKnockback = fNewKnockback;
                attackProj.SendMessage("Kickoff", _vDirection);

                if (RemoveUpgradePointsFromProjs)
                {
                    attackProj.GetComponent<Projectile>().iPointsPerHit = 0;
                }

            }

            ChangeSpeedWhenAttacking((int)StatusToAffect.WhileAttacking);
            // After each pause between volleys the aim is read again, so later volleys follow the
            // user.
            yield return new WaitForSeconds(fDelayBetweenAttacks);
            RevertSpeed();
            attackVec = UpdateAimDirection();

        }
        /**********************************ENDING SPAWNING ATTACK******************************************************/
        
        ChangeSpeedWhenAttacking((int)StatusToAffect.WhenAttackingEnds);
        // MaxCharge and the accuracy are reset only after Cooldown, so they stay in effect until
        // then.
        yield return new WaitForSeconds(Cooldown);

        MaxCharge = false;
        fAccuracyRating = fOldAccHolder;

        if (DestroyAfterFire) {
            // The weapon is removed a further Cooldown plus 0.05 s after the first cooldown ends.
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
