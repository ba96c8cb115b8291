using UnityEngine;

/// <summary>
/// This character has no special movement, and the class does not derive from SpecialMovement.
/// </summary>
public class JudaiSpecial : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
