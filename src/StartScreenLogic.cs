/*
 * Waits on the title screen until any of four gamepads presses Start or A, then loads the MainMenu
 * scene through the scene's LevelLoader.
 */
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.SceneManagement;

public class StartScreenLogic : MonoBehaviour {

    GamePadState p1state, p2state, p3state, p4state,
                p1prevstate, p2prevstate, p3prevstate, p4prevstate;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // Copying the old states first makes each check fire only on the frame a button changes
        // from Released to Pressed, so holding a button does not request the load again every
        // frame.
        p1prevstate = p1state;
        p2prevstate = p2state;
        p3prevstate = p3state;
        p4prevstate = p4state;
        p1state = GamePad.GetState(PlayerIndex.One);
        p2state = GamePad.GetState(PlayerIndex.Two);
        p3state = GamePad.GetState(PlayerIndex.Three);
        p4state = GamePad.GetState(PlayerIndex.Four);

        if ((p1state.Buttons.Start == ButtonState.Pressed && p1prevstate.Buttons.Start == ButtonState.Released) ||
            (p2state.Buttons.Start == ButtonState.Pressed && p2prevstate.Buttons.Start == ButtonState.Released) ||
            (p3state.Buttons.Start == ButtonState.Pressed && p3prevstate.Buttons.Start == ButtonState.Released) ||
            (p4state.Buttons.Start == ButtonState.Pressed && p4prevstate.Buttons.Start == ButtonState.Released) ||
            //A buttons
            (p1state.Buttons.A == ButtonState.Pressed && p1prevstate.Buttons.A == ButtonState.Released) ||
            (p2state.Buttons.A == ButtonState.Pressed && p2prevstate.Buttons.A == ButtonState.Released) ||
            (p3state.Buttons.A == ButtonState.Pressed && p3prevstate.Buttons.A == ButtonState.Released) ||
            (p4state.Buttons.A == ButtonState.Pressed && p4prevstate.Buttons.A == ButtonState.Released)) {

            // The lookup runs only on the press frame, and a LevelLoader must be present in the
            // scene for this call to succeed.
            FindObjectOfType<LevelLoader>().LoadLevelByString("MainMenu");
        }
    }
}
