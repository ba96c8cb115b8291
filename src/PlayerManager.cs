/*
 * Per-slot record kept in GlobalData.Players: chosen character and palette, profile, round wins,
 * upgrade progress and the spawned Instance. Initialize must run after Instance and PlayerNumber
 * are set; it wires the KOpController and Killbox and equips UpgradePath[Upgradelevel - 1] when
 * the level is above zero.
 */
using UnityEngine;

[System.Serializable]
public class PlayerManager
{

    public PlayerCharacter CharacterType;
    [HideInInspector] public int PlayerNumber; //Set during instantiation
    [HideInInspector] public GameObject Instance; //Set during instantiation
    [HideInInspector] public int Stocks;

    public PlayerProfile Profile;

    public int Palette;

    public int Wins;
    public int UpgradePoints;
    public int Upgradelevel;

    public KOpController pcScript;

    public void Initialize()
    {
        pcScript = Instance.GetComponent<KOpController>();
        pcScript.playerIndex = PlayerNumber;
        pcScript.profile = Profile;

        Instance.GetComponent<Killbox>().LevelBounds = GameObject.Find("LevelData").GetComponent<LevelData>();

        if (Upgradelevel > 0)
        {
            pcScript.PrimaryWeapon = pcScript.UpgradePath[Upgradelevel - 1];
            pcScript.EquipWeapon(pcScript.UpgradePath[Upgradelevel - 1]);
        }
    }

    public void DisableCharacter()
    {
        pcScript.enabled = false;
    }

    public void EnableCharacter()
    {
        pcScript.enabled = true;
    }

    /// <summary>
    /// Deactivating and reactivating the character runs its components' OnDisable and OnEnable,
    /// which is how RespawnPlayer brings it back.
    /// </summary>
    public void Reset()
    {
        Instance.SetActive(false);
        Instance.SetActive(true);
    }

    public GameObject GetInstance()
    {
        return Instance;
    }
}
