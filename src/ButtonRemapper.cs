using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// One player's button-mapping panel on the character-select screen, opened by its
/// CharacterSelectObject. It holds the player's profile, shows the cells of the standard or the
/// simple layout (whichever the profile uses), the control scheme info and the arrows beside the
/// cell being changed, and holds the player's cursor still while a cell is being changed.
/// </summary>
public class ButtonRemapper : MonoBehaviour
{
    public PlayerProfile profile;
    public GlobalData gData;
    public GameObject activeArrow;

    [SerializeField] CharacterSelectObject characterSelect;
    [SerializeField] GameObject standardButtons;
    [SerializeField] GameObject simpleButtons;
    [SerializeField] GameObject controlSchemeInfo;

    /// <summary>
    /// Takes the player's current profile and hands every cell this player's ids and this
    /// remapper; the scheme cell is set to the profile's scheme.
    /// </summary>
    public void RefreshProfile()
    {
        int playerID = characterSelect.playerID;
        profile = gData.Players[playerID].Profile;

        foreach (ButtonRemapButton button in GetComponentsInChildren<ButtonRemapButton>(true))
        {
            button.playerID = playerID;
            button.pid = (PlayerIndex)playerID;
            button.remapper = this;
            if (button.id == ButtonID.Standard || button.id == ButtonID.Simple)
            {
                button.id = profile.singleAxis ? ButtonID.Simple : ButtonID.Standard;
                button.text.text = profile.singleAxis ? "Simple" : "Standard";
            }
        }

        HideArrows();
        HideControlSchemeInfo();
        if (profile.singleAxis)
            ShowSimpleButtons();
        else
            ShowStandardButtons();
    }

    public void ShowStandardButtons()
    {
        ShowButtons(standardButtons, simpleButtons);
    }

    public void ShowSimpleButtons()
    {
        ShowButtons(simpleButtons, standardButtons);
    }

    /// <summary>
    /// The shown cells are activated first, so their Awake has run before they redraw.
    /// </summary>
    void ShowButtons(GameObject shown, GameObject hidden)
    {
        hidden.SetActive(false);
        shown.SetActive(true);
        foreach (ButtonRemapButton button in shown.GetComponentsInChildren<ButtonRemapButton>())
            button.ResetButtonDisplay();
    }

    public void ShowControlSchemeInfo()
    {
        controlSchemeInfo.SetActive(true);
    }

    public void HideControlSchemeInfo()
    {
        controlSchemeInfo.SetActive(false);
    }

    public void ShowArrows(Vector3 position)
    {
        activeArrow.transform.position = position;
        activeArrow.SetActive(true);
    }

    public void HideArrows()
    {
        activeArrow.SetActive(false);
    }

    public void LockCursor()
    {
        characterSelect.playerCursor.SendMessage("Deactivate");
    }

    public void UnlockCursor()
    {
        characterSelect.playerCursor.SendMessage("Activate");
    }

    /// <summary>
    /// Confirm saves the profile (the "default" profile is never written) and hands the panel back
    /// to the CharacterSelectObject, which hides this remapper.
    /// </summary>
    public void HideRemapper(bool save)
    {
        if (save)
            characterSelect.SaveProfile();
        HideArrows();
        HideControlSchemeInfo();
        characterSelect.SendMessage("HideRemapper");
    }
}
