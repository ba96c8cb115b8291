using UnityEngine;
using System.Collections;

/// <summary>
/// Moves this object from where it stood at ResetLerp to an end point over lerpTime seconds, then
/// keeps it on the end point. The end point may be moved at any time, so the object homes in on a
/// moving target and then follows it, until StopAllCoroutines or its destruction.
/// </summary>
public class LerpScript : MonoBehaviour
{
    [SerializeField] float lerpTime = 0.4f;

    Vector3 startPosition;
    Vector3 endPosition;
    float elapsedTime;

    public void ResetLerp()
    {
        startPosition = transform.position;
        elapsedTime = 0;
    }

    public void SetNewEndPosition(Vector3 pos)
    {
        endPosition = pos;
    }

    public void LerpToPosition()
    {
        StartCoroutine(Lerp());
    }

    IEnumerator Lerp()
    {
        while (true)
        {
            elapsedTime += Time.deltaTime;
            // Vector3.Lerp clamps, so once lerpTime has passed this sits on the end point.
            transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime / lerpTime);
            yield return null;
        }
    }
}
