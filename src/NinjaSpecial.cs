/*
 * Drives the ninja's teleport special: ActivateSpecial runs a cooldown timer, watches for either a
 * special-button release or a long jump hold, and when one fires it spends a charge and starts
 * nTeleport. ShowIndicator and HideIndicator manage one reused silhouette object that marks the
 * landing spot, and Cleanup destroys it. nTeleport hides the meshes, waits, then shifts the player
 * by the stick direction scaled by tpMultiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NinjaSpecial : SpecialMovement {
	public float tpCooldown = 2.15f;
	public float tpMultiplier = 1.25f;

	/// <summary>
	/// Starts equal to tpCooldown, so the first call with a positive deltaTime already exceeds it
	/// and the teleport is ready at once.
	/// </summary>
	private float tpTime = 2.15f;
	private int tpHeldFrames = 20;

	private bool tpReady;
	private int tpCurrHeldFrames = 0;

	private GameObject shadowClone;
	
	public override Vector3 ActivateSpecial(Vector3 velocity) {
		if (_controller.isGrounded) {
			specialMoveCharge = specialMoveChargeMax;
		}
		tpTime += Time.deltaTime;
		if (tpTime > tpCooldown) {
			tpReady = true;
		}
		if (_pcon.specialMovePressed && tpReady && specialMoveCharge > 0) {
			ShowIndicator (1.0f);
		}
		// Counts consecutive calls with jump held, not counting the press itself; with
		// tpHeldFrames at 20, the indicator appears on the 21st call.
		if(!_pcon.jumpPressed && _pcon.jumpHeld && specialMoveCharge > 0 && tpReady) {
			tpCurrHeldFrames++;
			if(tpCurrHeldFrames > tpHeldFrames) {
				ShowIndicator (1.0f);
			}
		} else if(!_pcon.jumpHeld) {
			if (!_pcon.specialMovePressed) {
				HideIndicator ();
			}
			// Fires when a long hold is let go, or on a special-button release while charge
			// remains.
			if((tpCurrHeldFrames > tpHeldFrames && tpReady) || (_pcon.specialMoveReleased && specialMoveCharge > 0 && tpReady)) {
				if (_pcon.sliding) {
					_pcon.sliding = false;
				}
				float animationTime = 0.125f;
				// Uses the stick direction, or straight up when the stick is centred; for example,
				// stick (1, 1) normalizes to about (0.707, 0.707) and moves the player about
				// (0.88, 0.88).
				Vector3 tlVec = new Vector3(_pcon.curState.ThumbSticks.Left.X, _pcon.curState.ThumbSticks.Left.Y, 0);
				if (tlVec == Vector3.zero) {
					tlVec = Vector3.up;
				}
				tlVec.Normalize();
				HideIndicator ();
				_pcon.TKFM_comp.stopLooping3DAction (ELDATO.playerAction.chargeSpecJump);
				_pcon.TKFM_comp.play3DAction (ELDATO.playerAction.specJump);
				if (_pcon.TKFM_vo) {
					_pcon.TKFM_vo.playVO (ELDATO.voCharLine.jump);
				}
				StartCoroutine(nTeleport(animationTime, tlVec * tpMultiplier));
				specialMoveCharge--;
				tpReady = false;
				// Restarts the cooldown, so tpTime must climb past tpCooldown again before the
				// next teleport.
				tpTime = 0;	
			}
			// Any call without jump held clears the hold count, so a hold must be unbroken to
			// count.
			tpCurrHeldFrames = 0;
		}
		return velocity;
	}

	public override void ShowIndicator(float frac) {
		Vector3 tlVec = new Vector3(_pcon.curState.ThumbSticks.Left.X, _pcon.curState.ThumbSticks.Left.Y, 0);
		if (frac > 1.0f) {
			frac = 1.0f;
		}
		if(tlVec == Vector3.zero) {
			tlVec = Vector3.up;
		}
		tlVec.Normalize();
		tlVec *= tpMultiplier;
		// The first call only spawns the silhouette; the LineRenderer is enabled and positioned
		// only on later calls.
		if (shadowClone == null) {
			shadowClone = Instantiate (Resources.Load ("UI/UI_NinjaSilhouette"), transform.position + tlVec * frac, Quaternion.identity) as GameObject;
		} else {
			shadowClone.SetActive (true);
			shadowClone.transform.position = transform.position + tlVec * frac;
			if (shadowClone.GetComponent<LineRenderer> () != null) {
				LineRenderer shadowLine = shadowClone.GetComponent<LineRenderer> ();
				shadowLine.enabled = true;
				shadowLine.SetPosition (0, transform.position + Vector3.back * 5);
				shadowLine.SetPosition (1, shadowClone.transform.position + Vector3.back * 5);
			}
		}
	}

	public override void HideIndicator() {
		if (!shadowClone) {
			return;
		}
		if (shadowClone.GetComponent<LineRenderer> () != null) {
			LineRenderer shadowLine = shadowClone.GetComponent<LineRenderer> ();
			shadowLine.enabled = false;
		}
		if(shadowClone != null)
			shadowClone.SetActive (false);
	}

	IEnumerator nTeleport(float time, Vector3 vec) {
		_pcon.teleporting = true;
		StartCoroutine (_pcon.freezeControls (time));
		StartCoroutine(_pcon.changeGravityScale(time, 0f));
		Instantiate (Resources.Load ("Ninja_SmokeExplosion"), transform.position, new Quaternion (0, 0, 0, 0));
		float randomdrop = UnityEngine.Random.value;
		// Random.value lies in [0, 1], so Ninja_Dynomite spawns on about 6% of teleports and
		// Ninja_Kawarimi otherwise.
		if(randomdrop >= 0.06) {
			Instantiate (Resources.Load ("Ninja_Kawarimi"), transform.position, new Quaternion (0, 0, 0, 0));
		} else {
			GameObject bomb = Instantiate (Resources.Load ("Ninja_Dynomite"), transform.position, new Quaternion (0, 0, 0, 0)) as GameObject;
			bomb.GetComponent<Projectile>()._user = gameObject;
			bomb.GetComponent<Projectile>()._weapon = gameObject.GetComponentInChildren<Weapon> ();
			bomb.GetComponent<Projectile>().CollectorToReportTo = Instantiate (bomb.GetComponent<Projectile>()._weapon.CollectorToSpawn);
			SteamCheeves.instance.Cheeve_Bomb = true;
		}
		foreach (MeshRenderer i in transform.GetChild(0).GetComponentsInChildren<MeshRenderer>()) {
			i.enabled = false;
		}
		yield return new WaitForSeconds (time);
		foreach (MeshRenderer i in transform.GetChild(0).GetComponentsInChildren<MeshRenderer>()) {
			i.enabled = true;
		}
		// The player moves only after the wait, and then a small upward velocity is set.
		transform.position += vec;
		_controller.velocity.y = 2.5f;
		Instantiate (Resources.Load ("Ninja_SmokeExplosion"), transform.position, new Quaternion (0, 0, 0, 0));
		_pcon.teleporting = false;
	}

	public override void Cleanup() {
		if (shadowClone) {
			Destroy (shadowClone.gameObject);
		}
	}
}
