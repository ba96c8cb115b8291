using System.Collections.Generic;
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

    private List<TargetHit> HitList = new List<TargetHit>();

    /// <summary>
    /// Records the target _count times; a count of zero or less records nothing.
    /// </summary>
    public void AddHitToList(TargetHit _target, int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            HitList.Add(_target);
        }
    }
}
