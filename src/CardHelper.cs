using UnityEngine;

/// <summary>
/// The card that follows its owner while the card special is ready: shown on CardReady, hidden on
/// CardUsed.
/// </summary>
public class CardHelper : MonoBehaviour {

    GameObject owner;

    void SetOwner(GameObject _owner)
    {
        owner = _owner;
    }

    void LateUpdate()
    {
        if (owner)
        {
            transform.position = owner.transform.position;
        }
    }

    void CardReady()
    {
        SetShown(true);
    }

    void CardUsed()
    {
        SetShown(false);
    }

    // The renderers are switched rather than the object, so the helper still gets messages.
    void SetShown(bool _shown)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = _shown;
        }
    }
}
