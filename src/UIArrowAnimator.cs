/*
 * Pulses the up or down arrow on request: over 0.25 s it grows to 1.33 times the stored scale and
 * shifts from white to activeColor, then snaps back.
 */
using UnityEngine;
using ELDATO;
using System.Collections;

public class UIArrowAnimator : MonoBehaviour {
	[SerializeField]
	GameObject upArrow;
	[SerializeField]
	GameObject downArrow;

	[SerializeField]
	Color activeColor;

	Vector3 oScale;
	Color oColor;

	public void Awake() {
		// Both arrows are scaled from, and reset to, the up arrow's starting scale.
		oScale = upArrow.transform.localScale;
		oColor = Color.white;
	}

	public void AnimateUp() {
		StartCoroutine(AnimateArrow(0.25f, upArrow));
	}

	public void AnimateDown() {
		StartCoroutine(AnimateArrow(0.25f, downArrow));
	}

	IEnumerator AnimateArrow(float time, GameObject arrow, int direction = 0) {
		Transform tArrow = arrow.transform;
		SpriteRenderer sArrow = arrow.GetComponent<SpriteRenderer>();
		
		float elapsedTime = 0;

		while(elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;

			tArrow.localScale = Vector3.Lerp(oScale, oScale * 1.33f, elapsedTime / time);
			sArrow.color = Color.Lerp(oColor, activeColor, elapsedTime / time);
            // Each step adds fixedDeltaTime and waits for a FixedUpdate, so the pulse length
            // follows physics steps.
            yield return new WaitForFixedUpdate();
        }

        tArrow.localScale = oScale;
        sArrow.color = oColor;
	}
}
