/*
 * Drives one player's panel on the character select screen. It is a state machine over
 * PlayerSelectState (Disabled, NotReady, Ready) plus three overlays tracked by infoActive,
 * remapping and profilesActive: the character info view, the button remapper and the profile
 * manager. The Show methods' guards keep the overlays from opening together. Closing an overlay,
 * and opening the info view, both end in Activate. Activate recomputes state and prompts, then
 * replays the Select method for selectedChar, so the right prefab is rebuilt under its anchor.
 * Each Select method first runs PreButtonCheck, which destroys what was spawned before and
 * promotes the panel toward Ready. SitOut and Deactivate return the panel to Disabled and destroy
 * everything it spawned.
 */
using UnityEngine;
using TKFI;
using TKFM;
using TKFO;



public class CharacterSelectObject : MonoBehaviour
{
    /// <summary>
    /// Polled every frame by Update to show the ReadyUp marker. NotReady is set while an overlay is
    /// open or while no character is picked, and Disabled while the player sits out.
    /// </summary>
    public PlayerSelectState playerState;


    /// <summary>
    /// Set true by Activate and SoftActivate, and false by Deactivate.
    /// </summary>
    public bool active;
    public int playerID;
    /// <summary>
    /// None means no pick. The Hide methods restore Ready only when this is not None, and Activate
    /// switches on it to choose which Select method to replay.
    /// </summary>
    public PlayerCharacter selectedChar;

    [SerializeField]
    GameObject characterAnchor;
    /// <summary>
    /// Selection prefab spawned under characterAnchor by the Select methods. It is destroyed before
    /// each respawn and whenever an overlay or sit-out takes over the panel.
    /// </summary>
    GameObject c;

    [SerializeField]
    tk2dTextMesh charTextMesh;


    [SerializeField]
    tk2dTextMesh text;

    [SerializeField]
    public PlayerCursor playerCursor;

    [SerializeField]
    ButtonRemapper remapper;

    [SerializeField]
    SpriteRenderer textBubble;
    /// <summary>
    /// Bubble's local position and scale, captured in Awake so HideCharacterInfo can undo the move
    /// that ShowCharacterInfo makes to bubbleAnchorInfo.
    /// </summary>
    Vector3 bubbleTextOrigin;
    Vector3 bubbleTextScale;

    [SerializeField]
    GameObject playerNumBox;


    /// <summary>
    /// Info box and portrait, spawned only while infoActive. PreButtonCheck, HideCharacterInfo,
    /// Deactivate and SitOut destroy them.
    /// </summary>
    GameObject infoBoxRef;
    GameObject portraitRef;


    [SerializeField]
    GameObject bubbleAnchorInfo;

    [SerializeField]
    GameObject characterInfoAnchor;
    [SerializeField]
    SpriteRenderer portrait;

    [SerializeField]
    SpriteRenderer defaultGun;
    [SerializeField]
    GameObject infoPrompt;
    [SerializeField]
    GameObject backPrompt;
    [SerializeField]
    GameObject disableButton;

    public ProfileInterface profileMenu;

    /// <summary>
    /// Mode flags checked by the Show methods, so the info, remap and profile overlays cannot open
    /// on top of one another.
    /// </summary>
    [HideInInspector]
    public bool infoActive;
    [HideInInspector]
    public bool remapping;
    [HideInInspector]
    public bool profilesActive;

    [SerializeField]
    GameObject ReadyUp;

    public Color originalColor;

    /// <summary>
    /// Tint for CharacterSelectBase while Disabled; Activate and PreButtonCheck put originalColor
    /// back.
    /// </summary>
    Color inactiveColor = new Color(0.4f, 0.4f, 0.4f, 1);


    [SerializeField]
    SpriteRenderer CharacterSelectBase;

    GlobalData gData;

    /// <summary>
    /// Caches the bubble transform before anything can move it, and hands the scene's GlobalData to
    /// the remapper.
    /// </summary>
    void Awake()
    {
        bubbleTextOrigin = textBubble.transform.localPosition;
        bubbleTextScale = textBubble.transform.localScale;

        gData = GameObject.FindObjectOfType<GlobalData>();
        remapper.gData = gData;
    }

    /// <summary>
    /// Any method can change playerState without touching ReadyUp, because this keeps ReadyUp
    /// visible exactly while the state is Ready.
    /// </summary>
    void Update()
    {
        if (playerState == PlayerSelectState.Ready)
            ReadyUp.SetActive(true);
        else
            ReadyUp.SetActive(false);
    }
    /// <summary>
    /// Shared prelude of every Select method. It destroys whatever was spawned before, even while
    /// remapping, so a Select call never stacks prefabs. Unless remapping, it wakes a Disabled
    /// panel (closing info first) or promotes a NotReady panel with no overlay, then asks the
    /// parent controller to reapply palettes[playerID].
    /// </summary>
    void PreButtonCheck()
    {
        if (c)
        {

            Destroy(c);
        }
        if (infoBoxRef)
            Destroy(infoBoxRef);

        if (portraitRef)
            Destroy(portraitRef);

        if (remapping == true)
            return;

        if (playerState == PlayerSelectState.Disabled)
        {
            // HideCharacterInfo ends in Activate, whose replayed Select call re-enters this method
            // with infoActive now false.
            if (infoActive)
                HideCharacterInfo();



            // Waking from Disabled goes straight to Ready, because this only runs as part of a
            // character pick.
            playerState = PlayerSelectState.Ready;

            playerNumBox.SetActive(true);

            CharacterSelectBase.color = originalColor;
            disableButton.SetActive(true);
            infoPrompt.SetActive(true);
        }
        // The first branch already leaves Ready, so this fires only for a panel that was NotReady
        // on entry, for example after Activate ran with no pick.
        if (playerState == PlayerSelectState.NotReady && !infoActive && !remapping)
        {
            playerState = PlayerSelectState.Ready;
            infoPrompt.SetActive(true);
        }
        GetComponentInParent<CharacterSelectController>().SetPalette(playerID, GetComponentInParent<CharacterSelectController>().palettes[playerID]);

    }
    /// <summary>
    /// Picks this character. In the info view it spawns the info box and portrait under their
    /// anchors; otherwise it spawns the selection prefab under characterAnchor. It then records the
    /// pick, writes the name and shows the bubble. Activate's switch replays it to rebuild visuals
    /// after a mode change, and the other Select methods follow the same steps with their own
    /// prefabs.
    /// </summary>
    void SelectMG()
    {
        PreButtonCheck();

        // PreButtonCheck has already cleared the old objects; while remapping, nothing is spawned
        // and the pick stays unchanged.
        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoMiyuki"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            // Parenting after Instantiate keeps the world position at the anchor and makes the
            // object move, and be destroyed, with the anchor.
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitMiyuki"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {

            c = Instantiate(Resources.Load("UI/UI_SelectionMiyuki"), characterAnchor.transform.position, Quaternion.identity) as GameObject;


            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.MagicalGirl;
        charTextMesh.text = "Miyuki";

        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectNJ()
    {
        PreButtonCheck();

        if (remapping == true)
            return;


        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoTachibana"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitTachibana"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_SelectionTachibana"), characterAnchor.transform.position, Quaternion.identity) as GameObject;


            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Ninja;
        charTextMesh.text = "Tachibana";
        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectMC()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoJiro"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitJiro"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_SelectionJiro"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Mecha;
        charTextMesh.text = "Jiro";


        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectPSY()
    {
        PreButtonCheck();
        if (remapping == true)
            return;

        if (infoActive)
        {

            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoDriver"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitDriver"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {

            c = Instantiate(Resources.Load("UI/UI_SelectionDriver"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.PsyFighter;
        charTextMesh.text = "Driver";

        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectFencer()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoSaito"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitSaito"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {

            c = Instantiate(Resources.Load("UI/UI_SelectionSaito"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Fencergal;
        charTextMesh.text = "Saito";

        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectSports()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoJudai"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitJudai"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_SelectionJudai"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Sports;
        charTextMesh.text = "Judai";

        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectCCG()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoAce"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitAce"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_SelectionAce"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Cardgames;
        charTextMesh.text = "Ace";


        textBubble.enabled = true;
    }
    /// <summary>
    /// Same steps as SelectMG with this character's prefabs, enum value and name.
    /// </summary>
    void SelectCosmo()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoCosmo"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);

            portraitRef = Instantiate(Resources.Load("UI/UI_PortraitCosmo"), portrait.transform.position, Quaternion.identity) as GameObject;
            portraitRef.transform.SetParent(portrait.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_SelectionCosmo"), characterAnchor.transform.position, Quaternion.identity) as GameObject;

            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.CosmicLad;
        charTextMesh.text = "Cosmo";


        textBubble.enabled = true;
    }

    /// <summary>
    /// Unlike the other Select methods, the info view spawns only an info box and no portrait, and
    /// the selection view shows a silhouette prefab.
    /// </summary>
    void SelectRandom()
    {
        PreButtonCheck();

        if (remapping == true)
            return;

        if (infoActive)
        {
            infoBoxRef = Instantiate(Resources.Load("UI/UI_InfoRandom"), characterInfoAnchor.transform.position, Quaternion.identity) as GameObject;
            infoBoxRef.transform.SetParent(characterInfoAnchor.transform);
        }
        else
        {
            c = Instantiate(Resources.Load("UI/UI_NinjaSilhouette"), characterAnchor.transform.position, Quaternion.identity) as GameObject;


            c.transform.SetParent(characterAnchor.transform);
        }
        selectedChar = PlayerCharacter.Random;
        charTextMesh.text = "Random";
        textBubble.enabled = true;
    }
    /// <summary>
    /// Saves the player's current profile through the profile menu under its own name, skipping the
    /// profile named "default".
    /// </summary>
    public void SaveProfile()
    {
        if (gData.Players[playerID].Profile.profileName != "default")
            profileMenu.pm.SaveProfile(gData.Players[playerID].Profile.profileName);
    }
    /// <summary>
    /// Common exit from the profile manager and remapper. It brings back the bubble, prompts and
    /// disable button, and reactivates this player's cursor by message; Activate then corrects
    /// prompts and state and respawns visuals.
    /// </summary>
    void ShowReadyObjects()
    {
        textBubble.gameObject.SetActive(true);
        infoPrompt.SetActive(true);
        disableButton.SetActive(true);
        playerCursor.SendMessage("Activate");
        Activate();
    }
    /// <summary>
    /// Toggles the profile overlay, so a second call closes it. Opening is refused in the info
    /// view, while remapping, or when Disabled.
    /// </summary>
    public void ShowProfileManager()
    {
        if (infoActive || remapping == true || playerState == PlayerSelectState.Disabled)
            return;

        if (profilesActive == true)
        {
            HideProfileManager();
            return;
        }



        // NotReady hides the ReadyUp marker while the list is open; HideProfileManager restores
        // Ready only if a character was picked.
        playerState = PlayerSelectState.NotReady;

        profilesActive = true;

        // Only the prefab is removed; selectedChar is kept so Activate can rebuild it on close.
        if (c)
            Destroy(c);



        textBubble.gameObject.SetActive(false);

        disableButton.SetActive(false);

        profileMenu.gameObject.SetActive(true);

        profileMenu.ShowListOfProfiles();

        infoPrompt.SetActive(false);
    }

    /// <summary>
    /// ResetInterface runs before ShowReadyObjects, which goes through Activate and respawns the
    /// selection.
    /// </summary>
    public void HideProfileManager()
    {
        if (selectedChar != PlayerCharacter.None)
            playerState = PlayerSelectState.Ready;

        profilesActive = false;

        profileMenu.ResetInterface();

        ShowReadyObjects();
    }
    /// <summary>
    /// Opens the remap overlay only when no other overlay is open and the player is not Disabled.
    /// The remapper object is enabled before RefreshProfile is called on it.
    /// </summary>
    void ShowRemapper()
    {
        if (infoActive || remapping == true || profilesActive == true || playerState == PlayerSelectState.Disabled)
            return;

        playerState = PlayerSelectState.NotReady;

        textBubble.gameObject.SetActive(false);
        remapper.gameObject.SetActive(true);
        remapper.RefreshProfile();

        remapping = true;

        infoPrompt.SetActive(false);
        disableButton.SetActive(false);



        if (c)
            Destroy(c);


        // The replayed Select call in Activate writes the name back on HideRemapper when a
        // character is picked.
        charTextMesh.text = string.Empty;
        text.text = string.Empty;
    }

    /// <summary>
    /// remapping is cleared before ShowReadyObjects because the Select call replayed by Activate
    /// returns early while it is still true.
    /// </summary>
    void HideRemapper()
    {
        if (selectedChar != PlayerCharacter.None)
            playerState = PlayerSelectState.Ready;

        remapper.gameObject.SetActive(false);


        remapping = false;

        ShowReadyObjects();
    }
    /// <summary>
    /// Full shutdown: the panel goes Disabled, is dimmed and loses its pick, spawned objects are
    /// destroyed, prompts and the player number are hidden, and active becomes false.
    /// </summary>
    void Deactivate()
    {
        playerState = PlayerSelectState.Disabled;
        CharacterSelectBase.color = inactiveColor;
        disableButton.SetActive(false);
        selectedChar = PlayerCharacter.None;

        if (c)
        {

            Destroy(c);
        }
        if (infoBoxRef)
            Destroy(infoBoxRef);

        if (portraitRef)
            Destroy(portraitRef);

        infoPrompt.SetActive(false);
        backPrompt.SetActive(false);

        textBubble.enabled = false;

        charTextMesh.text = string.Empty;

        playerNumBox.SetActive(false);

        active = false;
    }

    /// <summary>
    /// Same cleanup as Deactivate, but it also tells the parent controller through SelectNone and
    /// clears the cursor's setThisFrame; active keeps its value.
    /// </summary>
    public void SitOut()
    {
        playerState = PlayerSelectState.Disabled;
        selectedChar = PlayerCharacter.None;
        playerCursor.setThisFrame = false;
        GetComponentInParent<CharacterSelectController>().SelectNone(playerID);

        CharacterSelectBase.color = inactiveColor;
        disableButton.SetActive(false);

        if (c)
            Destroy(c);

        if (infoBoxRef)
            Destroy(infoBoxRef);

        if (portraitRef)
            Destroy(portraitRef);

        infoPrompt.SetActive(false);
        backPrompt.SetActive(false);

        textBubble.enabled = false;

        charTextMesh.text = string.Empty;

        playerNumBox.SetActive(false);
    }

    /// <summary>
    /// Marks the panel active while leaving it Disabled, without touching colors or prompts.
    /// </summary>
    void SoftActivate()
    {
        active = true;
        playerState = PlayerSelectState.Disabled;
    }

    /// <summary>
    /// Recomputes state and prompts from infoActive and selectedChar, replays the matching Select
    /// method, then reapplies the palette. For example, with info closed and Ninja picked, the
    /// panel becomes Ready with the info prompt and disable button shown, and SelectNJ respawns the
    /// prefab. With no pick the panel is NotReady and no Select runs.
    /// </summary>
    void Activate()
    {

        playerNumBox.SetActive(true);
        CharacterSelectBase.color = originalColor;

        if (!infoActive)
        {
            if (selectedChar == PlayerCharacter.None)
            {
                playerState = PlayerSelectState.NotReady;
                infoPrompt.SetActive(false);
            }
            else
            {
                playerState = PlayerSelectState.Ready;

                infoPrompt.SetActive(true);
            }
            disableButton.SetActive(true);
        }
        else
        {
            // In the info view the back prompt replaces the info and disable buttons, and the
            // state stays NotReady; PreButtonCheck leaves that alone while infoActive is set.
            backPrompt.SetActive(true);
            infoPrompt.SetActive(false);
            disableButton.SetActive(false);

            playerState = PlayerSelectState.NotReady;
        }
        active = true;
        // None falls to default, so a panel without a pick spawns nothing here.
        switch (selectedChar)
        {
            case PlayerCharacter.Cardgames:

                SelectCCG();
                break;
            case PlayerCharacter.CosmicLad:

                SelectCosmo();
                break;
            case PlayerCharacter.Fencergal:

                SelectFencer();
                break;
            case PlayerCharacter.MagicalGirl:

                SelectMG();
                break;
            case PlayerCharacter.Mecha:

                SelectMC();
                break;
            case PlayerCharacter.Ninja:

                SelectNJ();
                break;
            case PlayerCharacter.PsyFighter:

                SelectPSY();
                break;
            case PlayerCharacter.Sports:

                SelectSports();
                break;
            case PlayerCharacter.Random:

                SelectRandom();
                break;
            default:

                break;
        }
        // Runs even when no Select ran, so every activation reapplies this player's palette.
        GetComponentInParent<CharacterSelectController>().SetPalette(playerID, GetComponentInParent<CharacterSelectController>().palettes[playerID]);

    }
    /// <summary>
    /// Forwards the palette index by message to PaletteSwapBase on the selection prefab and on the
    /// portrait, skipping whichever is not spawned.
    /// </summary>
    void SetPalette(int pNum)
    {
        if (c)
        {

            c.GetComponent<PaletteSwapBase>().SendMessage("SetIndex", pNum);
        }

        if (portraitRef)
        {

            portraitRef.GetComponent<PaletteSwapBase>().SendMessage("SetIndex", pNum);
        }
    }

    /// <summary>
    /// Toggles the info view for the current pick; it is refused with no pick, while another
    /// overlay is open, or when Disabled. Opening destroys the selection prefab, moves the bubble
    /// to bubbleAnchorInfo, and calls Activate. Because infoActive is already true, the replayed
    /// Select spawns the info box and portrait.
    /// </summary>
    void ShowCharacterInfo()
    {
        if (selectedChar == PlayerCharacter.None || remapping || profilesActive || playerState == PlayerSelectState.Disabled)
            return;

        if (infoActive)

            HideCharacterInfo();

        else

        {
            disableButton.SetActive(false);
            playerState = PlayerSelectState.NotReady;
            FindObjectOfType<audio_UiManager>().playUI(audioUI.def);
            // Must be set before Activate so the replayed Select spawns info objects instead of
            // the selection prefab.
            infoActive = true;
            characterInfoAnchor.GetComponent<Renderer>().enabled = true;
            infoPrompt.SetActive(false);
            backPrompt.SetActive(true);


            if (c)
                Destroy(c);



            textBubble.transform.localPosition = bubbleAnchorInfo.transform.localPosition;
            textBubble.transform.localScale = bubbleAnchorInfo.transform.localScale;

            Activate();
        }
    }

    /// <summary>
    /// Reverses ShowCharacterInfo: it destroys the info objects, returns the bubble to the
    /// transform cached in Awake, and calls Activate, which respawns the selection prefab now that
    /// infoActive is false.
    /// </summary>
    void HideCharacterInfo()
    {
        if (selectedChar != PlayerCharacter.None)
            playerState = PlayerSelectState.Ready;

        disableButton.SetActive(true);
        FindObjectOfType<audio_UiManager>().playUI(audioUI.sel_1);
        infoActive = false;
        characterInfoAnchor.GetComponent<Renderer>().enabled = false;
        infoPrompt.SetActive(true);
        backPrompt.SetActive(false);
        if (infoBoxRef)
            Destroy(infoBoxRef);

        if (portraitRef)
            Destroy(portraitRef);

        textBubble.transform.localPosition = bubbleTextOrigin;
        textBubble.transform.localScale = bubbleTextScale;

        Activate();
    }
}
