/*
 * A TurretWeapon subclass that adds nothing of its own.
 */
using UnityEngine;

public class TurretWeapon_Yoko : TurretWeapon {
    
}
