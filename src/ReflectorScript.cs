/*
 * Holds a user reference and, once Destroy is called, removes its own GameObject after TimedLife
 * seconds; any damage message it receives does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReflectorScript : MonoBehaviour {
    public GameObject User;

    public float TimedLife;

    public void Destroy() {
        StartCoroutine(SelfDestruct(TimedLife));
    }

    private void OnTakeDamage(DamagePacket packet) {

    }

    private IEnumerator SelfDestruct(float _TimeDelay) {
        yield return new WaitForSeconds(_TimeDelay);
        Destroy(this.gameObject);
    }


}
