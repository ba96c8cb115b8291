using UnityEngine;

/// <summary>
/// Carries a beam's projectile sprite from where it spawned to the beam's end over LerpTime
/// seconds, then removes it.
/// </summary>
public class MoveTowardsScript : MonoBehaviour {

    [SerializeField]
    float LerpTime = 0.1f;

    Vector3 StartPosition;
    Vector3 EndPosition;
    float ElapsedTime;
    bool Moving;

    public void SetLerpInfo(Vector3 _end)
    {
        StartPosition = transform.position;
        EndPosition = _end;
        ElapsedTime = 0;
        Moving = true;
    }

    void Update()
    {
        if (!Moving)
        {
            return;
        }
        ElapsedTime += Time.deltaTime;
        // Lerp clamps past 1, so the last step lands exactly on the end point.
        transform.position = Vector3.Lerp(StartPosition, EndPosition, ElapsedTime / LerpTime);
        if (ElapsedTime >= LerpTime)
        {
            Destroy(gameObject);
        }
    }
}
