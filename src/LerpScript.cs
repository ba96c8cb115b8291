using UnityEngine;
using System.Collections;

/// <summary>
/// Moves this object from where it stood at ResetLerp to an end point over lerpTime seconds. The
/// end point may be moved while the lerp runs, so the object homes in on a moving target.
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
        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;
            // Vector3.Lerp clamps, so the last step lands on the end point.
            transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime / lerpTime);
            yield return null;
        }
    }
}
