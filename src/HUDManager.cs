using UnityEngine;
using System.Collections;

/// <summary>
/// The match HUD, on the object named "HUDManager": one PlayerHUD panel per player slot. Each
/// panel is bound to its slot's fighter once Gamemode has spawned them, and the panels of empty
/// slots are hidden.
/// </summary>
public class HUDManager : MonoBehaviour
{
    public GameObject p1HUD;
    public GameObject p2HUD;
    public GameObject p3HUD;
    public GameObject p4HUD;

    void Start()
    {
        StartCoroutine(AssignHUDs());
    }

    /// <summary>
    /// Gamemode spawns the fighters in its own Start, so this waits one frame for every Instance.
    /// </summary>
    IEnumerator AssignHUDs()
    {
        yield return null;

        GlobalData gd = FindObjectOfType<GlobalData>();
        GameObject[] huds = { p1HUD, p2HUD, p3HUD, p4HUD };

        for (int i = 0; i < huds.Length; i++)
        {
            bool used = gd.Players[i].CharacterType != PlayerCharacter.None && gd.Players[i].Instance != null;
            // Activated before AssignPlayer, so the panel's Awake has run.
            huds[i].SetActive(used);
            if (!used)
                continue;

            PlayerHUD hud = huds[i].GetComponent<PlayerHUD>();
            hud.index = i;
            hud.AssignPlayer(gd.Players[i].Instance.GetComponent<KOpController>());
        }
    }
}
