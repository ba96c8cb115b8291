/*
 * Cycles a prompt between two labels. It holds for 3.5 s, fades text and sprite out over 0.75 s,
 * flips the sprite and switches to Remap, then fades in and holds. It then fades out, unflips and
 * switches to Info, fades in, and starts again at state 0.
 */
using UnityEngine;

public class UI_InputPrompt : MonoBehaviour {

    int state = 0;

    float curTimer;
    float intervalTimer = 3.5f;
    float lerpTimer = 0.75f;

    [SerializeField]
    tk2dTextMesh text;
    [SerializeField]
    SpriteRenderer sprite;

    Color oColor = Color.black;

    void Update() {

        // curTimer is zeroed on each state change, so any time past the threshold is dropped
        // rather than carried over.
        curTimer += Time.deltaTime;

        switch(state) {
            case 0:
                if(curTimer > intervalTimer) {
                    curTimer = 0;
                    state++;
                }
                break;
            case 1:
                // Color.Lerp clamps t, so at 0.375 s the colours are halfway to clear, and past
                // 0.75 s they stay fully clear until the state changes.
                text.color = Color.Lerp(Color.black, Color.clear, curTimer / lerpTimer);
                sprite.color = Color.Lerp(Color.white, Color.clear, curTimer / lerpTimer);
                if(curTimer > lerpTimer) {
                    curTimer = 0;
                    // The text and flip change only while fully faded, so the switch is not
                    // visible.
                    sprite.flipY = true;
                    text.text = "Remap";
                    state++;
                }
                break;
            case 2:
                text.color = Color.Lerp(Color.clear, Color.black, curTimer / lerpTimer);
                sprite.color = Color.Lerp(Color.clear, Color.white, curTimer / lerpTimer);
                if(curTimer > lerpTimer) {
                    curTimer = 0;
                    state++;
                }
                break;
            case 3:
                if(curTimer > intervalTimer) {
                    curTimer = 0;
                    state++;
                }
                break;
            case 4:
                text.color = Color.Lerp(Color.black, Color.clear, curTimer / lerpTimer);
                sprite.color = Color.Lerp(Color.white, Color.clear, curTimer / lerpTimer);
                if(curTimer > lerpTimer) {
                    curTimer = 0;
                    sprite.flipY = false;
                    text.text = "Info";
                    state++;
                }
                break;
            case 5:
                text.color = Color.Lerp(Color.clear, Color.black, curTimer / lerpTimer);
                sprite.color = Color.Lerp(Color.clear, Color.white, curTimer / lerpTimer);
                if(curTimer > lerpTimer) {
                    curTimer = 0;
                    state = 0;
                }
                break;
        }
    }
}
