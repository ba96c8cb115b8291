using UnityEngine;

/// <summary>
/// Something a beam can strike that is neither a block nor a player. The strike uses up one of the
/// beam's hits, and the deflector itself shrugs the damage off.
/// </summary>
public class Deflector : MonoBehaviour {

    private void OnTakeDamage(DamagePacket packet) {

    }
}
