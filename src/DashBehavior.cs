using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hitbox carried by a dashing fighter. Each other fighter it touches is knocked back once per
/// dash, with the dasher credited for the hit.
/// </summary>
public class DashBehavior : MonoBehaviour {

    [HideInInspector]
    public KOpController _user;

    [SerializeField] float Damage = 5f;
    [SerializeField] float Knockback = 3f;

    List<KOpController> HitTargets = new List<KOpController>();

    void OnTriggerEnter2D(Collider2D col)
    {
        KOpController target = col.GetComponent<KOpController>();
        if (target == null || target == _user || HitTargets.Contains(target))
        {
            return;
        }
        HitTargets.Add(target);
        target.GetComponent<audio_playerAudioManager>().playHurt();
        target.Knockback(Knockback, transform.position, Damage);
        target.SetLastHitIndex(_user.playerIndex);
    }
}
