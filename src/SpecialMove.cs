/*
 * Fires a character's ultimate once the user's KOpController has enough points. It plays voice and
 * sound cues, shows a special portrait on the HUD, and spawns WeaponToUse at the current weapon's
 * pose. The spawned object is then set up according to the component it carries, and the points
 * are emptied. Awake finds the user and the parent for spawned weapons.
 */
using UnityEngine;

public class SpecialMove : MonoBehaviour {

    public GameObject User;
    public GameObject WeaponToUse;
    GameObject SpecialPortrait;

    public bool SetWeaponAnchor;

    public Transform ParentForDummyWeapon;

    public bool OnlyUseAtMaxCharge = true;

    public audio_playerVOManager tkfm_vo;

    public int PointsNeededToActivate = 50;
    
	public virtual void Awake () {
        tkfm_vo = GetComponent<audio_playerVOManager>();
        // GetComponentInParent also searches this object, so the user may be this very object or
        // an ancestor.
        User = GetComponentInParent<KOpController>().gameObject;
        
        // With SetWeaponAnchor off, spawned weapons are parented here; with it on, the inspector
        // value of ParentForDummyWeapon is kept.
        if(!SetWeaponAnchor) {
            ParentForDummyWeapon = this.transform;
        }
    }
	
	public virtual void FireSpecial (Vector3 attackVec) {
        // With OnlyUseAtMaxCharge off, this base version does nothing. With the default threshold
        // of 50, the special fires at 50 points or more.
        if(OnlyUseAtMaxCharge) {
            if(User.GetComponent<KOpController>().CurrentPoints >= PointsNeededToActivate) {
                if(tkfm_vo != null) { tkfm_vo.playVO(ELDATO.voCharLine.special); }
                FMOD.Studio.EventInstance ultSFX = FMODUnity.RuntimeManager.CreateInstance("event:/sfx/sfx_ult_activation");
                // Starting and then releasing gives a one-shot FMOD event that frees itself when
                // playback ends.
                ultSFX.start();
                ultSFX.release();

                ActivateSpecialPortrait(User.GetComponent<KOpController>().GetPC());
                GameObject spawnedWeapon = Instantiate(WeaponToUse, User.GetComponent<KOpController>().CurrentWep.transform.position, User.GetComponent<KOpController>().CurrentWep.transform.rotation, ParentForDummyWeapon);
                if(spawnedWeapon.GetComponent<Weapon>()) {
                    spawnedWeapon.GetComponent<Weapon>().user = User;
                    // The weapon gets its maximum charge and attacks at once through SendMessage,
                    // before its player index is set.
                    spawnedWeapon.GetComponent<Weapon>().SetChargeNumber(spawnedWeapon.GetComponent<Weapon>().iChargeMax);
                    spawnedWeapon.SendMessage("Attack", attackVec);
                    spawnedWeapon.GetComponent<Weapon>()._pindex = User.GetComponent<KOpController>().playerIndex;

                    if(SteamCheeves.instance && !SteamCheeves.instance.Cheeve_YelSnow) {
                        if(spawnedWeapon.GetComponent<Weapon>()._pindex == 2
                           && User.GetComponent<KOpController>().GetPC() == PlayerCharacter.MagicalGirl) {
                            SteamCheeves.instance.Cheeve_YelSnow = true;
                        }
                    }

                    if(spawnedWeapon.GetComponent<TurretWeapon>()) {
                        if(User.GetComponent<KOpController>().EquippedWeapon) {
                            spawnedWeapon.GetComponent<TurretWeapon>().MakeTurret(User.GetComponent<KOpController>().EquippedWeapon);
                        }
                        else {
                            spawnedWeapon.GetComponent<TurretWeapon>().MakeTurret(spawnedWeapon.GetComponent<TurretWeapon>().Turret);
                        }
                        // Unparented so the turret stays in the world instead of following
                        // ParentForDummyWeapon.
                        spawnedWeapon.transform.parent = null;
                    }

                }

                else if(spawnedWeapon.GetComponent<SnowShooter>()) {
                    spawnedWeapon.GetComponent<SnowShooter>().User = User;
                    // Raised 6 units above the current weapon's position.
                    spawnedWeapon.transform.position = spawnedWeapon.transform.position + (new Vector3(0, 6, 0));
                }

                else if(spawnedWeapon.GetComponent<Detonator>()) {
                    // The glitch coroutine runs on this component, so it needs an AstroSpecial on
                    // the user, and that component's StopAllCoroutines does not stop it.
                    StartCoroutine(User.GetComponent<AstroSpecial>().glitchBehavior(spawnedWeapon.GetComponent<Detonator>().Timer));
                    spawnedWeapon.GetComponent<Detonator>()._user = User;
                }

                User.GetComponent<KOpController>().CurrentPoints = 0;
            }
        }
    }

    public void ActivateSpecialPortrait(PlayerCharacter pc) {
        GameObject actionLinesObject = Instantiate(Resources.Load("UI/HUDActionLines"), Vector3.zero, Quaternion.identity) as GameObject;
        actionLinesObject.transform.SetParent(GetComponent<PlayerStart>().mainCanvas.transform, false);

        // Needs a PlayerStart with mainCanvas on this object. SetParent with false keeps local
        // values, so the portrait sits 800 units right of the canvas origin and the action lines
        // sit at that origin.
        SpecialPortrait = Instantiate(Resources.Load("UI/SpecialPortrait"), Vector3.right * 800, Quaternion.identity) as GameObject;
        SpecialPortrait.GetComponentInChildren<SpecialPortraitBehavior>().SetSprite(pc);
        SpecialPortrait.GetComponentInChildren<SpecialPortraitBehavior>().SetPlayer(User.GetComponent<KOpController>());
        SpecialPortrait.GetComponentInChildren<SpecialPortraitBehavior>().SetLines(actionLinesObject.GetComponent<ActionLines>());
        SpecialPortrait.transform.SetParent(GetComponent<PlayerStart>().mainCanvas.transform, false);
    }
}
