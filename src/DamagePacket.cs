using UnityEngine;

/// <summary>
/// What a hit carries to OnTakeDamage / OnTakeKnockback receivers: who dealt it, what dealt it,
/// and how much damage and knockback.
/// </summary>
public class DamagePacket
{
    public GameObject _source;
    public float _damage_value;
    public float _knockback_value;

    public DamagePacket(GameObject user, GameObject source, float damage, float knockback = 0)
    {
        _source = source;
        _damage_value = damage;
        _knockback_value = knockback;
    }
}
