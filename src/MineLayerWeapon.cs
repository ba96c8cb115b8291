using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires mines (Projectile_Mines in ProjectileList) like any ranged weapon, and keeps the mines
/// that have stopped. With MaxMines above zero, laying one more sets the oldest mine off.
/// </summary>
public class MineLayerWeapon : RangedWeapon {

    [SerializeField]
    int MaxMines;

    List<GameObject> Mines = new List<GameObject>();

    public void AddMine(GameObject _mine)
    {
        // Mines destroyed some other way are dropped first.
        Mines.RemoveAll(m => !m);
        Mines.Add(_mine);
        if (MaxMines > 0 && Mines.Count > MaxMines)
        {
            // The oldest mine runs out at once and goes through its own expiry, which calls
            // DeleteMine.
            Mines[0].GetComponent<Projectile_Mines>().MineLifeTime = 0;
        }
    }

    public void DeleteMine(GameObject _mine)
    {
        Mines.Remove(_mine);
    }
}
