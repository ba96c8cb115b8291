using System.Collections;
using UnityEngine;

/// <summary>
/// Hides and shows this object's sprite, and fades it out with a flicker.
/// </summary>
public class FlickerScript : MonoBehaviour {

    [SerializeField] float FadeTime = 2f;
    [SerializeField] float FlickerRate = 0.1f;

    bool Flickering;

    public void TurnOffSprite()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void TurnOnSprite()
    {
        GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Every FlickerRate seconds the sprite's alpha switches between clear and a level that falls
    /// from its starting alpha to zero over FadeTime; it ends clear. Callers may start it every
    /// frame: only the first start runs.
    /// </summary>
    public IEnumerator FlickerAway()
    {
        if (Flickering)
        {
            yield break;
        }
        Flickering = true;
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        Color color = sprite.color;
        float startAlpha = color.a;
        bool shown = false;
        for (float time = 0; time < FadeTime; time += FlickerRate)
        {
            color.a = shown ? startAlpha * (1 - time / FadeTime) : 0;
            sprite.color = color;
            shown = !shown;
            yield return new WaitForSeconds(FlickerRate);
        }
        color.a = 0;
        sprite.color = color;
    }
}
