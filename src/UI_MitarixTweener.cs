/*
 * Coroutine that moves this RectTransform linearly from its current position to newPos over time
 * seconds, advancing once per fixed update.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_MitarixTweener : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator RectTween( Vector3 newPos, float time)
	{
		float elapsedTime = 0;
		Vector3 oPos = this.GetComponent<RectTransform> ().position;

		while(elapsedTime < time)
		{
			elapsedTime += Time.fixedDeltaTime;
			// The ratio can pass 1 on the last step; Vector3.Lerp clamps it, so the move ends
			// exactly at newPos.
			this.GetComponent<RectTransform>().position = Vector3.Lerp(oPos, newPos, elapsedTime/time);
			yield return new WaitForFixedUpdate();
		}
	}
}
