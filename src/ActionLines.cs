/*
 * Plays a short entry and exit effect on a UI Image: on Awake the image shrinks from scale 3 to 1
 * over 0.2 seconds, and FadeOut fades its color from white to clear, then destroys the whole
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ActionLines : MonoBehaviour {

	[SerializeField] Image lines;

	// Use this for initialization
	void Awake () {

		StartCoroutine(this.ScaleDownLines(0.2f));

	}

	public void FadeOut(float time) {
		StartCoroutine(this.FadeOutLines(time));
	}

	IEnumerator ScaleDownLines(float time) {

		float elapsedTime = 0;

		RectTransform rt = lines.GetComponent<RectTransform>();

		Vector3 startSize = new Vector3(3, 3, 1);
		Vector3 endSize = new Vector3(1, 1, 1);
		// Vector3.Lerp clamps t at 1, so the last step lands exactly on the end scale even when
		// elapsedTime overshoots time; the fade loop below ends on clear in the same way.
		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			rt.localScale = (Vector3.Lerp (startSize, endSize, (elapsedTime / time)));
			yield return null;
		}
	}

	IEnumerator FadeOutLines(float time) {
		float elapsedTime = 0;

		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			lines.color = Color.Lerp (Color.white, Color.clear, (elapsedTime / time));
			yield return null;
		}
		Destroy(this.gameObject);
	}
}
