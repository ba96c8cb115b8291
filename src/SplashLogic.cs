/*
 * Steps through a row of logo objects on a timer, showing one at a time, and lets any of four
 * gamepads jump ahead with a fresh Start press. Each Update reads all pads, then either jumps the
 * index or moves it on when fTimer reaches fTimePerSwap, with SwapObjects hiding the previous logo
 * and showing the next. Once the index passes the last logo, both flags are set and the last logo
 * stays on screen.
 */
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.SceneManagement;

public class SplashLogic : MonoBehaviour {

    public GameObject[] Logos;
    public float fTimePerSwap;
    int iSwapPosition;
    float fTimer;
    public string LevelToLoad;

    bool SkipIntro;
    bool FirstIntroPassed;

    GamePadState p1state, p2state, p3state, p4state,
                p1prevstate, p2prevstate, p3prevstate, p4prevstate;

	// Use this for initialization
	void Awake() {
        // Time.deltaTime is scaled by timeScale, so a scene entered while the game is still paused
        // at 0 would never advance fTimer.
        Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	void Update() {
        // Previous states are copied before the new read, so a press counts only on the frame a
        // button goes from Released to Pressed, and holding Start does not retrigger.
        p1prevstate = p1state;
        p2prevstate = p2state;
        p3prevstate = p3state;
        p4prevstate = p4state;
        p1state = GamePad.GetState(PlayerIndex.One);
        p2state = GamePad.GetState(PlayerIndex.Two);
        p3state = GamePad.GetState(PlayerIndex.Three);
        p4state = GamePad.GetState(PlayerIndex.Four);

        // Reaching index 3 makes every later swap take 20 seconds, and the value is never
        // restored.
        if(iSwapPosition == 3) {
            fTimePerSwap = 20.0f;
        }
        if(FirstIntroPassed && !SkipIntro) {
            Logos[iSwapPosition].SetActive(false);
            Logos[Logos.Length - 1].SetActive(true);
            iSwapPosition = (Logos.Length - 1);
            SkipIntro = true;
        } else {
            if(!SkipIntro && iSwapPosition >= 1) {
                if((p1state.Buttons.Start == ButtonState.Pressed && p1prevstate.Buttons.Start == ButtonState.Released) ||
                (p2state.Buttons.Start == ButtonState.Pressed && p2prevstate.Buttons.Start == ButtonState.Released) ||
                (p3state.Buttons.Start == ButtonState.Pressed && p3prevstate.Buttons.Start == ButtonState.Released) ||
                (p4state.Buttons.Start == ButtonState.Pressed && p4prevstate.Buttons.Start == ButtonState.Released)) {
                    // With five logos, a press at index 1 or 2 jumps to index 3, the
                    // second-to-last, while a press at index 3 or later does nothing.
                    if(iSwapPosition < Logos.Length - 2) {
                        Logos[iSwapPosition].SetActive(false);
                        Logos[Logos.Length - 2].SetActive(true);
                        iSwapPosition = (Logos.Length - 2);
                        SkipIntro = true;
                        FirstIntroPassed = true;
                    }
                }
            }
            if(fTimer >= fTimePerSwap) {
                if(iSwapPosition < Logos.Length) {
                    iSwapPosition++;

                    if(iSwapPosition >= Logos.Length) {
                        SkipIntro = true;
                        FirstIntroPassed = true;
                        fTimer = 0.0f;
                        return;
                    } else {
                        SwapObjects(iSwapPosition);
                        fTimer = 0.0f;
                    }
                }
            }
            fTimer += Time.deltaTime;
        }
    }

    public void SwapObjects(int _SwapPosition) {
        Logos[_SwapPosition - 1].SetActive(false);
        Logos[_SwapPosition].SetActive(true);
    }
}
