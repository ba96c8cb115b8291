/*
 * Base class for per-character special movement whose virtual methods do nothing; Start caches the
 * CharacterController2D1 and KOpController from the same GameObject for subclasses, so both stay
 * null until Start runs.
 */
using UnityEngine;

public class SpecialMovement : MonoBehaviour {
	[HideInInspector]
	public bool MoveActivated;

	public int specialMoveCharge = 1;
	public int specialMoveChargeMax = 1;

	protected CharacterController2D1 _controller;
	protected KOpController _pcon;

	void Start() {
		_controller = GetComponent<CharacterController2D1> ();
		_pcon = GetComponent<KOpController> ();
	}

	public virtual Vector3 ActivateSpecial(Vector3 velocity) {
		return velocity;
	}

	public virtual void ShowIndicator(float frac) {

	}

	public virtual void HideIndicator() {

	}

	public virtual void Cleanup() {

	}
}
