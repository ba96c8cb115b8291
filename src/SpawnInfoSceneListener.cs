/*
 * Holds a GlobalData and a CameraController field; its Awake does nothing.
 */
using UnityEngine;

public class SpawnInfoSceneListener : MonoBehaviour {

    [SerializeField] GlobalData gm;
    CameraController cc;

    void Awake() {

    }
}
