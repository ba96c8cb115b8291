using UnityEngine;

/// <summary>
/// The psychic fighter's ultimate: a beam weapon spawned on the user. ForceEndUlt cuts it short.
/// </summary>
public class DriverUltWeapon : BeamWeapon {

    /// <summary>
    /// Stops the beam and its pending self-destruct, gives the user back any speed the beam took,
    /// and removes the weapon with its beam lines.
    /// </summary>
    public void ForceEndUlt()
    {
        StopAllCoroutines();
        RevertSpeed();
        Destroy(gameObject);
    }
}
