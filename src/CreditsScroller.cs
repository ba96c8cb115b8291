/*
 * Scrolls the credits upward each frame by rate and wraps to resetPoint once the anchored y passes
 * capAnchor. The y captured in Awake is restored on disable.
 */
using UnityEngine;

public class CreditsScroller : MonoBehaviour {

    public RectTransform tform;
    public float origin;

    public float resetPoint = -1250f;
    public float capAnchor = 250;
    public float rate = 1.5f;
    void Awake()
    {
        origin = tform.anchoredPosition.y;
    }
    void Update()
    {
        // rate is applied per frame, not scaled by Time.deltaTime.
        tform.Translate(new Vector2( 0 , rate));

        if (tform.anchoredPosition.y > capAnchor)
        {
            tform.anchoredPosition = new Vector2( 0 , resetPoint);
        }
    }

    void OnDisable()
    {
        tform.anchoredPosition = new Vector2( 0 , origin);
    }
}
