using UnityEngine;

/// <summary>
/// Lobby prototype leftover: only the owner type of NetworkSpaceshipBullet.
/// </summary>
public class NetworkSpaceship : MonoBehaviour
{
}
