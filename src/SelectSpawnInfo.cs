/*
 * Stores per-player spawn choices in four slots indexed by player ID 0 to 3: spawned object,
 * character, palette and profile. Awake allocates the arrays and fills every profile, so the
 * Register methods must not run before it.
 */
using UnityEngine;

public class SelectSpawnInfo : MonoBehaviour {
    
    [HideInInspector] public GameObject[] playerSpawn;
    [HideInInspector] public PlayerCharacter[] playerTypes;
    [HideInInspector] public int[] paletteInfo;
    [HideInInspector] public PlayerProfile[] profiles;
    
    void Awake() {
        playerSpawn = new GameObject[4];
        playerTypes = new PlayerCharacter[4];
        paletteInfo = new int[4];
        profiles = new PlayerProfile[4];

        profiles[0] = new PlayerProfile();
        profiles[1] = new PlayerProfile();
        profiles[2] = new PlayerProfile();
        profiles[3] = new PlayerProfile();
    }

    public void RegisterPlayer(PlayerCharacter type, int playerID) {
        // IDs outside 0 to 3 throw IndexOutOfRangeException here and in RegisterPalette.
        playerTypes[playerID] = type;
    }
    public void RegisterPalette(int paletteNum, int playerID) {
        paletteInfo[playerID] = paletteNum;
    }

    void RegisterControls(int playerID) {
        // Needs the spawned object for this slot to be set and to carry a KOpController; slot 0
        // maps to pad One, through slot 3 to pad Four.
        KOpController mycont = playerSpawn[playerID].GetComponent<KOpController>();
        mycont.playerIndex = playerID;
        switch(playerID) {
            case 0:
                mycont.SetPID(XInputDotNetPure.PlayerIndex.One);
                break;
            case 1:
                mycont.SetPID(XInputDotNetPure.PlayerIndex.Two);
                break;
            case 2:
                mycont.SetPID(XInputDotNetPure.PlayerIndex.Three);
                break;
            case 3:
                mycont.SetPID(XInputDotNetPure.PlayerIndex.Four);
                break;
        }
    }
}
