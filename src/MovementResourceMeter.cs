using UnityEngine;

/// <summary>
/// Bar over a fighter showing what is left of a timed movement resource (jetpack fuel, hover
/// time). Fill is scaled in x to the share left.
/// </summary>
public class MovementResourceMeter : MonoBehaviour {

    public Transform Fill;

    void SetParent(KOpController _player)
    {
        transform.SetParent(_player.transform, false);
    }

    /// <summary>
    /// _used of _max seconds spent, e.g. 0.5 of 2 leaves the bar three quarters full.
    /// </summary>
    public void SetMeter(float _used, float _max)
    {
        float left = 1f - _used / _max;
        if (left < 0)
        {
            left = 0;
        }
        Fill.localScale = new Vector3(left, Fill.localScale.y, Fill.localScale.z);
    }

    void ShowMeter()
    {
        SetShown(true);
    }

    void HideMeter()
    {
        SetShown(false);
    }

    // The renderers are switched rather than the object, so the meter still gets messages.
    void SetShown(bool _shown)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = _shown;
        }
    }
}
