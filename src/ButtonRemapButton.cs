/*
 * A selectable cell in a per-player controller remapping screen. Cursors of the matching player
 * hover it through trigger callbacks, and CallButton acts on it by id. The chosen mode
 * (rebindActive or rebindScheme) then makes Update read that player's gamepad to cycle options
 * with the left stick, commit with A or cancel with B. Commits and resets go through
 * remapper.profile, while the remapper locks the cursor and shows arrows during editing and
 * unlocks afterwards. Action buttons index the profile's arrays by id and show the matching entry
 * of ButtonOptions.
 */
using UnityEngine;

public class ButtonRemapButton : MonoBehaviour
{
    public int playerID = -1; // set in remapper component, used to determine which cursors should have a say in this
    public ButtonID id;
    public ButtonAction option;
    ButtonAction prevOption;
    public CharacterSelectController cscontroller;
    public ButtonRemapper remapper;
    /// <summary>
    /// Display names indexed by (int)option, so their order has to match ButtonAction's values; the
    /// stick cycling in Update wraps at this array's length.
    /// </summary>
    string[] ButtonOptions;
    /// <summary>
    /// Entry 0 is shown for Standard and entry 1 for Simple while toggling schemes.
    /// </summary>
    string[] SchemeOptions;
    public XInputDotNetPure.PlayerIndex pid;
    XInputDotNetPure.GamePadState curState;
    XInputDotNetPure.GamePadState prevState;

    /// <summary>
    /// Set by CallButton and cleared by Update on confirm or cancel; while set, Update reads this
    /// player's gamepad for this button.
    /// </summary>
    bool rebindActive = false;
    bool rebindScheme = false;

    // color changes
    public SpriteRenderer sprite; // sprite to colorize
    public Color highlightColor; // color to change highlighted scroll cells
    float colorInterpTime = 0.5f; // how long it takes to change colors
    public tk2dTextMesh text; // text component connected to this
    
    // audio
	public static audio_UiManager audio_uiInst;
    public TKFM.audioUI audio_uiHover;

    // cursor checks
    bool isDown;
    bool isHover;
    public bool StandardButton = true;
    int collidingCursors = 0;
    float cTimer = 0;

    void Awake()
    {
        ButtonOptions = new string[7];
        ButtonOptions[0] = "Shoot";
        ButtonOptions[1] = "Jump";
        ButtonOptions[2] = "Slide";
        ButtonOptions[3] = "Ultimate";
        ButtonOptions[4] = "Manuever";
        ButtonOptions[5] = "Pickup";
        ButtonOptions[6] = "None";
        SchemeOptions = new string[2];
        SchemeOptions[0] = "Standard";
        SchemeOptions[1] = "Simple";
        // Snapshot used by B to cancel; CallButton refreshes it each time action rebinding starts.
        prevOption = option;

        if (audio_uiInst == null)
        {
            audio_uiInst = GameObject.FindObjectOfType<audio_UiManager>();
        }
    }

    public void ResetButtonDisplay()
    {
        // Only ids below 10 are action slots that index the profile arrays, and StandardButton
        // picks the standard or simple mapping array.
        if ((int)id < 10)
        {
            if (StandardButton == false)
            {
                option = remapper.profile.playerActionSimple[(int)id];
            }
            else
            {
                option = remapper.profile.playerActions[(int)id];
            }
            text.text = ButtonOptions[(int)option];
        }
    }

    void Update()
    {
        // Keeping last frame's state makes aState and bState true only on the frame a button goes
        // from released to pressed, so a held button is not read again on later frames.
        prevState = curState;
        curState = XInputDotNetPure.GamePad.GetState(pid);
        bool aState = curState.Buttons.A == XInputDotNetPure.ButtonState.Pressed && prevState.Buttons.A == XInputDotNetPure.ButtonState.Released;
        bool bState = curState.Buttons.B == XInputDotNetPure.ButtonState.Pressed && prevState.Buttons.B == XInputDotNetPure.ButtonState.Released;
        if ((int)id < 10)
        {
            // Relabeled every frame so the text follows option as it changes during rebinding.
            text.text = ButtonOptions[(int)option];
        }
        // set color depending on mouse hover
        if (isHover)
            sprite.color = highlightColor;
        else
            sprite.color = Color.white;

        // control button schemes
        if (rebindScheme)
        {
	        // A confirms the shown scheme: Standard clears profile.singleAxis and Simple sets it,
	        // then the scheme info and arrows are hidden, the cursor is unlocked and that scheme's
	        // buttons are shown; returning skips the stick checks for this frame.
	        if(aState)
	        {
		        if(id == ButtonID.Standard)
		        {
			        remapper.profile.singleAxis = false;
					remapper.HideControlSchemeInfo();
					remapper.HideArrows();
					remapper.UnlockCursor();
					remapper.ShowStandardButtons();
					rebindScheme = false;
					return;
		        }
		        else if(id == ButtonID.Simple)
		        {
			        remapper.profile.singleAxis = true;
					remapper.HideControlSchemeInfo();
					remapper.HideArrows();
					remapper.UnlockCursor();
					remapper.ShowSimpleButtons();
					rebindScheme = false;
					return;
		        }
	        }
	        // With only two schemes, pushing up or down both toggle id between Standard and
	        // Simple, and only the arrow animation differs; requiring the previous frame to be
	        // under the 0.5 threshold allows one toggle per push.
	        if(curState.ThumbSticks.Left.Y >= 0.5f)
		    {
		        if(prevState.ThumbSticks.Left.Y < 0.5f)
			    {
				    if(id == ButtonID.Standard)
				    {		
					    id = ButtonID.Simple;
					    text.text = SchemeOptions[1];
				    }
				    else
				    {
					    id = ButtonID.Standard;
					    text.text = SchemeOptions[0];
				    }
				    remapper.activeArrow.SendMessage("AnimateUp");
			    }
		    }
		    if(curState.ThumbSticks.Left.Y <= -0.5f)
		    {
		        if(prevState.ThumbSticks.Left.Y > -0.5f)
			    {
				    if(id == ButtonID.Standard)
				    {		
					    id = ButtonID.Simple;
					    text.text = SchemeOptions[1];
				    }
				    else
				    {
					    id = ButtonID.Standard;
					    text.text = SchemeOptions[0];
				    }
				    remapper.activeArrow.SendMessage("AnimateDown");
			    }
		    }
        }
        else if (rebindActive)
        {
	        if (aState)
	        {
	        	// A stores the option currently shown into the profile slot for this id.
	        	remapper.profile.SetInputAction((int)id, option, StandardButton);
                remapper.HideArrows();
                remapper.UnlockCursor();
				rebindActive = false;
                return;
		    }
		    // B restores prevOption on screen and writes it back to the profile as well.
		    if (bState)
		    {
		    	text.text = ButtonOptions[(int)prevOption];
			    option = prevOption;
			    remapper.profile.SetInputAction((int)id, prevOption, StandardButton);
			    remapper.HideArrows();
			    remapper.UnlockCursor();
			    rebindActive = false;
		    	return;
		    }
		    if(curState.ThumbSticks.Left.Y >= 0.5f)
		    {
		        if(prevState.ThumbSticks.Left.Y < 0.5f)
			    {
				    // Up steps to the previous action, wrapping from index 0 to None; e.g. option
				    // 2 becomes 1.
				    if((int)option - 1 < 0)
				    {
					    option = ButtonAction.None;
				    }
				    else
				    {
					    option = (ButtonAction)((int)option - 1);
				    }
				    remapper.activeArrow.SendMessage("AnimateUp");
				    text.text = ButtonOptions[(int)option];
			    }
		    }
		    if(curState.ThumbSticks.Left.Y <= -0.5f)
		    {
		        if(prevState.ThumbSticks.Left.Y > -0.5f)
			    {
				    // Down steps to the next action and wraps to Attack once the next index would
				    // reach ButtonOptions.Length (7); e.g. option 5 becomes 6, while option 6
				    // wraps.
				    if((int)option + 1 >= ButtonOptions.Length)
				    {
					    option = ButtonAction.Attack;
				    }
				    else
				    {
					    option = (ButtonAction)((int)option + 1);
				    }
				    remapper.activeArrow.SendMessage("AnimateDown");
				    text.text = ButtonOptions[(int)option];
			    }
		    }
        }
    }


    void OnTriggerEnter(Collider other)
    {
        // Only a PlayerCursor whose pid matches playerID counts; other players' cursors are
        // ignored here and in the stay and exit handlers.
        if (other.GetComponent<PlayerCursor>())
        {
            if (other.GetComponent<PlayerCursor>().pid != playerID)
            {
                return;
            }
            if (audio_uiHover != TKFM.audioUI.none)
            {
                audio_uiInst.playUI(audio_uiHover);
            }

            // Counts overlapping matching cursors; ResetColliding sets it back to zero.
            collidingCursors++;
            // isDown mirrors whether the cursor holds its action button, and OnTriggerStay keeps
            // refreshing it on every physics step.
            if (other.GetComponent<PlayerCursor>().actionPressed)
            {
                isDown = true;
            }
            else
            {
                isDown = false;
            }
            isHover = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            if (other.GetComponent<PlayerCursor>().pid != playerID)
            {
                return;
            }
            isHover = true;
            if (other.GetComponent<PlayerCursor>().actionPressed)
            {
                isDown = true;
            }
            else
            {
                isDown = false;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            if (other.GetComponent<PlayerCursor>().pid != playerID)
            {
                return;
            }
            collidingCursors--;
            // Leaving clears hover, which Update turns back into a white sprite.
            isHover = false;
            isDown = false;
        }
    }
	/// <summary>
	/// Ignores presses from other players. Confirm closes the remapper, Default restores the
	/// profile defaults and relabels this player's buttons, Standard and Simple open scheme
	/// selection, and any other id starts action rebinding; both editing modes lock the cursor and
	/// show arrows at this button until Update ends them.
	/// </summary>
	public void CallButton(int _playerID)
	{
	    if (_playerID != playerID)
	    {
	        return;
	    }

		switch(id)
		{
			case ButtonID.Confirm:
				remapper.HideRemapper(true);
				isHover = false;
				isDown = false;
				break;
			case ButtonID.Default:
				remapper.profile.SetDefault(StandardButton);
				ResetAllButtons();
				break;
			case ButtonID.Standard:
				remapper.ShowControlSchemeInfo();
				remapper.LockCursor();
				remapper.ShowArrows(this.transform.position);
				rebindScheme = true;
			break;
			case ButtonID.Simple:
				remapper.ShowControlSchemeInfo();
				remapper.LockCursor();
				remapper.ShowArrows(this.transform.position);
				rebindScheme = true;
			break;
			default:
				// reassign option
				remapper.LockCursor();
				remapper.ShowArrows(this.transform.position);
				rebindActive = true;
                // Saved so B in Update can restore the value held before editing.
                prevOption = option;
			break;
		}
	}
	/// <summary>
	/// Refreshes every ButtonRemapButton of this player from this button's remapper.profile rather
	/// than each button's own remapper, using the same below-10 and StandardButton rules as
	/// ResetButtonDisplay.
	/// </summary>
	void ResetAllButtons() {
		ButtonRemapButton[] remapButtons = GameObject.FindObjectsOfType<ButtonRemapButton> (); // needed for definite list
		foreach (ButtonRemapButton button in remapButtons)
		{
		    if (playerID != button.playerID) continue;
			if((int)button.id < 10)
			{
				if(button.StandardButton == false)
				{
					button.option = remapper.profile.playerActionSimple[(int)button.id];
				}
				else
				{
					button.option = remapper.profile.playerActions[(int)button.id];
				}
				button.text.text = ButtonOptions[(int)button.option];
			}
		}
	}
	public void ResetColliding()
	{
		collidingCursors = 0;
	}
}
