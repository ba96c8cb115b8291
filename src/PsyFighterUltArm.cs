/*
 * Hides its sprite through FlickerScript on start, then copies Target's rotation every frame.
 */
using UnityEngine;

public class PsyFighterUltArm : MonoBehaviour {

    [SerializeField]
    Transform Target;

	void Start () {
        this.gameObject.GetComponent<FlickerScript>().TurnOffSprite();
	}

	void Update () {
        transform.rotation = Target.transform.rotation;
	}
}
