/*
 * Runs a weapon that places child turret weapons, fires them with the player, and removes them and
 * then itself when they run out. Attack either places a turret on a full charge or makes every
 * turret in TurretList fire. PlaceTurret goes through MakeTurret, and once iTotalTurrets have been
 * made it destroys one listed turret first. In UltimateTurret mode, Update aims the turrets each
 * frame and fires them while the player's current weapon is attacking, either directly or, for
 * tracking turrets, through DelayTimer. It also refills or self-destructs on an empty turret and
 * counts down TimedLife. SelfDestruct destroys all turrets, spawns a smoke effect and destroys
 * this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurretWeapon : Weapon {

    /// <summary>
    /// Prefab placed by Attack on a full charge, and again whenever an emptied turret is swapped on
    /// a timed weapon.
    /// </summary>
    public GameObject Turret;
    public List<GameObject> TurretList;
    private int iNumberOfTurrets;
    public int iTotalTurrets; //How many turrets can you hold?

    public bool UltimateTurret;
    public bool WeaponSwap;
    public bool KillWhenNoAmmo;

    /// <summary>
    /// Index in TurretList of the turret PlaceTurret destroys next once the cap is reached. It
    /// steps from 0 to iTotalTurrets - 1 and then wraps back to 0.
    /// </summary>
    int LastTurretRemoved;

    private Vector3 DummyEulerHolder;

    [HideInInspector]
    public KOpController PlayerCon;
    CharacterAnimControllerV2 PlayerAnimCon;

    public bool TrackingTurret;
    public float TrackingDelay;
    private float MoveTimer;

    public float TimedLife; //Lifespan in seconds, set to -1 for total control

    private GameObject SwappedWeaponName;
    [SerializeField] bool ShadowCloneTurret;
    [SerializeField] GameObject TurretBody;
    tk2dSprite ninjaBodySprite;
    tk2dSprite ninjaHeadSprite;

    public GameObject TurretBodySprite;
    /// <summary>
    /// Rotation given to tracking turrets in UltimateTurret mode each frame; this class only reads
    /// it.
    /// </summary>
    public Quaternion manualAim;

    /// <summary>
    /// Name of the last turret made, without the clone suffix. In Update, a tracking WeaponSwap
    /// weapon places a new turret when the player's equipped weapon no longer has this name.
    /// </summary>
    private string EquippedWeaponName = string.Empty;

    /// <summary>
    /// Created lazily by Update and made the parent of this weapon. If it is destroyed, the next
    /// UltimateTurret frame makes a new one.
    /// </summary>
    private GameObject shadowClone;

    /// <summary>
    /// Turrets are destroyed whenever this weapon is disabled, so none of them outlive it, and the
    /// list starts empty again.
    /// </summary>
    void OnDisable()
    {
        foreach (GameObject turret in TurretList)
        {
            Destroy(turret.gameObject);
        }
        TurretList.Clear();
        iNumberOfTurrets = 0;
    }

    void Update()
    {
        if (UltimateTurret)
        {
            // Loads the clone from Resources and hands it the player and this weapon. It is placed
            // at the user, and this weapon is reparented under it, keeping its world position but
            // with its rotation reset.
            if (ShadowCloneTurret && !shadowClone)
            {
                shadowClone = Instantiate(Resources.Load("MitarixShadowClone")) as GameObject;
                shadowClone.GetComponent<MitarixShadowClone>().user = PlayerCon;
                shadowClone.GetComponent<MitarixShadowClone>().wep = this;
                shadowClone.transform.position = user.transform.position;
                transform.SetParent(shadowClone.transform, true);
                transform.rotation = Quaternion.identity;
            }

            // A copy, as an empty turret is replaced in the list below.
            foreach (GameObject turret in TurretList.ToArray())
            {
                #region Aiming
                // A missing turret returns from Update. On that frame the remaining turrets, the
                // TimedLife countdown and the checks after it are all skipped.
                if (!turret)
                {
                    return;
                }
                if (!TrackingTurret)
                {
                    turret.transform.rotation = PlayerCon.CurrentWep.transform.rotation;
                }
                else
                {
                    turret.transform.rotation = manualAim;
                }
                #endregion
                // Tracking turrets start a DelayTimer that fires them half a second later. Other
                // turrets fire right away: a shadow clone turret with a zero vector, the rest
                // along the player's aim.
                if (PlayerCon.CurrentWep.GetComponent<Weapon>().Attacking)
                {
                    if (TrackingTurret)
                    {
                        StartCoroutine(DelayTimer(0.5f, 1));
                    }
                    else
                    {
                        if(ShadowCloneTurret)
                            turret.SendMessage("Attack", Vector3.zero, SendMessageOptions.DontRequireReceiver);
                        else
                            turret.SendMessage("Attack", PlayerCon.CurrentWep.GetComponent<Weapon>().UpdateAimDirection(), SendMessageOptions.DontRequireReceiver);                        
                        // On a timed weapon (TimedLife above -1), an emptied turret is swapped for
                        // a fresh Turret. On an untimed one (-1), the whole weapon destroys itself
                        // after Cooldown.
                        if (turret.GetComponent<Weapon>().iAmmo == 0)
                        {
                            if (TimedLife > -1f)
                            {
                                StartCoroutine(PlaceTurret(Turret));
                            }
                            else
                            {
                                StartCoroutine(SelfDestruct(Cooldown));
                            }
                        }
                        
                    }
                    
                }
            }
            // TimedLife counts down in seconds only while it is above -1, and once it drops below
            // 0 a self-destruct starts with Cooldown as its delay. Example: 2 at 60 frames a
            // second drops below 0 after about 120 frames.
            if (TimedLife > -1f)
            {
                TimedLife -= Time.deltaTime;
                if (TimedLife < 0)
                {
                    StartCoroutine(SelfDestruct(Cooldown));
                }
            }
        }
        if (TrackingTurret && WeaponSwap)
        {
            // EquippedWeaponName is the name MakeTurret stored, so this places a copy of the newly
            // equipped weapon as a turret whenever the player changes weapon.
            if (EquippedWeaponName != PlayerCon.EquippedWeapon.name)
            {
                StartCoroutine(PlaceTurret(PlayerCon.EquippedWeapon));
            }
        }
        // Only the turrets are removed when the user goes inactive; this weapon stays, and its
        // lifetime counts on.
        if (!user.activeSelf) {
            foreach (GameObject turret in TurretList) {
                Destroy(turret.gameObject);
            }
            TurretList.Clear();
            iNumberOfTurrets = 0;
        }
    }

    void Attack(Vector3 attackVec)
    {
        // No shot or placement happens while the base weapon's own attack coroutine still holds
        // Attacking, and none at exactly zero ammo.
        if (GetAttacking())
        {
            return;
        }
        if (iAmmo == 0)
        {
            return;
        }
        // A full charge places a turret instead of firing; ChargeTheWeapon in Weapon is what sets
        // MaxCharge.
        if (MaxCharge)
        {
            StartCoroutine(PlaceTurret(Turret));
        }
        else
        {
            // StartCoroutine runs ShootingGun up to its first yield at once, so its extra ammo
            // check sees the count before the decrement below. Example: 3 ammo goes to 2 there and
            // then 1 here, while 1 ammo skips the extra cost and lands on 0 here.
            StartCoroutine(ShootingGun(attackVec));
        }
        iAmmo--;
        // Charge and MaxCharge are cleared after either branch, so the next placement needs a
        // fresh full charge.
        SetChargeNumber(0);
        MaxCharge = false;
    }

    /// <summary>
    /// Every turret fires once. This also takes one more ammo while more than one is left, so a
    /// normal shot costs two ammo in total together with Attack, and the last one lands on zero.
    /// </summary>
    public IEnumerator ShootingGun(Vector3 attackVec)
    {
        foreach (GameObject turret in TurretList)
        {
            turret.SendMessage("Attack", attackVec, SendMessageOptions.DontRequireReceiver);
        }
        if (iAmmo > 1)
        {
            iAmmo -= 1;
        }
        yield return new WaitForSeconds(0);
    }

    public void MakeTurret(GameObject _TurretToPlace)
    {
        // PlayerCon is refreshed from the user on every placement; Update and DelayTimer read it
        // afterwards.
        PlayerCon = user.GetComponent<KOpController>();
        // The turret is a child of this weapon, at its position and rotation, so it moves with it.
        GameObject TemporaryTurret = Instantiate(_TurretToPlace, this.transform.position, this.transform.rotation, this.transform);
        var w = TemporaryTurret.GetComponent<Weapon>();
        w.user = this.user;
        w._pindex = _pindex;
        // Turrets aim through the player as gun holder. They never change the player's move or
        // jump force, since ChangeSpeedWhenAttacking and RevertSpeed do nothing while
        // NeverSetSlowDown is set.
        w.SetParentGunHolder(PlayerCon);
        w.SetNeverSetSlowDown(true);
        // Unity names instantiated copies with the seven-character "(Clone)" suffix, so cutting it
        // gives the prefab name for the WeaponSwap check in Update. Example: "Pistol(Clone)"
        // becomes "Pistol".
        EquippedWeaponName = TemporaryTurret.name.Substring(0, TemporaryTurret.name.Length - 7);
        TurretList.Add(TemporaryTurret);
        iNumberOfTurrets++;
        SpawnTurretBody(_TurretToPlace);
        if (WeaponSwap)
        {
            w.RemoveUpgradePointsFromProjs = true;
        }
    }

    public void UpdateTurretBody()
    {

    }

    public void SpawnTurretBody(GameObject _TurretToPlace)
    {
    }

    public void CheckAmmo()
    {
        // Zero or negative ammo destroys the weapon and its turrets after Cooldown seconds.
        if (iAmmo <= 0)
        {
            StartCoroutine(SelfDestruct(Cooldown));
        }
    }

    public IEnumerator SwapTurretWeapon()
    {
        yield return new WaitForSeconds(0);
    }

    public IEnumerator PlaceTurret(GameObject _TurretToPlace)
    {
        // iNumberOfTurrets only ever grows: once iTotalTurrets are made, every placement replaces one.
        if (iNumberOfTurrets < iTotalTurrets)
        {
            MakeTurret(_TurretToPlace);
        }
        else
        {
            // Removal shifts the list and the new turret is appended at the end. Example with a
            // cap of 3 and A, B, C: index 0 removes A, giving B, C, D. The index then becomes 1,
            // so the next placement removes C.
            TurretList[LastTurretRemoved].GetComponent<Weapon>().RevertSpeed();
            Destroy(TurretList[LastTurretRemoved]);
            TurretList.RemoveAt(LastTurretRemoved);
            LastTurretRemoved++;
            if (LastTurretRemoved >= iTotalTurrets)
            {
                LastTurretRemoved = 0;
            }
            MakeTurret(_TurretToPlace);
        }
        yield return new WaitForSeconds(0);
    }

    public IEnumerator DelayTimer(float _TimerLength, int _ActionToTakeNExt)
    {
        yield return new WaitForSeconds(_TimerLength);
        switch(_ActionToTakeNExt)
        {
            // Case 1 fires the tracking turrets, re-aiming each to the player's current weapon
            // rotation rather than manualAim before it fires along the player's aim. Empty turrets
            // are handled as in Update, and the other cases do nothing.
            case 1:
                // A copy, as an empty turret is replaced in the list below.
                foreach (GameObject turret in TurretList.ToArray())
                {
                    UpdateTurretBody();
                    turret.transform.rotation = PlayerCon.CurrentWep.transform.rotation;
                    turret.SendMessage("Attack", PlayerCon.CurrentWep.GetComponent<Weapon>().UpdateAimDirection(), SendMessageOptions.DontRequireReceiver);
                    if (turret.GetComponent<Weapon>().iAmmo == 0)
                    {
                        if (TimedLife > -1f)
                        {
                            StartCoroutine(PlaceTurret(Turret));
                            SwappedWeaponName = Turret;
                        }
                        else
                        {
                            StartCoroutine(SelfDestruct(Cooldown));
                        }
                    }
                    
                }
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
        }
    }

    public void StartSelfDestruct()
    {
        // Stopping all coroutines first cancels pending DelayTimer shots and any slower
        // SelfDestruct, so the weapon goes after 0.1 seconds.
        StopAllCoroutines();
        StartCoroutine(SelfDestruct(0.1f));
    }

    IEnumerator SelfDestruct(float _TimeDelay)
    {
        yield return new WaitForSeconds(_TimeDelay);
        // Each turret gets RevertSpeed before it is destroyed. The smoke spawns where this weapon
        // stands, and destroying the object then also runs OnDisable.
        foreach (GameObject turret in TurretList)
        {
            turret.GetComponent<Weapon>().RevertSpeed();
            Destroy(turret.gameObject);
        }
        Instantiate(Resources.Load("Ninja_SmokeExplosion"), transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }
}
