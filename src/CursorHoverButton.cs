/*
 * Handles cursor hover and press on a select-screen button. A character button is shared by all
 * players; a player-specific button (sit out, profiles, profile paging) reacts only to the cursor
 * whose pid equals playerID. Trigger enter and exit keep a count of overlapping cursors, which
 * OnTriggerStay and LateUpdate turn into border and background colors. CallButton plays the
 * character sound and dispatches to the controller, to that player's CharacterSelectObject, or to
 * the ProfileInterface.
 */
using UnityEngine;
using TKFI;
using TKFM;
using TKFO;




public class CursorHoverButton : MonoBehaviour
{
    /// <summary>
    /// CallButton clears this event and adds a single listener before each invoke, so only the
    /// handler for the current character fires.
    /// </summary>
    CSEvent ButtonEvent;

    public PlayerCharacter character;

    public CharacterSelectController cscontroller;

    public ProfileInterface profileInterface;

    /// <summary>
    /// False makes the button respond only to the cursor of playerID.
    /// </summary>
    public bool characterButton = true;
    public int playerID = -1;


    enum PlayerSpecificButton
    {
        ProfileEnable,
        Disable,
        ProfileSelect,
        ProfilePageLeft,
        ProfilePageRight,
        None
    }
    [SerializeField]
    PlayerSpecificButton buttonType = PlayerSpecificButton.None;

    public SpriteRenderer highlightBG;
    public SpriteRenderer border;

    public tk2dTextMesh profileEnableTextA;
    public tk2dTextMesh profileEnableTextB;

    /// <summary>
    /// Shared by every button; it is looked up by the first Awake that finds it null.
    /// </summary>
    public static audio_UiManager audio_uiInst;
    public audioUI audio_uiHover;

    /// <summary>
    /// Border colors for cursor pid 0 to 3, used when exactly one cursor hovers a character button.
    /// </summary>
    Color p1 = new Color(1.0f, 0.13333334f, 0.13333334f,1.0f);
    Color p2 = new Color(0.31764707f, 0.9137255f, 1f,1.0f);
    Color p3 = new Color(0.8784314f, 1f, 0.10980392f, 1.0f);
    Color p4 = new Color(0.48235294f, 0.9411765f, 0.4862745f, 1.0f);

    public Color genericHighlightColor = new Color(1.0f, 0.68235296f, 0f,1.0f);

    float colorInterpTime = 0.5f;
    float cTimer;
    /// <summary>
    /// Count of qualifying cursors inside this trigger, zeroed on OnEnable.
    /// </summary>
    int collidingCursors;
    bool recheckColor;

    void Awake()
    {
        if (ButtonEvent == null)
            ButtonEvent = new CSEvent();

        if (audio_uiInst == null)
            audio_uiInst = FindObjectOfType<audio_UiManager>();

    }
    /// <summary>
    /// For character buttons, two or more cursors give a gray border on a white background, and
    /// none gives a white border on a clear background. Exactly one cursor leaves the player color
    /// set by OnTriggerStay. Other buttons turn their border and optional texts
    /// genericHighlightColor while an owning cursor hovers.
    /// </summary>
    void LateUpdate()
    {
        if (characterButton)
        {
            if (collidingCursors > 1)
            {


                border.color = Color.gray;
                highlightBG.color = Color.white;



            }
            else if (collidingCursors < 1)
            {
                cTimer += Time.deltaTime;

                border.color = Color.white;
                highlightBG.color = Color.clear;
            }
        }
        else
        {
            if (collidingCursors >= 1)
            {


                border.color = genericHighlightColor;

                if (profileEnableTextA != null)
                {
                    profileEnableTextA.color = genericHighlightColor;
                    profileEnableTextB.color = genericHighlightColor;
                }

            }
            else if (collidingCursors < 1)
            {
                border.color = Color.white;

                if (profileEnableTextA != null)
                {
                    profileEnableTextA.color = Color.white;
                    profileEnableTextB.color = Color.white;
                }

            }
        }
    }
    void OnTriggerEnter(Collider other)
    {


        if (other.GetComponent<PlayerCursor>())
        {
            // Other players' cursors neither play the hover sound nor count.
            if (!characterButton)
                if (other.GetComponent<PlayerCursor>().pid != playerID)
                    return;

            audio_uiInst.playUI(audio_uiHover);
            collidingCursors++;
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            if (!characterButton)
                if (other.GetComponent<PlayerCursor>().pid != playerID)
                    return;
            if (characterButton)
            {
                highlightBG.color = Color.white;
                // With one cursor the border takes that player's color; a pid outside 0 to 3
                // leaves it unchanged.
                if (collidingCursors == 1)
                {
                    switch (other.GetComponent<PlayerCursor>().pid)
                    {
                        case 0:
                            border.color = p1;
                            break;
                        case 1:
                            border.color = p2;
                            break;
                        case 2:
                            border.color = p3;
                            break;
                        case 3:
                            border.color = p4;
                            break;
                    }
                }
            }

        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            if (!characterButton)
                if (other.GetComponent<PlayerCursor>().pid != playerID)
                    return;

            // Uses the same pid filter as enter, so each counted entry has a matching decrement.
            collidingCursors--;


        }
    }
    /// <summary>
    /// _playerID is the pressing player. Character buttons pass it to the controller handler for
    /// character, with None mapped to SelectBack. Player-specific buttons ignore other players and
    /// act on that player's panel or profile list.
    /// </summary>
    public void CallButton(int _playerID)
    {
        audio_uiInst.playCharSel(character);
        if (characterButton)
        {
            ButtonEvent.RemoveAllListeners();
            switch (character)
            {

                case PlayerCharacter.MagicalGirl:
                    ButtonEvent.AddListener(cscontroller.SelectMG);
                    break;

                case PlayerCharacter.Ninja:
                    ButtonEvent.AddListener(cscontroller.SelectNJ);

                    break;

                case PlayerCharacter.Mecha:
                    ButtonEvent.AddListener(cscontroller.SelectMC);

                    break;

                case PlayerCharacter.PsyFighter:
                    ButtonEvent.AddListener(cscontroller.SelectPSY);

                    break;

                case PlayerCharacter.Sports:
                    ButtonEvent.AddListener(cscontroller.SelectSports);
                    break;

                case PlayerCharacter.Fencergal:
                    ButtonEvent.AddListener(cscontroller.SelectFencer);

                    break;

                case PlayerCharacter.Cardgames:
                    ButtonEvent.AddListener(cscontroller.SelectCCG);

                    break;

                case PlayerCharacter.CosmicLad:
                    ButtonEvent.AddListener(cscontroller.SelectCosmo);

                    break;
                case PlayerCharacter.Random:
                    ButtonEvent.AddListener(cscontroller.SelectRandom);

                    break;

                case PlayerCharacter.None:
                    ButtonEvent.AddListener(cscontroller.SelectBack);

                    break;
            }

            ButtonEvent.Invoke(_playerID);
        }
        else
        {
            if (_playerID != playerID)
                return;

            switch (buttonType)
            {
                case PlayerSpecificButton.Disable:
                    cscontroller.PlayerSelectObjects[playerID].SitOut();
                    break;
                case PlayerSpecificButton.ProfileEnable:
                    cscontroller.PlayerSelectObjects[playerID].ShowProfileManager();
                    break;

                case PlayerSpecificButton.ProfileSelect:
                    // A profile entry carries a CharacterSelectProfileObject on the same object,
                    // which routes the press by its profileIndex.
                    GetComponent<CharacterSelectProfileObject>().SelectProfile();
                    break;

                case PlayerSpecificButton.ProfilePageLeft:
                    profileInterface.ChangeProfilePageLeft();
                    break;
                case PlayerSpecificButton.ProfilePageRight:
                    profileInterface.ChangeProfilePageRight();
                    break;
            }

        }
    }

    /// <summary>
    /// Zeroes the count on re-enable so cursors counted before the button was hidden do not leave
    /// it highlighted.
    /// </summary>
    void OnEnable()
    {
        if (gameObject)
            ResetColliding();
    }

    void Highlight()
    {

    }

    public void ResetColliding()
    {
        collidingCursors = 0;
    }
}
