/*
 * Projectile whose player hit skips normal damage: it marks the owner as ulting and blocks
 * collisions for a step, then either plays a character-specific finisher and ends the shot, or
 * plays hurt audio and sends the target off stage with knockback.
 */
using UnityEngine;

public class Projectile_InstaKill : Projectile
{
    [SerializeField]
    bool HasInstaKillAnim;

    public override void OnPlayerHit(Collider2D _col)
    {
        _user.GetComponent<KOpController>().amUlting = true;
        StartCoroutine(WaitToHitAgain());

        if (HasInstaKillAnim)
        {
            // For Fencergal the target is sent off stage, frozen with a stun duration of 1000 and
            // held at its current position while the finisher plays.
            if (_user.GetComponent<KOpController>().GetPC() == PlayerCharacter.Fencergal)
            {
                _col.GetComponent<KOpController>().FallOffStage(1.5f);
                _col.GetComponent<KOpController>().StartFreezeControls(1000);
                _col.GetComponent<KOpController>().StayAtPosition(_col.transform.position);
            }

            PlayInstaKillAnim(_col);
            PlayProjectileDeathAnim();
        }
        else
        {
            _col.GetComponent<audio_playerAudioManager>().playHurt();
            _col.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.hurt, 0);

            _col.GetComponent<KOpController>().FallOffStage(1f);
            _col.GetComponent<KOpController>().Knockback(fKnockback, _weaponPosition, fDamage);
            _col.GetComponent<KOpController>().SetLastHitIndex(_user.GetComponent<KOpController>().playerIndex);
        }
    }

    /// <summary>
    /// Only Fencergal has a finisher here; for other characters this does nothing.
    /// </summary>
    void PlayInstaKillAnim(Collider2D _col)
    {
        // Based On Player, Have a separate function that handles the animation, and then run it here

        if (_user.GetComponent<KOpController>().GetPC() == PlayerCharacter.Fencergal)
        {
            _user.GetComponentInChildren<CharacterAnimControllerV2>().PlayFullBodyAnimation(FullBodyAnim.Ultimate, _col.transform.position);
            _user.GetComponentInChildren<CharacterAnimControllerV2>().UltimateTarget = _col;
        }

    }
}
