using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The match camera (orthographic). Unless in manual mode, it glides each frame toward the box
/// around the fighters on its list, zoomed out far enough to show them all with some padding and
/// never closer than _minZoom. It glides from wherever it is, so the screen shake KOpController
/// adds to its position fades out on its own. Manual moves pan and zoom to a point over a given
/// time and keep the camera there until SetManualCamera(false).
/// </summary>
public class CameraController : MonoBehaviour
{
    public float _minZoom = 1.2f;
    [SerializeField] float padding = 0.5f;
    [SerializeField] float followSpeed = 4f;

    List<GameObject> targets = new List<GameObject>();
    bool manual;
    Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void AddObject(GameObject obj)
    {
        if (!targets.Contains(obj))
            targets.Add(obj);
    }

    void RemoveObject(GameObject obj)
    {
        targets.Remove(obj);
    }

    void ClearObjects()
    {
        targets.Clear();
    }

    /// <summary>
    /// Leaving manual mode drops any move still running, so tracking takes over at once.
    /// </summary>
    public void SetManualCamera(bool state)
    {
        manual = state;
        if (!state)
            StopAllCoroutines();
    }

    public bool InManualCamera()
    {
        return manual;
    }

    /// <summary>
    /// Runs on scaled time, like the round intro that uses it.
    /// </summary>
    public void ManualMoveCamera(Vector3 position, float zoom, float time)
    {
        manual = true;
        StopAllCoroutines();
        StartCoroutine(MoveTo(position, zoom, time, false));
    }

    /// <summary>
    /// Runs on unscaled time, since the special portrait freezes the game while it shows. Its one
    /// caller hands the camera back itself (releaseWhenDone false).
    /// </summary>
    public void SpecialPortraitMoveCamera(Vector3 position, float zoom, float time, bool releaseWhenDone)
    {
        manual = true;
        StopAllCoroutines();
        StartCoroutine(MoveTo(position, zoom, time, true));
    }

    IEnumerator MoveTo(Vector3 position, float zoom, float time, bool unscaled)
    {
        Vector3 from = transform.position;
        Vector3 to = new Vector3(position.x, position.y, from.z);
        float fromZoom = cam.orthographicSize;
        float elapsedTime = 0;

        while (elapsedTime < time)
        {
            elapsedTime += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            transform.position = Vector3.Lerp(from, to, elapsedTime / time);
            cam.orthographicSize = Mathf.Lerp(fromZoom, zoom, elapsedTime / time);
            yield return null;
        }
        transform.position = to;
        cam.orthographicSize = zoom;
    }

    /// <summary>
    /// Unscaled, so the camera also returns from a special portrait while the game is frozen.
    /// </summary>
    void LateUpdate()
    {
        if (manual)
            return;

        float left = float.MaxValue, bottom = float.MaxValue, right = float.MinValue, top = float.MinValue;
        foreach (GameObject target in targets)
        {
            if (target == null || !target.activeInHierarchy)
                continue;
            Vector3 p = target.transform.position;
            left = Mathf.Min(left, p.x);
            right = Mathf.Max(right, p.x);
            bottom = Mathf.Min(bottom, p.y);
            top = Mathf.Max(top, p.y);
        }
        if (right < left)
            return;

        Vector3 center = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, transform.position.z);
        float zoom = Mathf.Max(_minZoom, Mathf.Max((top - bottom) * 0.5f + padding, ((right - left) * 0.5f + padding) / cam.aspect));

        float t = Mathf.Min(1f, followSpeed * Time.unscaledDeltaTime);
        transform.position = Vector3.Lerp(transform.position, center, t);
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoom, t);
    }
}
