using UnityEngine;
using System.Collections.Generic;
using XInputDotNetPure;

/// <summary>
/// One cursor per pad on the select screens, moved by the pad's left stick. It is a 3D trigger, so
/// the buttons see it in their OnTrigger callbacks, and it keeps its own list of the buttons it is
/// over. A fresh press of A raises actionPressed, which StageSelectButton reads in OnTriggerStay,
/// so it stays up for exactly one physics step, and presses every cursor button under the cursor
/// with this cursor's pid. setThisFrame is that press being live: a button whose press changes
/// the screen clears it, and the buttons after it are then left alone.
/// The other presses of a player's cursor: Start asks for stage select, LB/RB step the palette, and
/// D-pad up/down open the info view and the remapper (the panel's prompt cycles "Info" and "Remap",
/// its arrow flipped). B closes the panel's open remapper or info view, else goes back a screen; B
/// is the stage cursor's only other press. The stage cursor waits deactivated until stage select.
/// </summary>
public class PlayerCursor : MonoBehaviour
{
    public int pid;
    [HideInInspector] public bool actionPressed;
    [HideInInspector] public bool setThisFrame;

    [SerializeField] float speed = 5f;

    bool active = true;
    CharacterSelectController controller;
    bool pressSeenByPhysics;
    Vector3 origin;
    GamePadState prevState;
    GamePadState curState;
    List<Collider> hovered = new List<Collider>();

    void Awake()
    {
        origin = transform.position;

        GetComponent<BoxCollider>().isTrigger = true;
        gameObject.AddComponent<Rigidbody>().isKinematic = true;

        controller = FindObjectOfType<CharacterSelectController>();
        if (controller.stageCursor == this)
            Deactivate();
    }

    // Run after every Update, so a button that reads this same press in its own Update
    // (ButtonRemapButton) does not take it a second time, whatever the order of the scripts.
    void LateUpdate()
    {
        prevState = curState;
        curState = GamePad.GetState((PlayerIndex)pid);
        // A button hidden under the cursor sends no OnTriggerExit; it is no longer under it.
        hovered.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);

        if (pressSeenByPhysics)
            actionPressed = false;

        if (!active)
            return;

        transform.position += new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y) * speed * Time.deltaTime;

        if (Down(curState.Buttons.A, prevState.Buttons.A))
            Press();
        CharacterSelectObject panel = controller.stageCursor == this ? null : controller.PlayerSelectObjects[pid];
        if (Down(curState.Buttons.B, prevState.Buttons.B))
        {
            if (panel && panel.remapping)
                panel.SendMessage("HideRemapper");
            else if (panel && panel.infoActive)
                panel.SendMessage("ShowCharacterInfo");
            else
                controller.SendMessage("ReturnToMainMenu");
        }
        if (!panel)
            return;
        if (Down(curState.Buttons.Start, prevState.Buttons.Start))
            controller.SendMessage("StageSelection");
        if (Down(curState.Buttons.RightShoulder, prevState.Buttons.RightShoulder))
            controller.IncrementPalette(pid);
        if (Down(curState.Buttons.LeftShoulder, prevState.Buttons.LeftShoulder))
            controller.DecrementPalette(pid);
        if (Down(curState.DPad.Up, prevState.DPad.Up))
            panel.SendMessage("ShowCharacterInfo");
        if (Down(curState.DPad.Down, prevState.DPad.Down))
            panel.SendMessage("ShowRemapper");
    }

    static bool Down(ButtonState now, ButtonState before)
    {
        return now == ButtonState.Pressed && before == ButtonState.Released;
    }

    /// <summary>
    /// The physics step that follows the first FixedUpdate after a press is the one that sees it.
    /// </summary>
    void FixedUpdate()
    {
        if (pressSeenByPhysics)
            actionPressed = false;
        else if (actionPressed)
            pressSeenByPhysics = true;
    }

    void Press()
    {
        actionPressed = true;
        pressSeenByPhysics = false;
        setThisFrame = true;

        foreach (Collider other in hovered.ToArray())
        {
            if (!setThisFrame || !active)
                break;
            if (other == null || !other.gameObject.activeInHierarchy)
                continue;

            CursorHoverButton hoverButton = other.GetComponent<CursorHoverButton>();
            if (hoverButton)
                hoverButton.CallButton(pid);

            ButtonRemapButton remapButton = other.GetComponent<ButtonRemapButton>();
            if (remapButton)
                remapButton.CallButton(pid);
        }
        setThisFrame = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!hovered.Contains(other))
            hovered.Add(other);
    }

    void OnTriggerExit(Collider other)
    {
        hovered.Remove(other);
    }

    // Shown again with a button still held (B back from stage select), that button is no new press.
    void OnEnable()
    {
        curState = GamePad.GetState((PlayerIndex)pid);
    }

    void OnDisable()
    {
        hovered.Clear();
        actionPressed = false;
        setThisFrame = false;
    }

    void ReturnToOrigin()
    {
        transform.position = origin;
    }

    /// <summary>
    /// Shows the cursor and gives it back to the stick. A button still held from the press that
    /// brought it back does not count as a new press.
    /// </summary>
    void Activate()
    {
        active = true;
        SetVisible(true);
        curState = GamePad.GetState((PlayerIndex)pid);
    }

    /// <summary>
    /// Hides the cursor and stops it moving and pressing. Its collider stays, so the button it
    /// rests on stays highlighted.
    /// </summary>
    void Deactivate()
    {
        active = false;
        actionPressed = false;
        SetVisible(false);
    }

    void SetVisible(bool visible)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.enabled = visible;
    }
}
