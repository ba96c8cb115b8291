/*
 * Base weapon component: holds a weapon's stats, builds up charge, slows the holding player per
 * attack phase and plays a simple melee attack. Charge grows through GetandIncreaseChargeNumber,
 * and ChargeTheWeapon clamps it at iChargeMax while setting MaxCharge. AttackBasic spawns a hit
 * collector and a sprite object on the user, then starts one animation coroutine chosen by
 * animType. Each coroutine holds Attacking true for Cooldown seconds, then calls RevertSpeed,
 * clears the charge and destroys the sprite. ChangeSpeedWhenAttacking saves and scales the
 * controller's move and jump force, and RevertSpeed writes the saved values back, so the two go in
 * pairs.
 */
using UnityEngine;
using System.Collections;

public enum AnimType
{
    Vertical,
    Thrust,
    Nothing
}

public class Weapon : MonoBehaviour {

    public WeaponAnimator myWeaponAnimator;

    public Sprite wepsprite;

    public GameObject user;
    public GameObject ProjSpawnPoint;
    public GameObject[] ShootLocations;


    public bool bFireOnTriggerRelease;
    /// <summary>
    /// Charge built up so far, in the same units as iChargeRate per second and iChargeMax.
    /// </summary>
    private float iChargeNumber;
    public float iChargeRate;
    public float iChargeMax;
    public bool MaxCharge;


    public int iAmmo;
    public float fWinduptoAttack;
    public int iNumberOfAttacks;
    public int iBulletsPerAttack;
    [Range(0.0f, 2.0f)]
    public float fAccuracyRating;
    public float fDelayBetweenAttacks; //delay between bullets

    public float Damage;
    public float Knockback;
    public float fKnockbackOnShoot;

    /// <summary>
    /// Length of the attack animation in seconds. Awake raises Cooldown to at least this, so the
    /// Cooldown - Speed waits in the coroutines are never negative.
    /// </summary>
    public float Speed; // MAKE THIS SLOWER THAN COOLDOWN
    public float Cooldown;

    public int _pindex;

    private bool NeverSetSlowDown;
    public bool Attacking;

    public HitTargetCollector CollectorToSpawn;
    [HideInInspector]
    public HitTargetCollector SpawnedCollector;
    /// <summary>
    /// Set in Awake to iNumberOfAttacks * iBulletsPerAttack and passed to each spawned collector as
    /// its hit limit. Example: 3 attacks of 2 bullets give 6.
    /// </summary>
    public int TotalMaxWeaponCollisions;

    [HideInInspector]
    public bool RemoveUpgradePointsFromProjs;

    [Range(0.0f, 1.0f)]
    public float fSlowOnWindup = 1f; // Good for doing slows on weapon use
    [Range(0.0f, 1.0f)]
    public float fSlowOnShoot = 1f;
    [Range(0.0f, 1.0f)]
    public float fSlowOnCooldown = 1f;

    public audio_weaponAudioManager tkfm_emitter;

    public bool DestroyAfterFire;
    public AnimType animType;

    [HideInInspector]
    public KOpController pcParentGunHolder;
    /// <summary>
    /// Player move and jump force saved by the last ChangeSpeedWhenAttacking call, and written back
    /// by RevertSpeed.
    /// </summary>
    private float fMaxSpeedHolder;
    private float fMaxJumpSpeedHolder;

    public bool GetAttacking()
    {
        return Attacking;
    }
    public void SetAttacking(bool _bIsAttacking)
    {
        Attacking = _bIsAttacking;
    }

    //Returns the chargeamount you have at that time, you can feed in a charge amount to increase with
    
    public float GetandIncreaseChargeNumber(float _IncreaseAmmount = 0)
    {
        //If the player is attacking, sending in charge amount does nothing and we just return
        if (Attacking || user.GetComponent<KOpController>().controls_frozen)
        {
            // Frozen controls block charging as well: the charge sound is stopped and the charge
            // is kept as it is.
            if (tkfm_emitter != null)
            {
                tkfm_emitter.stopCharge();
            }
            return iChargeNumber;
        }

        if (tkfm_emitter != null)
        {
            if (!tkfm_emitter.bIsChargePlaying)
            {
                // The charge sound starts only with ammo left, or for a weapon set to start
                // unloaded.
                if ( iAmmo > 0 || tkfm_emitter.bWeaponStartsUnloaded ) {
                    tkfm_emitter.playCharge();
                }
            }
        }

        //increase charge based on parameter
        iChargeNumber += _IncreaseAmmount * Time.deltaTime;

        // The increase above is per second, so a rate of 2 at 60 frames a second adds about 0.033
        // each frame. The audio parameter gets the fraction of the maximum, so 0.5 of 1 gives 0.5.
        if ( tkfm_emitter != null && tkfm_emitter.bChargeUpParam ) {
            tkfm_emitter.setParam( tkfm_emitter.inst_charge, "charge", iChargeNumber / iChargeMax );
        }

        return iChargeNumber;
    }

    public void SetChargeNumber(float _SetAmmount)
    {
        iChargeNumber = _SetAmmount;
        
    }
	// Use this for initialization
	public void Awake() {

        tkfm_emitter = GetComponent<audio_weaponAudioManager>();

        if (Speed > Cooldown)
        {
            Cooldown = Speed;
        }
        myWeaponAnimator = this.gameObject.GetComponent<WeaponAnimator>();
        // Found on the parents; TurretWeapon replaces it through SetParentGunHolder for the
        // turrets it creates.
        pcParentGunHolder = GetComponentInParent<KOpController>();
        TotalMaxWeaponCollisions = iNumberOfAttacks * iBulletsPerAttack;
	}

    public void SetParentGunHolder(KOpController _UserController)
    {
        pcParentGunHolder = _UserController;
    }
    public void ChargeTheWeapon()
    {
        if (user.GetComponent<KOpController>())
        {
            // Only a charge strictly above iChargeMax counts: it is clamped back to the maximum,
            // MaxCharge is set and the controller vibrates. Example: rate 2 with maximum 1 passes
            // the maximum after a little over half a second.
            if (GetandIncreaseChargeNumber(iChargeRate) > iChargeMax)
            {
                user.GetComponent<KOpController>().StartVibration(0.05f, 0.15f, 0.15f);
                iChargeNumber = iChargeMax;
                MaxCharge = true;
            }
        }
    }

    public void SetNeverSetSlowDown(bool _SlowPlayer)
    {
        NeverSetSlowDown = _SlowPlayer;
    }

    public void PlayAttackAnimation()
    {
        myWeaponAnimator.ChangeWeaponAnim(WeaponAnimState.Fire);
    }
    public void ChangeSpeedWhenAttacking(int WhichSlowValueToUse)
    {
        if (!NeverSetSlowDown)
        {
            // 0 is windup, 1 is shoot and 2 is cooldown. Example: moveForce 10 with fSlowOnShoot
            // 0.5 saves 10 and sets 5. Each call overwrites the saved values, so RevertSpeed must
            // run before the next phase, or the already slowed force is what gets saved.
            switch (WhichSlowValueToUse)
            {
                case 0:
                    if (fSlowOnWindup <= 1.0f) //Saved even at 1, as RevertSpeed restores after every phase
                    {
                        fMaxSpeedHolder = pcParentGunHolder.moveForce;                        
                        pcParentGunHolder.moveForce = pcParentGunHolder.moveForce * fSlowOnWindup; //Then slow the player down
                        fMaxJumpSpeedHolder = pcParentGunHolder.jumpForce;
                        pcParentGunHolder.jumpForce = pcParentGunHolder.jumpForce * fSlowOnWindup;
                    }
                    break;
                case 1:
                    if (fSlowOnShoot <= 1.0f) //Saved even at 1, as RevertSpeed restores after every phase
                    {
                        fMaxSpeedHolder = pcParentGunHolder.moveForce;
                        pcParentGunHolder.moveForce = pcParentGunHolder.moveForce * fSlowOnShoot; //Then slow the player down
                        fMaxJumpSpeedHolder = pcParentGunHolder.jumpForce;
                        pcParentGunHolder.jumpForce = pcParentGunHolder.jumpForce * fSlowOnShoot;
                    }
                    break;
                case 2:
                    if (fSlowOnCooldown <= 1.0f) //Saved even at 1, as RevertSpeed restores after every phase
                    {
                        fMaxSpeedHolder = pcParentGunHolder.moveForce;
                        pcParentGunHolder.moveForce = pcParentGunHolder.moveForce * fSlowOnCooldown; //Then slow the player down
                        fMaxJumpSpeedHolder = pcParentGunHolder.jumpForce;
                        pcParentGunHolder.jumpForce = pcParentGunHolder.jumpForce * fSlowOnCooldown;
                    }
                    break;
            }
        }
    }

    public void RevertSpeed()
    {
        if (!NeverSetSlowDown)
        {
            // With every slow at 1, nothing was scaled, so nothing is written back.
            if (fSlowOnWindup < 1.0f || fSlowOnShoot < 1.0f || fSlowOnCooldown < 1.0f) //If any of the slows is less than 1
            {
                pcParentGunHolder.moveForce = fMaxSpeedHolder; //Then return the movespeed to normal
                pcParentGunHolder.jumpForce = fMaxJumpSpeedHolder;
            }
        }
    }


    public Vector3 UpdateAimDirection()
    {
        // Without a gun holder, the weapon's own rotation is returned as Euler angles in degrees
        // instead of the controller's aim.
        if (pcParentGunHolder == null)
        {
            return transform.rotation.eulerAngles;
        }
        else
        {
            return pcParentGunHolder.GetAimDirection();
        }
    }

    public void SelfKnockback()
    {
        if (fKnockbackOnShoot > 0)
        {
            // The push comes from the first shoot location, so ShootLocations needs an entry
            // whenever fKnockbackOnShoot is above 0.
            pcParentGunHolder.Knockback(fKnockbackOnShoot, ShootLocations[0].transform.position, 0);
        }
    }
    public GameObject AttackBasic(Vector3 attackVec)
    {
        // Each attack gets its own collector, limited to TotalMaxWeaponCollisions hits.
        SpawnedCollector = Instantiate(CollectorToSpawn);
        SpawnedCollector.TotalPossibleHits = TotalMaxWeaponCollisions;
        // The sprite object sits on the user, and the animation coroutine destroys it once
        // Cooldown has passed.
        GameObject tagObj = new GameObject();
        tagObj.AddComponent<SpriteRenderer>();
        tagObj.GetComponent<SpriteRenderer>().sprite = wepsprite;
        tagObj.transform.parent = user.transform;
        tagObj.transform.localPosition = new Vector3(0, 0, 0);


        //animation
        if (animType == AnimType.Vertical)
        {
            tagObj.transform.localPosition += new Vector3(0, 0.1f, 0);
            // Tested before the normalise below, which does not change the sign; an aim with an x
            // of exactly 0 swings left.
            if (attackVec.x <= 0)
                StartCoroutine(SwingLeft(tagObj.transform, user.transform));
            else
                StartCoroutine(SwingRight(tagObj.transform, user.transform));
        }

        // Normalised so the offsets below are 0.1 units along the aim, whatever its length.
        attackVec.Normalize();

        if (animType == AnimType.Thrust)
        {
            tagObj.transform.localPosition += attackVec * 0.1f;
            StartCoroutine(StabDirection(tagObj.transform, attackVec));
        }
        if (animType == AnimType.Nothing)
        {
            tagObj.transform.localPosition += attackVec * 0.1f;
            StartCoroutine(NoAnim(tagObj.transform, attackVec));
        }

        if (!bFireOnTriggerRelease)
        {
            // The vibration lasts the whole burst, e.g. 3 attacks 0.2 seconds apart give 0.6
            // seconds. Weapons that fire on trigger release skip it.
            user.GetComponent<KOpController>().StartVibration((iNumberOfAttacks * fDelayBetweenAttacks), 0.25f, 0.25f);
        }
        Attacking = true;
        return tagObj;
    }
        

    IEnumerator SwingLeft(Transform target, Transform user)
    {
        Attacking = true;
        float time = 0;
        while (time < Speed)
        {
            time += Time.deltaTime;
            // Turns 120 / Speed degrees per second counter-clockwise around the user, so about 120
            // degrees over Speed seconds; Speed 0.3 gives 400 degrees per second. SwingRight turns
            // the same amount the other way.
            float angle = 120 / Speed * Time.deltaTime;
            target.RotateAround(user.position, new Vector3(0, 0, 1), angle);
            yield return null;
        }
        // The rest of Cooldown keeps Attacking true, so callers checking GetAttacking, such as
        // TurretWeapon.Attack, are refused until the whole cooldown is over.
        yield return new WaitForSeconds(Cooldown - Speed);
        RevertSpeed();
        iChargeNumber = 0;
        Destroy(target.gameObject);
        Attacking = false;
    }
    IEnumerator SwingRight(Transform target, Transform user)
    {
        Attacking = true;
        float time = 0;
        while (time < Speed)
        {
            time += Time.deltaTime;
            float angle = -120 / Speed * Time.deltaTime;
            target.RotateAround(user.position, new Vector3(0, 0, 1), angle);
            yield return null;
        }
        yield return new WaitForSeconds(Cooldown - Speed);
        RevertSpeed();
        iChargeNumber = 0;
        Destroy(target.gameObject);
        Attacking = false;
    }
    IEnumerator StabDirection(Transform target, Vector3 dir)
    {
        Attacking = true;
        // For a thrust, the sprite already sits 0.1 along dir, so diff points along dir again. The
        // -90 turns the sprite's up axis toward it.
        Vector3 diff = dir - target.localPosition;
        diff.Normalize();
        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        target.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);
        float time = 0;
        // Moves out at one unit per second for half of Speed, then back for the other half.
        // Example: Speed 0.4 moves it 0.2 units out and 0.2 back.
        while (time < Speed / 2)
        {
            time += Time.deltaTime;
            target.localPosition += diff * Time.deltaTime;
            yield return null;
        }
        while (time < Speed)
        {
            time += Time.deltaTime;
            target.localPosition -= diff * Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(Cooldown - Speed);
        RevertSpeed();
        iChargeNumber = 0;
        Destroy(target.gameObject);
        Attacking = false;
    }

    IEnumerator NoAnim(Transform target, Vector3 dir)
    {
        Attacking = true;
        Vector3 diff = dir - target.localPosition;
        diff.Normalize();
        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        target.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);
        // No motion here; the two waits add up to Cooldown.
        yield return new WaitForSeconds(Speed);
        yield return new WaitForSeconds(Cooldown - Speed);
        RevertSpeed();
        iChargeNumber = 0;
        Destroy(target.gameObject);
        Attacking = false;
    }
}
