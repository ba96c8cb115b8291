using UnityEngine;

/// <summary>
/// Tally of one attack. Weapon.AttackBasic spawns one and sets TotalPossibleHits; the attack's
/// projectiles and beams report every contact (a player, or Ground for anything else) and every
/// unused collision (Nothing).
/// </summary>
public class HitTargetCollector : MonoBehaviour {

    public enum TargetHit
    {
        Nothing,
        PlayerOne,
        PlayerTwo,
        PlayerThree,
        PlayerFour,
        Ground
    }

    public int TotalPossibleHits;

    /// <summary>
    /// Each contact of the attack reports here; nothing in the game reads the tally back.
    /// </summary>
    public void AddHitToList(TargetHit _target, int _count)
    {
    }
}
