/*
 * Temporary power-up special: FireSpecial checks the user's points and calls ToggleRoids(true),
 * which swaps in WeaponToUse and the boosted jump and movement values, then zeroes the points.
 * Update counts the duration in Clock and, once RoidTimer is reached, resets the particle spawner
 * and calls ToggleRoids(false) to restore the weapon and the values captured in Awake.
 */
using UnityEngine;

public class SpecialSteroids : SpecialMove
{
    public KOpController User2;
    public float NewJumpNumber;
    float OldJumpNumber;
    public float NewMoveSpeed;
    float OldMoveSpeed;
    public float NewJumpForce;
    float OldJumpForce;
    public float RoidTimer;
    float Clock;
    bool RoidsOn;
    GameObject OldGunReference;


    public override void Awake()
    {
        tkfm_vo = GetComponent<audio_playerVOManager>();
        User2 = GetComponentInParent<KOpController>();
        // These baseline values are read once here, and they are what ToggleRoids(false) restores.
        OldJumpNumber = User2.jumpsLeft;
        OldMoveSpeed = User2.moveForce;
        OldJumpForce = User2.jumpForce;
    }

    void Update()
    {
        if (RoidsOn)
        {
            User2.transform.GetComponent<ParticleSpawner>().SetSpawnInfo(3, .1f, 0, 0);
            User2.transform.GetComponent<ParticleSpawner>().SpawnAtRandomPos = true;
            // Clock is checked before this frame's deltaTime is added, so with RoidTimer at 5 the
            // effect ends on the first frame whose starting Clock is at least 5.
            if (Clock >= RoidTimer)
            {
                User2.transform.GetComponent<ParticleSpawner>().Reset();
                ToggleRoids(false);
            }
            Clock += Time.deltaTime;
        }
    }
    public override void FireSpecial(Vector3 attackVec)
    {
        // When OnlyUseAtMaxCharge is false, the call does nothing.
        if (OnlyUseAtMaxCharge)
        {
            if (User.GetComponent<KOpController>().CurrentPoints >= PointsNeededToActivate)
            {
                if (tkfm_vo != null)
                {
                    tkfm_vo.playVO(ELDATO.voCharLine.special);
                }
                var Inst = FMODUnity.RuntimeManager.CreateInstance("event:/sfx/sfx_ult_activation");
                Inst.start();
                ActivateSpecialPortrait(User2.GetPC());
                ToggleRoids(true);
            }
        }
        else
        {
        }
    }
    public void ToggleRoids(bool _OnOrOff)
    {
        if (_OnOrOff)
        {
            // Checked before the boosted jump count is written, so it sees the jumps remaining at
            // activation.
            if(User2.jumpsLeft == 0 && User.GetComponent<KOpController>().GetPC() == PlayerCharacter.Sports)
            {
                SteamCheeves.instance.Cheeves_Hasha = true;
            }
            // Saved so that turning the effect off re-equips the weapon held before activation.
            OldGunReference = User2.PrimaryWeapon;
            User2.EquipWeapon(WeaponToUse);
            User2.PrimaryWeapon = WeaponToUse;
            User2.jumpsLeft = NewJumpNumber;
            User2.moveForce = NewMoveSpeed;
            User2.jumpForce = NewJumpForce;
            RoidsOn = true;
            Clock = 0;
            User.GetComponent<KOpController>().CurrentPoints = 0;
            User2.jumpsLeft = NewJumpNumber;
        }
        else
        {
            User2.PrimaryWeapon = OldGunReference;
            User2.EquipWeapon(User2.PrimaryWeapon);
            User2.jumpsLeft = OldJumpNumber;
            User2.moveForce = OldMoveSpeed;
            User2.jumpForce = OldJumpForce;
            RoidsOn = false;
        }


    }
}
