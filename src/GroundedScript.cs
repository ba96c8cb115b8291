using UnityEngine;

public class GroundedScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
		
	/// <summary>
	/// Any trigger overlap counts as ground for the parent AimScript.
	/// </summary>
	void OnTriggerEnter2D () {
		gameObject.GetComponentInParent<AimScript>().isGrounded = true;
		print("TRUE");
	}

	/// <summary>
	/// Cleared on any exit, without counting the overlaps that remain.
	/// </summary>
	void OnTriggerExit2D () {
		gameObject.GetComponentInParent<AimScript>().isGrounded = false;
		print("FALSE");
	}

	// Update is called once per frame
	void Update () {
		
	}
}
