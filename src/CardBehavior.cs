/*
 * Slides a card from its spawn point to finalPos over 0.15 seconds with its collider off, then
 * re-enables the collider and resets particle spawn position; a zero finalPos means no move.
 */
using UnityEngine;
using System.Collections;

public class CardBehavior : MonoBehaviour {

	private float initialTimer = .15f;
	public Vector3 finalPos = Vector3.zero;

	// Use this for initialization
	void Start () {
		if(finalPos == Vector3.zero)
		{
			return;
		}
		StartCoroutine(LerpToPosition(initialTimer, finalPos));
	}
	IEnumerator LerpToPosition(float time, Vector3 finalPos)
	{
		this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		float elapsedTime = 0;
		Vector3 oPos = transform.position;
		while(elapsedTime < time)
		{
			elapsedTime += Time.deltaTime;
			// Lerp clamps t, so an overshooting final step still lands exactly on finalPos.
			transform.position = Vector3.Lerp(oPos, finalPos, elapsedTime/time);
			yield return new WaitForFixedUpdate();
		}
		transform.SendMessage("ResetParticleSpawnPosition");
		this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
	}
}
