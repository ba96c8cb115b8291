/*
 * Launches a projectile along originalDirection at 200 times that vector's length per second, and
 * destroys it on any collision or after three seconds.
 */
using UnityEngine;

public class NetworkSpaceshipBullet : MonoBehaviour {
    public Vector3 originalDirection;
    public NetworkSpaceship owner;
	
	void Start () {
        Destroy(gameObject, 3.0f); //failsafe destroy
        GetComponent<Rigidbody>().velocity = originalDirection * 200.0f;
        transform.forward = originalDirection;
	}

    void OnCollisionEnter() {
        Destroy(gameObject);
    }
}
