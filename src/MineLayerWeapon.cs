using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires mines (Projectile_Mines in ProjectileList) like any ranged weapon, and keeps the mines
/// that have stopped until they expire.
/// </summary>
public class MineLayerWeapon : RangedWeapon {

    public List<GameObject> Mines = new List<GameObject>();

    public void AddMine(GameObject _mine)
    {
        Mines.Add(_mine);
    }

    public void DeleteMine(GameObject _mine)
    {
        Mines.Remove(_mine);
    }
}
