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
/// </summary>
public class PlayerCursor : MonoBehaviour
{
    public int pid;
    [HideInInspector] public bool actionPressed;
    [HideInInspector] public bool setThisFrame;

    [SerializeField] float speed = 5f;

    bool active = true;
    bool pressSeenByPhysics;
    Vector3 origin;
    GamePadState prevState;
    GamePadState curState;
    List<Collider> hovered = new List<Collider>();

    void Awake()
    {
        origin = transform.position;

        BoxCollider box = GetComponent<BoxCollider>();
        if (!box)
            box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;

        Rigidbody body = GetComponent<Rigidbody>();
        if (!body)
            body = gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
    }

    // Run after every Update, so a button that reads this same press in its own Update
    // (ButtonRemapButton) does not take it a second time, whatever the order of the scripts.
    void LateUpdate()
    {
        prevState = curState;
        curState = GamePad.GetState((PlayerIndex)pid);

        if (pressSeenByPhysics)
            actionPressed = false;

        if (!active)
            return;

        transform.position += new Vector3(curState.ThumbSticks.Left.X, curState.ThumbSticks.Left.Y) * speed * Time.deltaTime;

        if (curState.Buttons.A == ButtonState.Pressed && prevState.Buttons.A == ButtonState.Released)
            Press();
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
