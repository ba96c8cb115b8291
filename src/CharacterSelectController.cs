/*
 * Runs the character select screen for up to four XInput gamepads, then hands off to stage select.
 * While not in stage select, each frame polls the pads to open or close player slots, and every
 * frame updates the ready text. On the first Update it replays each player's saved character and
 * palette from the shared GlobalData, so returning players keep their picks. Each Select* method
 * records a character in GlobalData and picks a palette no other player on the same character is
 * using. StageSelection passes control to the StageSelectController, and SwitchToCharacterSelect
 * brings it back; sstate decides where a back input goes.
 */
using UnityEngine;
using System.Collections;
using XInputDotNetPure; // Required in C#

public class CharacterSelectController : MonoBehaviour {
    /// <summary>
    /// sstate records which screen is showing; ReturnToMainMenu and SelectBack branch on it to
    /// either leave the scene or step back from stage select.
    /// </summary>
    private enum SelectionState { CharacterSelect, StageSelect }
    private SelectionState sstate;
    public CharacterSelectObject[] PlayerSelectObjects;
    public PlayerCursor[] PlayerCursors;
    public ProfileInterface[] ProfileInfo;
    public PlayerCursor stageCursor;
    public GameObject characterSelects;
    public GameObject characterButtons;
    public GameObject stageButtons;
    public GameObject readyText;
    /// <summary>
    /// Index 0 to 3 maps to PlayerIndex One to Four, and the same index is used for
    /// PlayerSelectObjects, PlayerCursors, palettes and gData.Players.
    /// </summary>
    private GamePadState[] PlayerGamepadStates;
    public StageSelectController ssc;
    private bool transition;
    private GlobalData gData;
    /// <summary>
    /// Set true at the end of CheckGlobalData, so Update replays the saved selections only once per
    /// scene.
    /// </summary>
    private bool gCheck;
    [HideInInspector]
    public bool stageSelect;
    private bool waitForSelection;
    public audio_UiManager tkfm_uiCom;

    /// <summary>
    /// Palette index per player, kept in 0 to 3 by the wrap-around in IncrementPalette and
    /// DecrementPalette.
    /// </summary>
    public int[] palettes = new int[4];

    /// <summary>
    /// Turns off vibration on all four pads and sets the time scale to 1, so time-driven code here
    /// runs at normal speed. Cursors stay hidden until CheckControllers finds a connected pad.
    /// </summary>
    void Awake() {
        gData = FindObjectOfType<GlobalData>();
        PlayerGamepadStates = new GamePadState[4];
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
        GamePad.SetVibration(PlayerIndex.Two, 0, 0);
        GamePad.SetVibration(PlayerIndex.Three, 0, 0);
        GamePad.SetVibration(PlayerIndex.Four, 0, 0);

        Time.timeScale = 1;
        for (int i = 0; i < PlayerCursors.Length; ++i) {
            PlayerCursors[i].gameObject.SetActive(false);
        }
        tkfm_uiCom = FindObjectOfType<audio_UiManager>();
        // Any RoundTransition object still in the scene is removed.
        if (FindObjectOfType<RoundTransition>())
            Destroy(FindObjectOfType<RoundTransition>().gameObject);
    }

    void Update() {
        // Saved selections are applied before the first pad poll, so slots restored from
        // GlobalData are already active when CheckControllers inspects them.
        if (!gCheck)
            CheckGlobalData();
        if (!stageSelect && !waitForSelection) {
            CheckControllers();
        }
        CheckIfReady();
    }

    void StageSelection() {
        //the button has been pressed but part of the purpose of this game is to yell at other players to join
        //so even if someone recently joined, the screen will not budge.

        int count = 0;
        // A NotReady slot cancels the whole transition at once. Disabled slots are only counted,
        // and any other state lets the loop go on.
        for (int i = 0; i < PlayerSelectObjects.Length; ++i) {
            if (PlayerSelectObjects[i].playerState == PlayerSelectState.NotReady) {
                print("someone is not ready");
                return;
            } else if (PlayerSelectObjects[i].playerState == PlayerSelectState.Disabled) {
                ++count;
                // Four Disabled slots (sat out or no pad) means there is nobody to play.
                if (count >= 4) {
                    return;
                }
            }
        }

        // If the audio manager reference was lost, it is looked up again before the fight sound
        // plays.
        if (tkfm_uiCom) {
            tkfm_uiCom.playUI(TKFM.audioUI.menu_fight);
        } else if (tkfm_uiCom == null) {
            tkfm_uiCom = FindObjectOfType<audio_UiManager>();
            tkfm_uiCom.playUI(TKFM.audioUI.menu_fight);
        }

        stageSelect = true;
        // Every cursor returns to its origin and every hover button clears its collision state, so
        // nothing stays highlighted behind the stage screen.
        var cpointers = FindObjectsOfType<PlayerCursor>();
        foreach (PlayerCursor p in cpointers) {
            p.SendMessage("ReturnToOrigin");
        }
        CursorHoverButton[] cbuttons = FindObjectsOfType<CursorHoverButton>();
        foreach (CursorHoverButton h in cbuttons) {
            h.SendMessage("ResetColliding");
        }
        // PlayerCursors and PlayerSelectObjects are indexed together here, so both arrays need at
        // least PlayerCursors.Length entries.
        for (int i = 0; i < PlayerCursors.Length; ++i) {
            PlayerCursors[i].gameObject.SetActive(false);
            PlayerSelectObjects[i].SendMessage("Deactivate");
        }
        // The stage cursor turns on after 0.6 seconds, while the player cursors are hidden at
        // once.
        StartCoroutine(StageCursorActivation(0.6f, true));
        sstate = SelectionState.StageSelect;
        ssc.SendMessage("TransitionToStageSelect");
    }

    /// <summary>
    /// Counts slots with a connected pad that are not Disabled. It reads the states from the last
    /// CheckControllers call, and those stop updating during stage select.
    /// </summary>
    int ActivePlayers() {
        int i = 0;

        for (int j = 0; j < PlayerGamepadStates.Length; ++j) {
            if (PlayerGamepadStates[j].IsConnected && PlayerSelectObjects[j].playerState != PlayerSelectState.Disabled) {
                i++;
            }
        }

        return i;
    }


    /// <summary>
    /// Polling starts again, the stage cursor turns off almost at once, and CheckGlobalData replays
    /// whatever GlobalData now holds for each slot.
    /// </summary>
    void SwitchToCharacterSelect() {
        stageSelect = false;
        sstate = SelectionState.CharacterSelect;
        StartCoroutine(StageCursorActivation(0.01f, false));
        CheckGlobalData();
    }

    void ReturnToMainMenu() {
        if (sstate == SelectionState.CharacterSelect) {
            GetComponent<LevelLoader>().LoadLevelByString("MainMenu");
        }
        if (sstate == SelectionState.StageSelect) {
            ssc.SendMessage("TransitionToCharacterSelect");
        }
    }

    /// <summary>
    /// Adds up Time.deltaTime each time the coroutine resumes after a fixed update, until the total
    /// reaches time. It then sends Activate or Deactivate to the stage cursor based on state.
    /// </summary>
    IEnumerator StageCursorActivation(float time, bool state) {
        float elapsedTime = 0f;
        while (elapsedTime < time) {
            elapsedTime += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        if (state) {
            stageCursor.SendMessage("Activate");
        } else {
            stageCursor.SendMessage("Deactivate");
        }
        yield break;
    }

    /// <summary>
    /// A newly connected pad on an inactive slot activates that slot, using SoftActivate if the
    /// profile is marked disabled, and shows its cursor. A pad that disconnects from an active slot
    /// deactivates the slot, hides its cursor and registers PlayerCharacter.None.
    /// </summary>
    public void CheckControllers() {
        PlayerGamepadStates[0] = GamePad.GetState(PlayerIndex.One);
        PlayerGamepadStates[1] = GamePad.GetState(PlayerIndex.Two);
        PlayerGamepadStates[2] = GamePad.GetState(PlayerIndex.Three);
        PlayerGamepadStates[3] = GamePad.GetState(PlayerIndex.Four);
        for (int i = 0; i < PlayerGamepadStates.Length; ++i) {
            if (PlayerGamepadStates[i].IsConnected && !PlayerSelectObjects[i].active) {
                if (gData.Players[i].Profile.disabled)
                    PlayerSelectObjects[i].SendMessage("SoftActivate");
                else
                    PlayerSelectObjects[i].SendMessage("Activate");
                PlayerCursors[i].gameObject.SetActive(true);

                if (!gData)
                    SelectRandom(i);
            }
            if (!PlayerGamepadStates[i].IsConnected && PlayerSelectObjects[i].active) {
                PlayerSelectObjects[i].SendMessage("Deactivate");
                PlayerCursors[i].gameObject.SetActive(false);
                gData.RegisterPlayer(PlayerCharacter.None, i);
            }
        }
    }

    /// <summary>
    /// Steps the palette up, wrapping 3 to 0. If another player on the same character already has
    /// that palette, it recurses to step again. Example: this player is at 1 and a same-character
    /// player is at 2, so it goes to 2, clashes, and recurses to 3. SetPalette then runs at each
    /// recursion level, ending with the final value.
    /// </summary>
    public void IncrementPalette(int playerID) {
        palettes[playerID]++;
        if (palettes[playerID] > 3)
            palettes[playerID] = 0;
        int i = 0;
        foreach (int j in palettes) {
            if (i != playerID && palettes[playerID] == j && gData.Players[playerID].CharacterType == gData.Players[i].CharacterType) {
                IncrementPalette(playerID);
            }
            ++i;
        }
        SetPalette(playerID, palettes[playerID]);
    }

    /// <summary>
    /// Mirror of IncrementPalette: steps down, wrapping 0 to 3, and recurses past any palette held
    /// by a same-character player.
    /// </summary>
    public void DecrementPalette(int playerID) {
        palettes[playerID]--;
        if (palettes[playerID] < 0)
            palettes[playerID] = 3;
        int i = 0;
        foreach (int j in palettes) {
            if (i != playerID && palettes[playerID] == j && gData.Players[playerID].CharacterType == gData.Players[i].CharacterType) {
                DecrementPalette(playerID);
            }
            ++i;
        }
        SetPalette(playerID, palettes[playerID]);
    }

    /// <summary>
    /// When GlobalData already holds a nonzero palette, the clash check is skipped. Otherwise the
    /// current palette is checked against every other same-character player. Either way,
    /// palettes[playerID] is what gets applied.
    /// </summary>
    public void FirstPaletteSelection(int playerID) {
        int i = 0;
        if (gData.Players[playerID].Palette != 0)
            i = gData.Players[playerID].Palette;
        else {
            foreach (int j in palettes) {
                if (i != playerID && palettes[playerID] == j && gData.Players[playerID].CharacterType == gData.Players[i].CharacterType) {
                    IncrementPalette(playerID);
                }
                ++i;
            }
        }
        SetPalette(playerID, palettes[playerID]);
    }

    /// <summary>
    /// Shows the palette on the player's slot and stores it in GlobalData, so the two stay in step.
    /// </summary>
    public void SetPalette(int playerID, int paletteNum) {
        PlayerSelectObjects[playerID].SendMessage("SetPalette", paletteNum);
        gData.RegisterPalette(paletteNum, playerID);
    }

    /// <summary>
    /// Same branching as ReturnToMainMenu, but here the main menu loads through SceneManager
    /// directly instead of through LevelLoader.
    /// </summary>
    public void SelectBack(int playerID) {
        if (sstate == SelectionState.CharacterSelect) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
        if (sstate == SelectionState.StageSelect) {
            ssc.SendMessage("TransitionToCharacterSelect");
        }
    }

    /// <summary>
    /// The ready text shows only when no slot is NotReady and at least one connected slot is not
    /// Disabled.
    /// </summary>
    void CheckIfReady() {
        for (int i = 0; i < PlayerSelectObjects.Length; ++i) {
            if (PlayerSelectObjects[i].playerState == PlayerSelectState.NotReady) {
                readyText.SetActive(false);
                return;
            }
        }
        if (ActivePlayers() > 0) {
            readyText.SetActive(true);
        } else {
            readyText.SetActive(false);
        }
    }


    /// <summary>
    /// Every Select* method keeps the same order. The character is registered before
    /// FirstPaletteSelection because the clash check compares CharacterType values stored in
    /// GlobalData.
    /// </summary>
    public void SelectMG(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectMG");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.MagicalGirl, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectNJ(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectNJ");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Ninja, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectMC(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectMC");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Mecha, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectPSY(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectPSY");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.PsyFighter, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectSports(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectSports");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Sports, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectFencer(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectFencer");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Fencergal, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectCCG(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectCCG");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Cardgames, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    public void SelectCosmo(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectCosmo");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.CosmicLad, playerID);
        FirstPaletteSelection(playerID);
        CheckIfReady();
    }
    /// <summary>
    /// Random skips palette selection, unlike the fixed characters.
    /// </summary>
    public void SelectRandom(int playerID) {
        PlayerSelectObjects[playerID].SendMessage("SelectRandom");
        ReenablePlayer(playerID);
        gData.RegisterPlayer(PlayerCharacter.Random, playerID);
        CheckIfReady();
    }
    /// <summary>
    /// Clearing the character and marking the profile disabled makes CheckControllers use
    /// SoftActivate and CheckGlobalData call SitOut for this slot.
    /// </summary>
    public void SelectNone(int playerID) {
        gData.RegisterPlayer(PlayerCharacter.None, playerID);
        gData.Players[playerID].Profile.disabled = true;
    }

    /// <summary>
    /// Called by every Select* method, so choosing any character brings back a slot that had sat
    /// out.
    /// </summary>
    public void ReenablePlayer(int playerID) {
        gData.Players[playerID].Profile.disabled = false;
    }


    /// <summary>
    /// For each player, copies the saved palette into palettes, and either sits the slot out if its
    /// profile is disabled or replays the saved character through the matching Select* method.
    /// </summary>
    void CheckGlobalData() {
        for (int i = 0; i < gData.Players.Length; ++i) {
            PlayerCharacter type = gData.Players[i].CharacterType;
            int pal = gData.Players[i].Palette;
            palettes[i] = pal;
            if (gData.Players[i].Profile.disabled) {
                PlayerSelectObjects[i].SitOut();
            } else {
                switch (type) {
                    case PlayerCharacter.MagicalGirl:
                        SelectMG(i);
                        break;
                    case PlayerCharacter.Ninja:
                        SelectNJ(i);
                        break;
                    case PlayerCharacter.Mecha:
                        SelectMC(i);
                        break;
                    case PlayerCharacter.PsyFighter:
                        SelectPSY(i);
                        break;
                    case PlayerCharacter.Sports:
                        SelectSports(i);
                        break;
                    case PlayerCharacter.Fencergal:
                        SelectFencer(i);
                        break;
                    case PlayerCharacter.Cardgames:
                        SelectCCG(i);
                        break;
                    case PlayerCharacter.CosmicLad:
                        SelectCosmo(i);
                        break;
                    case PlayerCharacter.Random:
                        SelectRandom(i);
                        break;
                    case PlayerCharacter.None:
                        PlayerSelectObjects[i].SendMessage("Deactivate");
                        PlayerCursors[i].gameObject.SetActive(false);
                        break;
                }
                // FirstPaletteSelection may already have moved the palette during the replay, so
                // the saved value is written back to the slot, to palettes and to GlobalData. This
                // happens only for concrete characters.
                if (type != PlayerCharacter.None && type != PlayerCharacter.Random) {
                    SetPalette(i, pal);
                    palettes[i] = pal;
                    gData.Players[i].Palette = pal;
                }
            }
        }
        gData.ResetPlayers();
        SetProfileButtons(); //overkill - meant to load up the profiles of existing players.
        // Clearing waitForSelection lets Update poll the pads again, and setting gCheck stops this
        // method from running on later frames.
        waitForSelection = false;
        gCheck = true;
    }

    void SetProfileButtons() {
        // Profiles named "default" are skipped; every other profile has its button marked as
        // selected in that player's profile menu.
        for (int i = 0; i < 4; ++i) {
            if (gData.Players[i].Profile.profileName == "default")
                continue;
            PlayerSelectObjects[i].profileMenu.SetSelectedProfileButton();
        }
    }
}
