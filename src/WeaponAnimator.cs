/*
 * Plays a weapon's tk2d sprite clips, named from WeaponName with _Idle and _Fire, and optionally
 * an arm clip on the object it is equipped to. ChangeWeaponAnim acts only while ArmEquippedTo is
 * set and handles only Idle and Fire. Fire either plays the weapon's Fire clip along with a shoot
 * effect, or, for NoFireAnim weapons, plays only the effect and, with RequiresArmAnim, hides the
 * weapon and plays an arm clip. OnAnimComplete, subscribed on each Fire, returns the weapon to
 * Idle, or shows the weapon again and sets the arm back to Arm_Idle.
 */
using UnityEngine;

public enum WeaponAnimState {Idle, Fire, ChargeReady, Special};

public class WeaponAnimator : MonoBehaviour {
    

    private enum ArmAnimationType
    {
        Thrown, Attack
    }

    [SerializeField] private ArmAnimationType chosenArmAnimType;  

    public GameObject ArmEquippedTo;
    private tk2dSpriteAnimator ArmAnimator;
    private WeaponAnimState curWeaponAnimState;
    private tk2dSpriteAnimator myAnimator;
    private FlickerScript myFlicker;
    private tk2dSpriteAnimationClip curClip;
    [SerializeField] tk2dSpriteAnimator ShootEffectAnimator;
    [SerializeField] string WeaponName;
    [SerializeField] bool NoFireAnim;
    [SerializeField] bool RequiresArmAnim;

    void Awake()
    {
        myAnimator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
        myFlicker = this.gameObject.GetComponent<FlickerScript>();
        curWeaponAnimState = WeaponAnimState.Idle;
        if (ShootEffectAnimator == null)
        {
            // GetComponentInChildren also searches this object itself, so the fallback can be the
            // weapon's own animator.
            ShootEffectAnimator = this.gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
        }
    }

    public void ChangeWeaponAnim(WeaponAnimState newAnimState)
    {
        if (!ArmEquippedTo)
        {
            return;
        }

        switch(newAnimState)
        {
            case WeaponAnimState.Idle:
                myAnimator.Play(WeaponName + "_Idle");
                curClip = myAnimator.CurrentClip;
                break;

            case WeaponAnimState.Fire:
                if (NoFireAnim)
                {
                    ShootEffectAnimator.Play();
                    if (RequiresArmAnim)
                    {
                        // The weapon sprite stays hidden while the arm clip plays and is shown
                        // again in OnAnimComplete. Thrown picks Arm_Fire and Attack picks
                        // Arm_Attack.
                        myFlicker.TurnOffSprite();
                        ArmAnimator = ArmEquippedTo.GetComponent<tk2dSpriteAnimator>();
                        if (chosenArmAnimType == ArmAnimationType.Thrown)
                        {
                            ArmAnimator.Play("Arm_Fire");
                        }
                        else if (chosenArmAnimType == ArmAnimationType.Attack)
                        {
                            ArmAnimator.Play("Arm_Attack");
                        }
                        ArmAnimator.AnimationCompleted -= OnAnimComplete;
                        ArmAnimator.AnimationCompleted += OnAnimComplete;
                    }
                }
                else
                {
                    myAnimator.Play(WeaponName + "_Fire");
                    curClip = myAnimator.CurrentClip;

                    // When the Fire clip finishes, OnAnimComplete switches the weapon back to its
                    // Idle clip. Taken off first, so repeated shots keep one handler.
                    myAnimator.AnimationCompleted -= OnAnimComplete;
                    myAnimator.AnimationCompleted += OnAnimComplete;
                    ShootEffectAnimator.Play();
                }               
                break;
        }
    }

    void OnAnimComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if (clip == myAnimator.GetClipByName(WeaponName + "_Fire"))
        {
            ChangeWeaponAnim(WeaponAnimState.Idle);
        }
        else if (clip == ArmAnimator.GetClipByName("Arm_Fire"))
        {
            myFlicker.TurnOnSprite();
            ArmAnimator.Play("Arm_Idle");
        }
        else if (clip == ArmAnimator.GetClipByName("Arm_Attack"))
        {
            myFlicker.TurnOnSprite();
            ArmAnimator.Play("Arm_Idle");
        }
    }

    void Update()
    {
    }

    // The arm outlives this weapon, so its handler goes with the weapon.
    void OnDestroy()
    {
        if (ArmAnimator)
        {
            ArmAnimator.AnimationCompleted -= OnAnimComplete;
        }
    }

}
