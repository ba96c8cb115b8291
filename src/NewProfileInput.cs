/*
 * Lets one gamepad enter a four-letter profile name. A cursor index runs from 0 to 5: 0 is the
 * back button, 1 to 4 are the letter slots and 5 is confirm, and moving left or right wraps around
 * the ends. Update turns the stick and the A/B buttons into edge-triggered actions. A steps
 * forward from a letter, leaves at back and saves at confirm, while B leaves. Holding up or down
 * on a letter repeats the step after a delay counted in frames, and dad receives HideNewProfile
 * and SaveNewProfile.
 */
using UnityEngine;
using XInputDotNetPure; // Required in C#

public class NewProfileInput : MonoBehaviour {

    public int pid;
    public PlayerIndex playerID;
    public LetterSelection[] letterSelectObjects;
    public GameObject npBackButton;
    public GameObject npConfirmButton;
    /// <summary>
    /// Starts on the first letter slot, which Start highlights to match, and Reset puts it back
    /// there.
    /// </summary>
    int selectedObjIndex = 1;

    GamePadState prevState;
    GamePadState curState;
    
    bool actionPressed = false;
    bool cancelPressed = false;
    
    Vector3 moveLastFrame;

    public ProfileInterface dad;

    /// <summary>
    /// With up held on a letter, the crossing frame steps at once. The count then reaches 11 on the
    /// eleventh held frame and steps, drops to 6, and after that steps again every 5 frames.
    /// </summary>
    int curWaitFrames = 0;
    int intermediateFrames = 6;
    int holdWaitFrames = 10;

	// Use this for initialization
	void Start () {
        letterSelectObjects[0].SendMessage("Highlight");
        letterSelectObjects[1].HideArrows();
        letterSelectObjects[2].HideArrows();
        letterSelectObjects[3].HideArrows();
    }

    // A fresh reading each time the input shows, or the first Update compares with the all-Pressed
    // default state (taking A and B as released) or with the state from when it was last shown.
    void OnEnable () {
        curState = GamePad.GetState(playerID);
    }
	
	// Update is called once per frame
	void Update () {

        prevState = curState;
        curState = GamePad.GetState(playerID);

        // A acts when it goes down, as the cursor's A that opens this input does; B acts on release.
        actionPressed = curState.Buttons.A == ButtonState.Pressed && prevState.Buttons.A == ButtonState.Released;
        cancelPressed = curState.Buttons.B == ButtonState.Released && prevState.Buttons.B == ButtonState.Pressed;

        // Raw left-stick axes, each between -1 and 1, tested against a 0.5 threshold.
        var v2normalizedInput = new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y);

        if (actionPressed)
        {
            // A on a letter slot moves the cursor right, so from slot 4 it lands on confirm.
            if (0 < selectedObjIndex && selectedObjIndex < 5)
            {
                MoveRight();
            }
            if (selectedObjIndex == 0)
            {
                dad.HideNewProfile();
            }
            if (selectedObjIndex == 5)
            {
                string letters = letterSelectObjects[0].GetChar() + letterSelectObjects[1].GetChar() +
                                 letterSelectObjects[2].GetChar() + letterSelectObjects[3].GetChar();
                // Joins the four slot characters in order to form the name.
                dad.SaveNewProfile(letters);
            }
        }

        if (cancelPressed)
        {
            dad.HideNewProfile();
        }

        // down was previously false
        if (v2normalizedInput.x < -0.5f &&
            moveLastFrame.x >= -0.5f)
        {
            // Left and right move once per crossing of the 0.5 threshold and do not repeat while
            // held.
            MoveLeft();
        }
        if (v2normalizedInput.x > 0.5f &&
            moveLastFrame.x <= 0.5f)
        {
            MoveRight();
        }

        // down was previously false
        if (v2normalizedInput.y > 0.5f &&
            moveLastFrame.y < 0.5f &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {   
            // Slot numbers 1 to 4 map to array entries 0 to 3.
            letterSelectObjects[selectedObjIndex - 1].MoveSelectionUp();
        }

        if (v2normalizedInput.y < -0.5f &&
            moveLastFrame.y > -0.5f &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {
            letterSelectObjects[selectedObjIndex - 1].MoveSelectionDown();
        }

        // was held
        if (v2normalizedInput.y > 0.5f &&
            moveLastFrame.y > 0.5f &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {
            // Counts only frames where the stick stays up after the first crossing, and only on
            // letter slots.
            curWaitFrames++;
        }

        if (v2normalizedInput.y < -0.5f &&
            moveLastFrame.y < -0.5f &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {
            curWaitFrames++;
        }

        if (v2normalizedInput.y > 0.5f &&
            moveLastFrame.y > 0.5f &&
            curWaitFrames > holdWaitFrames &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {
            letterSelectObjects[selectedObjIndex - 1].MoveSelectionUp();
            // Resetting to intermediateFrames rather than 0 makes later repeats come 5 frames
            // apart instead of 11.
            curWaitFrames = intermediateFrames;
        }

        if (v2normalizedInput.y < -0.5f &&
            moveLastFrame.y < -0.5f &&
            curWaitFrames > holdWaitFrames &&
            0 < selectedObjIndex &&
            selectedObjIndex < 5)
        {
            letterSelectObjects[selectedObjIndex - 1].MoveSelectionDown();
            curWaitFrames = intermediateFrames;
        }

        if (v2normalizedInput.y < 0.5f &&
            v2normalizedInput.y > -0.5f)
        {
            // Back in the dead zone, the hold count starts over.
            curWaitFrames = 0;
        }

        // Kept so the next frame's checks can tell a new crossing from a held stick.
        moveLastFrame = v2normalizedInput;
    }

    void UnselectAll()
    {
        npBackButton.SendMessage("Unhighlight");
        letterSelectObjects[0].HideArrows();
        letterSelectObjects[1].HideArrows();
        letterSelectObjects[2].HideArrows();
        letterSelectObjects[3].HideArrows();
        letterSelectObjects[0].SendMessage("Unhighlight");
        letterSelectObjects[1].SendMessage("Unhighlight");
        letterSelectObjects[2].SendMessage("Unhighlight");
        letterSelectObjects[3].SendMessage("Unhighlight");
        npConfirmButton.SendMessage("Unhighlight");
    }

    /// <summary>
    /// Clears every highlight and arrow, steps the cursor left (0 wraps to 5) and highlights only
    /// the new target. Letter slots also get their arrows.
    /// </summary>
    void MoveLeft()
    {
        UnselectAll();
        if ((selectedObjIndex - 1) < 0)
        {
            selectedObjIndex = 5;
        }
        else
        {
            selectedObjIndex--;
        }

        switch (selectedObjIndex)
        {
            case 0:
                npBackButton.SendMessage("Highlight");
                break;
            case 1:
                letterSelectObjects[0].SendMessage("Highlight");
                letterSelectObjects[0].ShowArrows();
                break;
            case 2:
                letterSelectObjects[1].SendMessage("Highlight");
                letterSelectObjects[1].ShowArrows();
                break;
            case 3:
                letterSelectObjects[2].SendMessage("Highlight");
                letterSelectObjects[2].ShowArrows();
                break;
            case 4:
                letterSelectObjects[3].SendMessage("Highlight");
                letterSelectObjects[3].ShowArrows();
                break;
            case 5:
                npConfirmButton.SendMessage("Highlight");
                break;
        }
    }
    /// <summary>
    /// Mirror of MoveLeft, where 5 wraps to 0.
    /// </summary>
    void MoveRight()
    {
        UnselectAll();
        if ((selectedObjIndex + 1) > 5)
        {
            selectedObjIndex = 0;
        }
        else
        {
            selectedObjIndex++;
        }

        switch (selectedObjIndex)
        {
            case 0:
                npBackButton.SendMessage("Highlight");
                break;
            case 1:
                letterSelectObjects[0].SendMessage("Highlight");
                letterSelectObjects[0].ShowArrows();
                break;
            case 2:
                letterSelectObjects[1].SendMessage("Highlight");
                letterSelectObjects[1].ShowArrows();
                break;
            case 3:
                letterSelectObjects[2].SendMessage("Highlight");
                letterSelectObjects[2].ShowArrows();
                break;
            case 4:
                letterSelectObjects[3].SendMessage("Highlight");
                letterSelectObjects[3].ShowArrows();
                break;
            case 5:
                npConfirmButton.SendMessage("Highlight");
                break;
        }
    }

    /// <summary>
    /// Puts all four slots on letter entry 10 and the cursor back on the first slot.
    /// </summary>
    public void Reset()
    {
        UnselectAll();

        letterSelectObjects[0].SendMessage("Highlight");
        letterSelectObjects[0].SetLetter(10);
        letterSelectObjects[1].SetLetter(10);
        letterSelectObjects[2].SetLetter(10);
        letterSelectObjects[3].SetLetter(10);
        selectedObjIndex = 1;
    }
}
