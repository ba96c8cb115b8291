/*
 * Drives a stack of sliding menu canvases controlled with XInput gamepads. Each menu slides in
 * from the right on Awake. OpenMenu spawns a child menu beside this one, marks this one inactive
 * and slides it left, and the child keeps a lastMenu link back. Update watches for a fresh B press
 * and calls KillMenu, which sends Reactivate to the parent (or to the calling player) and slides
 * this menu off to the right. Where a slide ends decides what follows: right destroys the menu,
 * left hides it, and the centre turns the buttons on and selects one. The transitioning flag
 * blocks cancelling while a slide runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XInputDotNetPure;
using UnityEngine.SceneManagement;

[RequireComponent(typeof (Canvas))]
public class MenuController : MonoBehaviour
{

    /// <summary>
    /// Gates Update. OpenMenu clears it while a child menu is on top, and Reactivate sets it again.
    /// </summary>
    [HideInInspector]
    public bool active = true;

    public MenuController lastMenu;

    [HideInInspector]
    public Button lastSelectedButton;

    /// <summary>
    /// When set, only this player's pad can cancel the menu. When null, a new B press on any of the
    /// four pads does.
    /// </summary>
    [HideInInspector]
    public PlayerStart callingPlayer;

    private PlayerIndex playerID;
    private GamePadState prevState;
    private GamePadState curState;
    public UIButton[] buttonList;
    private int selectedButtonIndex = 0;


    /// <summary>
    /// Previous and current readings for pads 0 to 3, kept per pad so each pad's press is detected
    /// on its own.
    /// </summary>
    private GamePadState[] pState = new GamePadState[4];
    private GamePadState[] cState = new GamePadState[4];

    /// <summary>
    /// tweenTo compares its end position with these two values to choose between destroy and hide,
    /// so a slide must end exactly on one of them for either to happen.
    /// </summary>
    [HideInInspector]
    public Vector3 offscreenLeft = Vector3.left*1200;

    [HideInInspector]
    public Vector3 offscreenRight = Vector3.right*1200;

    [HideInInspector]
    public float transitionTime = .28f;

    private RectTransform rt;
    private EventSystem events;
    private bool actionCancel;
    private bool transitioning;

    public audio_UiManager tkfm_uiCom;
    public GameObject MenuText;

    /// <summary>
    /// A zero width means nothing is stored. PauseMenuController saves its size here before opening
    /// settings and restores it on enable.
    /// </summary>
    public Vector2 OldResolution = new Vector2(0, 0);


	// Use this for initialization
	public void Awake ()
	{
        // Stops rumble on all four pads whenever a menu is created.
        GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
        GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
        GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
        GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
        if (buttonList.Length > 0)
        {
            // Buttons stay non-interactive until the slide-in ends at the centre, where tweenTo
            // turns them on.
            SetButtonInteractivity(false);
            for (int i = 0; i < buttonList.Length; i++)
            {
                buttonList[i].buttonIndex = i;
                buttonList[i].parentController = GetComponent<MenuController>();

                if (i == selectedButtonIndex)
                {
                    buttonList[i].selected = true;
                    buttonList[i].GetComponent<Button>().Select();
                }
            }
        }


        rt = GetComponent<RectTransform>();

        events = FindObjectOfType<EventSystem>();
        tkfm_uiCom = FindObjectOfType<audio_UiManager>();

        // Slides in from the right over transitionTime, and the menu cannot be used until this
        // finishes.
        StartCoroutine(tweenTo(offscreenRight, Vector3.zero, transitionTime));
	}

    void OnEnable()
    {
        // Found by name on each enable. KillMenu writes to it in the MainMenu scene, so an object
        // with that name must exist there.
        MenuText = GameObject.Find("MenuText");
    }
	
	// Update is called once per frame
    public virtual void Update()
    {
        if (!active)
        {
            return;
        }


        // Cancel fires only on the frame B goes from released to pressed, not while it is held.
        if (callingPlayer != null)
        {
            playerID = callingPlayer.playerID;
            prevState = curState;
            curState = GamePad.GetState(playerID);

            actionCancel = (curState.Buttons.B == ButtonState.Pressed &&
                            prevState.Buttons.B == ButtonState.Released);
        }
        else
        {
            actionCancel = false;
            // Cast to PlayerIndex, the values 0 to 3 cover pads One to Four, and one fresh press
            // on any of them is enough.
            for (int i = 0; i < 4; i++)
            {
                pState[i] = cState[i];
                cState[i] = GamePad.GetState((PlayerIndex)i);

                actionCancel = actionCancel ||
                               (cState[i].Buttons.B == ButtonState.Pressed &&
                                pState[i].Buttons.B == ButtonState.Released);
            }

        }

        // No cancel while a slide runs, so a second press cannot close a menu that is already
        // moving.
        if (actionCancel && !transitioning)
        {
            KillMenu();
        }
    }

    /// <summary>
    /// Spawns the given menu prefab under this menu's parent and hands control to it. The new
    /// menu's Awake runs inside Instantiate, so its slide-in starts before the lines below. This
    /// method does not set its callingPlayer.
    /// </summary>
    public void OpenMenu(GameObject _menu)
    {
        tkfm_uiCom.playUI(TKFM.audioUI.sel_1);
        GameObject newMenu = Instantiate(_menu);
        this.active = false;
        StartCoroutine(tweenTo(Vector3.zero, offscreenLeft, transitionTime));
        newMenu.transform.parent = this.transform.parent;
        newMenu.GetComponent<MenuController>().active = true;
        newMenu.GetComponent<MenuController>().lastMenu = this.GetComponent<MenuController>();
    }

    /// <summary>
    /// Same steps as OpenMenu, but it loads the prefab from a Resources path, places it at the
    /// origin and plays no sound.
    /// </summary>
    public void OpenMenu01()
    {
        GameObject menuContainer = Resources.Load("UI/MenuTest") as GameObject;
        GameObject tempContainer = Instantiate(menuContainer, Vector3.zero, Quaternion.identity);
        this.active = false;
        StartCoroutine(tweenTo(Vector3.zero, offscreenLeft, transitionTime));
        tempContainer.transform.parent = this.transform.parent;
        tempContainer.GetComponent<MenuController>().active = true;
        tempContainer.GetComponent<MenuController>().lastMenu = this.GetComponent<MenuController>();
    }

    public void OpenMenu02()
    {
        GameObject menuContainer = Resources.Load("UI/MenuTest2") as GameObject;
        GameObject tempContainer = Instantiate(menuContainer, Vector3.zero, Quaternion.identity);
        this.active = false;
        StartCoroutine(tweenTo(Vector3.zero, offscreenLeft, transitionTime));
        tempContainer.transform.parent = this.transform.parent;
        tempContainer.GetComponent<MenuController>().active = true;
        tempContainer.GetComponent<MenuController>().lastMenu = this.GetComponent<MenuController>();
    }

    /// <summary>
    /// In the MainMenu scene the header text is set back first. A menu that also carries a
    /// MainMenuController stops after that and never closes.
    /// </summary>
    public void KillMenu()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            MenuText.GetComponent<Text>().text = "Main Menu";
        }

        if (GetComponent<MainMenuController>())
        {
            return;
        }

        tkfm_uiCom.playUI(TKFM.audioUI.def);
        // The parent was hidden when this menu opened, so it is shown first and slides in at
        // once. With no parent, the player object that opened this menu gets
        // control back.
        if (lastMenu)
        {
            lastMenu.gameObject.SetActive(true);
            lastMenu.SendMessage("Reactivate");
        }
        else if (callingPlayer)
        {
            callingPlayer.SendMessage("Reactivate");
        }

        // Ending at offscreenRight makes tweenTo destroy this menu when the slide finishes.
        StartCoroutine(tweenTo(Vector3.zero, offscreenRight, transitionTime));
    }

    /// <summary>
    /// Needs an audio_gameplayMusicPersister in the scene. With none, FindObjectOfType gives null
    /// and the call throws before the load. Time scale is set to 1 so the new scene runs at normal
    /// speed even if time was stopped.
    /// </summary>
    public void GoToMainMenu()
    {
        tkfm_uiCom.playUI(TKFM.audioUI.sel_1);
        Destroy(FindObjectOfType<audio_gameplayMusicPersister>().gameObject);
        Time.timeScale = 1f;
        Application.LoadLevel("MainMenu");
    }

    public void GoToCharacterSelect()
    {
        Destroy(FindObjectOfType<audio_gameplayMusicPersister>().gameObject);
        Time.timeScale = 1f;
        Application.LoadLevel("CharacterSelect");
    }

    /// <summary>
    /// Stops seven looping action sounds on every player audio manager in the scene.
    /// </summary>
    public void StopPlayerNoises()
    {
        audio_playerAudioManager[] playerAudManagers = FindObjectsOfType<audio_playerAudioManager>();

        for (int i = 0; i < playerAudManagers.Length; i++)
        {
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.chargeSpecJump);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.airdash);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.dash);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.jump);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.specJump);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.walk);
            playerAudManagers[i].stopLooping3DAction(ELDATO.playerAction.wallSlide);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void HideMenu()
    {
        this.gameObject.SetActive(false);
    }

    void DestroyMenu()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Received through SendMessage from a child's KillMenu after that child has re-shown this
    /// object, and slides this menu back in from the left.
    /// </summary>
    void Reactivate()
    {
        active = true;
        StartCoroutine(tweenTo(offscreenLeft, Vector3.zero, transitionTime));
    }

    void SetButtonInteractivity(bool state)
    {
        foreach (UIButton b in buttonList)
        {
            b.GetComponent<Button>().interactable = state;
        }
    }

    /// <summary>
    /// Moves the menu by linear interpolation, then acts on where it stopped. Elapsed time grows by
    /// Time.fixedDeltaTime each frame rather than by the real frame time, so the slide keeps going
    /// while time is stopped. With a fixedDeltaTime of 0.02, 0.28 seconds takes about 14 frames.
    /// </summary>
    public IEnumerator tweenTo(Vector3 startPos, Vector3 endPos, float time)
    {
        transitioning = true;
        SetButtonInteractivity(false);
        float elapsedTime = 0f;

        while (elapsedTime < time)
        {
            rt.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime/time);
            elapsedTime += Time.fixedDeltaTime;
            yield return null;
        }
        // Snaps to the end position, because the loop stops while t is still below 1.
        rt.localPosition = endPos;

        if (endPos == offscreenRight)
        {
            DestroyMenu();
        }
        else if (endPos == offscreenLeft)
        {
            HideMenu();
        }
        else if (endPos == Vector3.zero)
        {
            SetButtonInteractivity(true);
            // Brings back the button that was selected before, or else selects the first button
            // one frame later.
            if(lastSelectedButton != null)
                lastSelectedButton.Select();
            else
            {
                StartCoroutine(SelectButtonFrameLater());
            }
        }
        transitioning = false;
    }

    IEnumerator SelectButtonFrameLater()
    {
        yield return null;

        // Selection is cleared first because setting the object that is already selected has no
        // effect, and the selection events would not fire again.
        events.SetSelectedGameObject(null);

        if (buttonList.Length > 0)
            events.SetSelectedGameObject(buttonList[0].gameObject);
    }

    /// <summary>
    /// Must be run with StartCoroutine, because calling it directly only creates the iterator.
    /// </summary>
    public IEnumerator KillMenuDelay()
    {
        // Closes after 0.2 real seconds, so also while paused.
        yield return new WaitForSecondsRealtime(.2f); KillMenu();
    }
}
