/*
 * Holds match-wide state that outlives scene loads: one PlayerManager per slot, the prefab list
 * indexed by character type, the round target and mode, and the saved settings. Awake keeps a
 * single instance alive with DontDestroyOnLoad, so Gamemode's scene reload between rounds keeps
 * each slot's wins and upgrade level.
 */
using UnityEngine;
using XInputDotNetPure;

public class GlobalData : MonoBehaviour {

    public int RoundsToWin;
    public Gamemodes selectedMode;

    /// <summary>
    /// Points at the first GlobalData to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static GlobalData instance = null;

    public PlayerManager[] Players;
    public GameObject[] PlayerPrefabs;

    public SettingsHolder currentSettings;

	// Use this for initialization
	void Awake () {
        if(instance)
        {
            Destroy(gameObject);
            return;
        }


        if (instance == null)
        {
            instance = this;
        }

        // Expects at least four entries in Players; each slot without a profile gets one named
        // default.
        for (int i = 0; i < 4; i++)
        {
            if (Players[i].Profile == null)
            {
                Players[i].Profile = new PlayerProfile();
                Players[i].Profile.profileName = "default";
            }
        }

        DontDestroyOnLoad(this.gameObject);
        // Hides and locks the cursor, then applies the saved or default resolution once at
        // startup.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        currentSettings = SettingsHolder.Load();
        Screen.SetResolution(currentSettings.resWidth, currentSettings.resHeight, currentSettings.fullscreen);

    }

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clears spawned instances, round wins and upgrade progress for every slot, keeping character
    /// choices, palettes and profiles.
    /// </summary>
    public void ResetPlayers()
    {
        //Reset returning player's characters
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].Instance = null;
            Players[i].Wins = 0;
            Players[i].UpgradePoints = 0;
            Players[i].Upgradelevel = 0;
        }
    }

    /// <summary>
    /// Called between rounds; raises each slot's Upgradelevel by one up to 2, which
    /// PlayerManager.Initialize uses to pick a weapon from UpgradePath.
    /// </summary>
    public void SetData()
    {
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i].Upgradelevel < 2)
            {
                Players[i].Upgradelevel += 1;
            }
        }
    }




    public void RegisterPlayer(PlayerCharacter type, int playerID)
    {
        Players[playerID].CharacterType = type;
    }

    public void RegisterPalette(int paletteNum, int playerID)
    {
        Players[playerID].Palette = paletteNum;
    }

    /// <summary>
    /// Gives the spawned controller its slot index and maps slots 0 to 3 onto PlayerIndex One to
    /// Four.
    /// </summary>
    void RegisterControls(int playerID)
    {
        KOpController controller = Players[playerID].Instance.GetComponent<KOpController>();
        controller.playerIndex = playerID;

        switch (playerID)
        {
            case 0:
                controller.SetPID(PlayerIndex.One);
                break;
            case 1:
                controller.SetPID(PlayerIndex.Two);
                break;
            case 2:
                controller.SetPID(PlayerIndex.Three);
                break;
            case 3:
                controller.SetPID(PlayerIndex.Four);
                break;
        }
    }



}
