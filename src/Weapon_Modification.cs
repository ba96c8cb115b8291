/*
 * Adds fixed boosts to a weapon's stats and toggles an aura animation. UpgradeTheWeapon plays the
 * aura when the weapon's ammo is above -3 and stops it otherwise, then adds the damage, knockback
 * and ammo boosts. Each call adds them again, so repeated upgrades stack.
 */
using UnityEngine;

public class Weapon_Modification : MonoBehaviour {
    [SerializeField] tk2dSpriteAnimator CosmoWepAuraAnimator;

    public KOpController PlayerController;
    private Weapon UpgradedWeapon;
    private bool Upgraded;

    public float DamageBoost;
    public float KnockbackBoost;
    public int AmmoBoost;
    public int NumberOfAttacksBoost;

    string CosmoWepName;

    bool DoNotPlayAtStart;

    void Start()
    {
        if (PlayerController == null)
        {
            // Falls back to a controller on this same object when none is assigned.
            PlayerController = GetComponent<KOpController>();
        }
    }

    void PlayCosmoWepAura()
    {
        CosmoWepAuraAnimator.Play();
    }

    void StopCosmoWepAura()
    {
        CosmoWepAuraAnimator.StopAndResetFrame();
    }

    public void UpgradeTheWeapon(GameObject _CurrentWeapon)
    {
        if (_CurrentWeapon.GetComponent<Weapon>().iAmmo > -3)
        {
            PlayCosmoWepAura();
        }
        else
        {
            StopCosmoWepAura();
        }
        Weapon w = _CurrentWeapon.GetComponent<Weapon>();
        w.Damage += DamageBoost;
        w.Knockback += KnockbackBoost;
        w.iAmmo += AmmoBoost;
        // Only weapons with more than one attack gain more: 3 attacks with a boost of 2 become 5,
        // while 1 stays 1.
        if (w.iNumberOfAttacks > 1)
        {
            w.iNumberOfAttacks += NumberOfAttacksBoost;
        }
    }
}
