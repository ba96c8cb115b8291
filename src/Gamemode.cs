/*
 * Runs a local multiplayer match scene. Start spawns every registered player from GlobalData at
 * the LevelData spawn points. With a lone player it switches to sandbox mode; otherwise it starts
 * the GameLoop coroutine. GameLoop chains PreGame intros, ActiveRound and PostGame scoring.
 * ActiveRound ticks the clock until at most one character stays active and starts sudden death
 * when time runs out. Afterwards the scene reloads for another round, or the end-game menu appears
 * once a slot reaches GlobalData.RoundsToWin. Round wins, upgrade levels and profiles live on
 * GlobalData's PlayerManager entries, which outlast the reload; this component keeps only
 * per-round state such as the clock and the sudden-death flag, and exposes PlayerDeath and
 * RespawnPlayer for death and respawn handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;
using XInputDotNetPure;

public class Gamemode : MonoBehaviour
{

    /// <summary>
    /// When false, GameLoop skips PreGame's character intros and goes straight to the round
    /// announcement.
    /// </summary>
    public bool startCountdown = false;
    /// <summary>
    /// Set through OnPause; while true, ActiveRound stops advancing roundTime and timeRemaining but
    /// keeps polling ActivePlayers each frame.
    /// </summary>
    private bool paused;

    /// <summary>
    /// Only a default: Start overwrites it with GlobalData.selectedMode.
    /// </summary>
    public Gamemodes SelectedGamemode = Gamemodes.Round;
    /// <summary>
    /// PreGame splits this across every player slot plus one final slice; see
    /// DividedRoundStartTimer.
    /// </summary>
    public float roundStartDelay = 5.0f;
    public float roundEndDelay = 2.5f;
    public float resultsDelay = 3.0f;
    public float playerSpawnDelay = 3.0f;

    /// <summary>
    /// Set by Start when fewer than two characters are active, in which case GameLoop never runs;
    /// Update then handles the Q and J keys and reloads the scene when nobody is left.
    /// </summary>
    [HideInInspector]
    public bool sandbox = false;

    /// <summary>
    /// Counts down during ActiveRound; once it drops below zero while timeActive is true, Judgment
    /// starts sudden death.
    /// </summary>
    public float timeRemaining = 60.0f;
    //in seconds
    public bool timeActive = true;

    /// <summary>
    /// Last whole second seen by countdownTimerAudioCheck; starting at -1 makes the first check
    /// always register a change.
    /// </summary>
    private int audioTimerCheck = -1;
    /// <summary>
    /// Set in SpawnAllPlayers to 100 divided by the number of slots with integer division, e.g. 4
    /// slots give 25 and 3 give 33; empty slots count too.
    /// </summary>
    private int iPointsPerKill;

    /// <summary>
    /// Unpaused time spent in ActiveRound; PlayerDeath compares it against 5 seconds.
    /// </summary>
    public float roundTime = 0;

    public Text UIGlobalText;

    private GlobalData GameSettings;
    private LevelData LevelSettings;
    private HUDManager HUDSettings;

    public bool randomizeSpawn = false;

    audio_UiManager audio_instuiman;

    /// <summary>
    /// The RoundTransition object, found or instantiated in Start and used for fades, drop
    /// animations and win and elimination tallies.
    /// </summary>
    GameObject transitionBehavior;

    /// <summary>
    /// Lets Judgment start at most once per scene, whether from the timer or the sandbox J key.
    /// </summary>
    bool suddenDeath = false;

    /// <summary>
    /// Assigned at the end of Start; PreGame and InstantiateWinScreen move it manually.
    /// </summary>
    CameraController goCamera;

    // Use this for initialization
    void Start()
    {
        // Each Find needs a scene object with that exact name, otherwise GetComponent is called on
        // null and Start throws.
        GameSettings = GameObject.Find("GlobalData").GetComponent<GlobalData>();
        LevelSettings = GameObject.Find("LevelData").GetComponent<LevelData>();
        HUDSettings = GameObject.Find("HUDManager").GetComponent<HUDManager>();

        // An existing RoundTransition is reused, marked offscreen and faded to clear over 0.25
        // seconds; otherwise a fresh one is loaded from Resources.
        if (FindObjectOfType<RoundTransition>())
        {
            transitionBehavior = FindObjectOfType<RoundTransition>().gameObject;
            transitionBehavior.GetComponent<RoundTransition>().offscreen = true;
            transitionBehavior.GetComponent<RoundTransition>().StartLerpBGColor(0.25f, Color.clear);
        }
        else
        {
            transitionBehavior = Instantiate(Resources.Load("UI/RoundTransition")) as GameObject;
        }       

        SelectedGamemode = GameSettings.selectedMode;

        audio_instuiman = GameObject.FindObjectOfType<audio_UiManager>();

        // Players must be spawned before ResetCameraTargets and ActivePlayers, which read each
        // slot's Instance.
        SpawnAllPlayers();
        ResetCameraTargets();

        // StartCoroutine runs GameLoop up to its first yield immediately, before goCamera is set
        // below; the camera is first used by PreGame after its first yield, by which time Start
        // has returned.
        if (ActivePlayers() > 1)
            StartCoroutine(GameLoop());
        else
        {
            UIGlobalText.text = string.Empty;
            sandbox = true;
        }

        goCamera = LevelSettings.MainCamera;
    }

    /// <summary>
    /// Update starts this every sandbox frame; it waits for the end of the frame and turns on one
    /// character's body, after which turnonbodyonce makes later runs do nothing.
    /// </summary>
    IEnumerator SandboxWaitToTurnOnBody()
    {
        yield return new WaitForEndOfFrame();
        if(!turnonbodyonce)
        {
            int currCharacter = 0;

            // Ends with the PlayerNumber of the last registered slot; if no slot is registered the
            // index stays 0.
            foreach (PlayerManager playerman in GameSettings.Players)
            {
                if(playerman.CharacterType != PlayerCharacter.None)
                {
                    currCharacter = playerman.PlayerNumber;
                }
            }

            GameSettings.Players[currCharacter].Instance.GetComponentInChildren<CharacterAnimControllerV2>().TurnOnBody();
            turnonbodyonce = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (sandbox)
        {
            StartCoroutine(SandboxWaitToTurnOnBody());

            // Q destroys the player audio manager and gameplay music objects, then loads
            // CharacterSelect.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Destroy(GameObject.FindObjectOfType<audio_playerAudioManager>().gameObject);
                Destroy(GameObject.FindObjectOfType<audio_gameplayMusicPersister>().gameObject);
                Application.LoadLevel("CharacterSelect");
            }

            if (Input.GetKeyDown(KeyCode.J) && !suddenDeath && sandbox)
            {
                Judgment();
                suddenDeath = true;
            }

            // When no character is active the scene reloads, and Start spawns everyone again.
            if (ActivePlayers() < 1)
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>
    /// Set by SandboxWaitToTurnOnBody after its first run and never cleared here; a scene reload
    /// brings a fresh component.
    /// </summary>
    bool turnonbodyonce;

    /// <summary>
    /// Shows the end-of-match menu: it locks the camera to manual and drops the transition in with
    /// a quick fade to clear. The menu is parented under this object's parent with
    /// worldPositionStays false, so its local position, rotation and scale are kept relative to the
    /// new parent. lastMenu points back to the MenuController on this object.
    /// </summary>
    void InstantiateWinScreen()
    {
        goCamera.SetManualCamera(true);


        GameObject uiObject = Resources.Load("UI/EndGameMenu") as GameObject;
        GameObject uiComponent = Instantiate(uiObject, new Vector3(0, 0, 0), Quaternion.identity);

        transitionBehavior.GetComponent<RoundTransition>().offscreen = false;
        transitionBehavior.GetComponent<RoundTransition>().StartLerpBGColor(0.1f, Color.clear);
        transitionBehavior.GetComponent<RoundTransition>().StartPlayDropAnimations();
        
        UIGlobalText.text = string.Empty;
        uiComponent.transform.SetParent(this.transform.parent, false);
        uiComponent.GetComponent<MenuController>().active = true;
        uiComponent.GetComponent<MenuController>().lastMenu = GetComponent<MenuController>();
    }



    /// <summary>
    /// Plays one round per scene load: optional intros, the announcer, ActiveRound until one or no
    /// characters remain, then PostGame's round result.
    /// </summary>
    IEnumerator GameLoop()
    {
        if (startCountdown)
            yield return StartCoroutine(PreGame());

        voAnnounceRoundBegin();

        yield return StartCoroutine(ActiveRound());
        yield return StartCoroutine(PostGame());

        int winnerCheck = CheckWinner();

        // CheckWinner returns 5 when no slot has reached RoundsToWin, so this branch ends only the
        // round. HUD win counts refresh, the screen fades to black, SetData raises upgrade levels,
        // and the reload starts the next round with round wins kept on GlobalData.
        if (winnerCheck == 5)
        {
            //Increase Character Wins
            foreach (PlayerHUD hud in HUDSettings.GetComponentsInChildren<PlayerHUD>())
            {
                hud.UpdateWins();
            }

            UIGlobalText.text = string.Empty;

            transitionBehavior.GetComponent<RoundTransition>().offscreen = false;
            transitionBehavior.GetComponent<RoundTransition>().StartLerpBGColor(1.0f, Color.black);

            yield return new WaitForSeconds(0.25f);

            transitionBehavior.GetComponent<RoundTransition>().StartPlayDropAnimations();

            yield return new WaitForSeconds(resultsDelay);

            GameSettings.SetData();

            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        else
        {
            // A slot reached RoundsToWin: e.g. slot index 1 shows "Player  2  is victorious!",
            // gets a match win on its profile and, after 1.5 seconds, the end-game menu.
            int iWinner = CheckWinner();
            //Play VO for Winner

            UIGlobalText.text = "Player  " + (iWinner + 1) + "  is victorious!";

            GameSettings.Players[iWinner].Profile.AddWin(1);

            if(GameSettings.Players[iWinner].Instance.activeInHierarchy)
                GameSettings.Players[iWinner].Instance.GetComponent<audio_playerVOManager>().playFinalWin();

            yield return new WaitForSeconds(1.5f);

            InstantiateWinScreen();
        }
    }

    /// <summary>
    /// Builds "p1HUD" to "p4HUD" from the zero-based index, so index 0 selects p1HUD; an index
    /// above 3 matches no case and does nothing.
    /// </summary>
    void ManageWinnerHUDPortrait(int iWinner)
    {
        string winnerID = "p" + (iWinner + 1) + "HUD";
        switch (winnerID)
        {
            case "p1HUD":
                HUDSettings.p1HUD.GetComponent<PlayerHUD>().PlayWinHeadSprite();
                break;

            case "p2HUD":
                HUDSettings.p2HUD.GetComponent<PlayerHUD>().PlayWinHeadSprite();
                break;

            case "p3HUD":
                HUDSettings.p3HUD.GetComponent<PlayerHUD>().PlayWinHeadSprite();
                break;

            case "p4HUD":
                HUDSettings.p4HUD.GetComponent<PlayerHUD>().PlayWinHeadSprite();
                break;

        }
    }

    /// <summary>
    /// Returns every spawned character to its default animation; slots without an Instance are
    /// skipped.
    /// </summary>
    void CleanupAnimations()
    {
        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].Instance != null)
                GameSettings.Players[i].pcScript.PlayDefaultAnim();
        }
    }

    /// <summary>
    /// The delay is split into equal slices for every slot plus one, e.g. 5 seconds and 4 slots
    /// give 1 second each. Each registered character's intro, spawn line and half-slice camera move
    /// take one slice, and a final slice follows the camera's return to automatic. Empty slots are
    /// skipped without waiting, so fewer characters shorten the intro.
    /// </summary>
    IEnumerator PreGame()
    {
        float DividedRoundStartTimer = roundStartDelay / (GameSettings.Players.Length + 1);
        UIGlobalText.text = "Get Ready!";

        DisableCharacterControls();
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType == PlayerCharacter.None)
                continue;

            //Play KOP animation
            GameSettings.Players[i].Instance.GetComponent<KOpController>().PlayCharacterIntro();
            //play VO line
            GameSettings.Players[i].Instance.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.spawn);

            goCamera.ManualMoveCamera(GameSettings.Players[i].Instance.transform.position,
                goCamera._minZoom, (DividedRoundStartTimer * 0.5f));
            
            yield return new WaitForSeconds(DividedRoundStartTimer);
        }

        goCamera.SetManualCamera(false);
        yield return new WaitForSeconds(DividedRoundStartTimer);
    }

    /// <summary>
    /// Fire-and-forget announcer line: releasing right after start lets FMOD free the instance once
    /// it finishes playing.
    /// </summary>
    void voAnnounceRoundBegin()
    {
        FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance("event:/vo/announcer/gameplay/knockoff_vo_ann_roundBegin_01_01");
        instance.start();
        instance.release();
    }

    /// <summary>
    /// Enables controls and polls once per frame until ActivePlayers drops to one or zero; the
    /// three mode branches run the same clock and sudden-death checks. A mode matching none of them
    /// returns at once.
    /// </summary>
    IEnumerator ActiveRound()
    {
        UIGlobalText.text = null;

        enableCharacterControls();
        if (SelectedGamemode == Gamemodes.Stock)
        {
            while (ActivePlayers() > 1)
            {
                if (!paused)
                {
                    roundTime += Time.deltaTime;
                    timeRemaining -= Time.deltaTime;
                    countdownTimerAudioCheck();
                }

                // With timeActive false the clock can run below zero without starting sudden
                // death.
                if (timeRemaining < 0 && !suddenDeath && timeActive)
                {
                    suddenDeath = true;
                    Judgment();
                }

                yield return null;
            }
        }
        else if (SelectedGamemode == Gamemodes.Timed)
        {
            while (ActivePlayers() > 1)
            {
                if (!paused)
                {
                    roundTime += Time.deltaTime;
                    timeRemaining -= Time.deltaTime;

                    countdownTimerAudioCheck();
                }

                if (timeRemaining < 0 && !suddenDeath && timeActive)
                {
                    suddenDeath = true;
                    Judgment();
                }

                yield return null;
            }
        }
        else if (SelectedGamemode == Gamemodes.Round)
        {
            while (ActivePlayers() > 1)
            {
                if (!paused)
                {
                    roundTime += Time.deltaTime;
                    timeRemaining -= Time.deltaTime;

                    countdownTimerAudioCheck();
                }

                if (timeRemaining < 0 && !suddenDeath && timeActive)
                {
                    suddenDeath = true;
                    Judgment();
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// Plays one countdown tick per whole second from 10 down to 0. E.g. timeRemaining 10.97 floors
    /// to 10, differs from the stored 11 and ticks, while later frames still at 10.x do nothing.
    /// Once timeRemaining is no longer positive, nothing plays.
    /// </summary>
    void countdownTimerAudioCheck()
    {
        if (audioTimerCheck != Mathf.FloorToInt(timeRemaining) && timeRemaining > 0)
        {
            audioTimerCheck = Mathf.FloorToInt(timeRemaining);

            if (audioTimerCheck <= 10 && audioTimerCheck >= 0)
            {
                if (audio_instuiman) audio_instuiman.playTimerCountdown();
            }
        }
    }

    /// <summary>
    /// Freezes everyone, then scores the round. With exactly one active character, the first active
    /// registered slot gets a round win, a transition win tally and its HUD win portrait; with none
    /// active the round is a draw.
    /// </summary>
    IEnumerator PostGame()
    {
        CleanupAnimations();
        DisableCharacterControls();

        if (ActivePlayers() == 1)
        {
            for (int i = 0; i < GameSettings.Players.Length; i++)
            {
                if (GameSettings.Players[i].CharacterType == PlayerCharacter.None)
                    continue;

                //stops background audio
                GameSettings.Players[i].Instance.GetComponent<audio_playerAudioManager>().suspend();

                if (GameSettings.Players[i].Instance.activeSelf)
                {
                    UIGlobalText.text = "Player  " + (i + 1) + "  won!";
                    // This is the per-round count that CheckWinner compares with RoundsToWin.
                    GameSettings.Players[i].Wins++;
                    transitionBehavior.GetComponent<RoundTransition>().IncrementWin(i);
                    ManageWinnerHUDPortrait(i);

                    if(GameSettings.Players[i].Instance.activeInHierarchy)
                        GameSettings.Players[i].Instance.GetComponent<audio_playerVOManager>().playWin();

                    break;
                }
            }
        }
        else
            UIGlobalText.text = "Draw!";

        yield return new WaitForSeconds(roundEndDelay);
    }


    /// <summary>
    /// Instantiates one character per registered slot at the spawn point with the same index, so
    /// SpawnLocations needs an entry for each used slot index; ShuffleSpawns reorders that array in
    /// place beforehand.
    /// </summary>
    void SpawnAllPlayers()
    {
        if (randomizeSpawn)
            ShuffleSpawns();

        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType == PlayerCharacter.None)
                continue;

            if (GameSettings.Players[i].CharacterType == PlayerCharacter.Random)
            {
                // Random.Range with ints excludes the maximum, so a Random slot becomes one of the
                // enum values 1 to 7.
                GameSettings.Players[i].CharacterType = (PlayerCharacter)Random.Range(1, 8);

                // Collects the palettes of every slot with the same character, this slot included,
                // then picks the lowest index not in the list: e.g. taken {0, 2} rejects 0 and
                // accepts 1.
                List<int> takenPalettes = new List<int>();
                foreach (PlayerManager player in GameSettings.Players)
                {
                    if (player.CharacterType == GameSettings.Players[i].CharacterType)
                    {
                        takenPalettes.Add(player.Palette);
                    }
                }

                if (takenPalettes.Count > 0)
                {
                    bool validPalette = false;
                    int paletteCount = 0;
                    while (!validPalette)
                    {
                        foreach (int taken in takenPalettes)
                        {
                            if (paletteCount == taken)
                            {
                                validPalette = false;
                                break;
                            }
                            else
                            {
                                validPalette = true;
                                GameSettings.Players[i].Palette = paletteCount;
                            }
                        }
                        paletteCount++;
                    }
                }
                else
                    GameSettings.Players[i].Palette = 0;
            }


            // PlayerPrefabs is indexed by the PlayerCharacter value, so its order must follow that
            // enum.
            GameSettings.Players[i].Instance = Instantiate(
                GameSettings.PlayerPrefabs[(int)GameSettings.Players[i].CharacterType],
                LevelSettings.SpawnLocations[i].position,
                LevelSettings.SpawnLocations[i].rotation);
            GameSettings.Players[i].PlayerNumber = i;
            // PlayerNumber and Instance must be set before Initialize, which reads both.
            GameSettings.Players[i].Initialize();

            // SetIndex and SetPID are delivered by name to the character's components; slot i maps
            // to PlayerIndex i + 1, and slots past 3 get no PlayerIndex.
            GameSettings.Players[i].Instance.SendMessage("SetIndex", GameSettings.Players[i].Palette);

            switch (i)
            {
                case 0:
                    GameSettings.Players[0].Instance.SendMessage("SetPID", PlayerIndex.One);
                    break;
                case 1:
                    GameSettings.Players[1].Instance.SendMessage("SetPID", PlayerIndex.Two);
                    break;
                case 2:
                    GameSettings.Players[2].Instance.SendMessage("SetPID", PlayerIndex.Three);
                    break;
                case 3:
                    GameSettings.Players[3].Instance.SendMessage("SetPID", PlayerIndex.Four);
                    break;
            }
        }

        iPointsPerKill = 100 / GameSettings.Players.Length;
    }

    /// <summary>
    /// Counts registered slots whose character GameObject is itself active, so deactivated
    /// characters count as out; every registered slot needs a spawned Instance here.
    /// </summary>
    int ActivePlayers()
    {
        int activeCnt = 0;

        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType != PlayerCharacter.None && GameSettings.Players[i].Instance.activeSelf)
                activeCnt++;
        }

        return activeCnt;
    }

    /// <summary>
    /// Switches off only the KOpController of active registered characters; inactive ones are left
    /// alone.
    /// </summary>
    void DisableCharacterControls()
    {
        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType != PlayerCharacter.None && GameSettings.Players[i].Instance.activeSelf == true)
                GameSettings.Players[i].DisableCharacter();
        }
    }

    /// <summary>
    /// Mirror of DisableCharacterControls, called when ActiveRound begins.
    /// </summary>
    void enableCharacterControls()
    {
        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType != PlayerCharacter.None && GameSettings.Players[i].Instance.activeSelf == true)
                GameSettings.Players[i].EnableCharacter();
        }
    }

    /// <summary>
    /// Reset deactivates and reactivates the character, which is then re-added as a camera target;
    /// RespawPlayerCoroutine does the same after playerSpawnDelay seconds.
    /// </summary>
    public void RespawnPlayer(int playerNum)
    {
        GameSettings.Players[playerNum].Reset();
        Camera.main.SendMessage("AddObject", GameSettings.Players[playerNum].Instance);
    }

    IEnumerator RespawPlayerCoroutine(int playerNum)
    {
        yield return new WaitForSeconds(playerSpawnDelay);
        RespawnPlayer(playerNum);
    }

    /// <summary>
    /// Stock mode spends a stock, and Round mode drops the dead character from the camera; both
    /// then clear the camera targets and rebuild them with ResetCameraTargets. Timed mode leaves
    /// the camera alone.
    /// </summary>
    public void PlayerDeath(int playerNum)
    {
        if (SelectedGamemode == Gamemodes.Stock)
        {
            GameSettings.Players[playerNum].Stocks--;
            Camera.main.SendMessage("ClearObjects");
            ResetCameraTargets();
        }
        else if (SelectedGamemode == Gamemodes.Round)
        {
            Camera.main.SendMessage("RemoveObject", GameSettings.Players[playerNum].Instance);
            Camera.main.SendMessage("ClearObjects");
            ResetCameraTargets();
        }

        // A death within the first 5 seconds of unpaused round time sets the Whoops achievement
        // flag.
        if (roundTime < 5.0f)
        {
            SteamCheeves.instance.Cheeve_Whoops = true;
        }

        // A last-hit index of 5 credits nobody. Any other value is used as a slot index, and that
        // player gets iPointsPerKill points, an elimination on its profile and an entry in the
        // transition's elimination record.
        if (GameSettings.Players[playerNum].Instance.GetComponent<KOpController>().GetLAstHitIndex() != 5)
        {
            int lastHitPlayer = GameSettings.Players[playerNum].Instance.GetComponent<KOpController>().GetLAstHitIndex();

            GameSettings.Players[lastHitPlayer].GetInstance().GetComponent<KOpController>().IncreasePoints(iPointsPerKill);
            GameSettings.Players[lastHitPlayer].Profile.AddElims(1);
            transitionBehavior.GetComponent<RoundTransition>().SetEliminationThisRound(lastHitPlayer, playerNum);
        }
        // The dead character's current points are added to its slot's UpgradePoints.
        GameSettings.Players[playerNum].UpgradePoints += GameSettings.Players[playerNum].GetInstance().GetComponent<KOpController>().CurrentPoints;
    }

    /// <summary>
    /// Adds every active registered character as a camera target without clearing first, which is
    /// why PlayerDeath sends ClearObjects before calling it.
    /// </summary>
    public void ResetCameraTargets()
    {
        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].CharacterType != PlayerCharacter.None && GameSettings.Players[i].Instance.activeSelf)
                Camera.main.SendMessage("AddObject", GameSettings.Players[i].Instance);
        }
    }

    /// <summary>
    /// Returns the lowest slot index whose Wins reached RoundsToWin, or 5 when none has; GameLoop
    /// treats 5 as keep playing.
    /// </summary>
    int CheckWinner()
    {
        for (int i = 0; i < GameSettings.Players.Length; i++)
        {
            if (GameSettings.Players[i].Wins >= GameSettings.RoundsToWin)
            {
                return i;
            }
        }

        return 5;
    }

    /// <summary>
    /// Spawns the sudden-death bar at the first stage's StageYBounds.y; SuddenDeathBehavior moves
    /// it down until it passes StageYBounds.x. Every BlockBehavior also gets JudgmentStart, and
    /// finding no blocks at all sets the Destructive achievement flag.
    /// </summary>
    void Judgment()
    {
        GameObject judgment = Instantiate(Resources.Load("UI/SuddenDeathBarIteration"),
                                          new Vector3(0, LevelSettings.Stages[0].StageYBounds.y, 1), Quaternion.identity) as GameObject;
        judgment.GetComponent<SuddenDeathBehavior>().yEnd = (LevelSettings.Stages[0].StageYBounds.x);

        audio_instuiman.playSuddenDeath();

        BlockBehavior[] allBlocks = FindObjectsOfType<BlockBehavior>();

        if(allBlocks.Length == 0)
        {
            SteamCheeves.instance.Cheeve_Destructive = true;
        }

        foreach (BlockBehavior block in allBlocks)
        {
            block.SendMessage("JudgmentStart");
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle of the shared spawn array: each position i swaps with a random index
    /// from i to the end, e.g. with 4 spawns position 0 may swap with any of 0 to 3, and r equal to
    /// i leaves it in place.
    /// </summary>
    void ShuffleSpawns()
    {
        for (int i = 0; i < LevelSettings.SpawnLocations.Length; i++)
        {
            Transform tmp = LevelSettings.SpawnLocations[i];
            int r = Random.Range(i, LevelSettings.SpawnLocations.Length);
            LevelSettings.SpawnLocations[i] = LevelSettings.SpawnLocations[r];
            LevelSettings.SpawnLocations[r] = tmp;
        }
    }

    /// <summary>
    /// Private, so it is reached by name through Unity messaging; it only sets the flag that
    /// freezes ActiveRound's clock.
    /// </summary>
    private void OnPause(bool state)
    {
        paused = state;
    }
}
