/*
 * Menu for editing saved profiles through Unity UI navigation: a paged list of profile buttons, an
 * edit panel that shows what each of ten inputs does, an action picker, and a name-entry object
 * for new profiles. ShowListOfProfiles fills up to ProfileButtons.Length names from pm, starting
 * at page 0. SelectProfileEdit loads the chosen profile into editingProfile. EditButton and the
 * ChangeInputButton methods then change it one input slot at a time through editingButton, and
 * SaveProfileChanges or DeleteProfile write it back through pm. Each panel switch ends with Select
 * on a Selectable so controller focus lands in the panel just shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProfileSettingsMenuController : MonoBehaviour {
	
	public ProfileManager pm;
	public GameObject[] ProfileButtons;
	/// <summary>
	/// Label of the matching entry in ProfileButtons; both arrays are read with the same index.
	/// </summary>
	public Text[] ProfileButtonText;
	
	public PlayerProfile editingProfile;

    //these need to match the in-game players indexes (and not be hardcoded, but w/e)
	string[] ButtonOptions = new string[7];
	string[] SchemeOptions = new string[2];
	
	/// <summary>
	/// Input slot chosen in EditButton; every ChangeInputButton method writes to this slot.
	/// </summary>
	int editingButton;
	
	public GameObject[] EditInputButtons;
	public Text[] EditInputText;
	public GameObject buttonEditMenu;
	public GameObject buttonActionsMenu;
	public GameObject newNameEdit;
	
	
	public GameObject prevProfilesButton;
	public GameObject nextProfilesButton;
	
	public Text seletedProfileText;
	public GameObject NewProfileButton;

    List<string> profileKeys;
	/// <summary>
	/// Index in profileKeys of the first name on the current page; moves in steps of 8.
	/// </summary>
	int profileOffset;

	void Awake () {
		ButtonOptions[0] = "Shoot";
		ButtonOptions[1] = "Jump";
		ButtonOptions[2] = "Slide";
		ButtonOptions[3] = "Ultimate";
		ButtonOptions[4] = "Manuever";
		ButtonOptions[5] = "Pickup";
		ButtonOptions[6] = "None";
		
		SchemeOptions[0] = "Standard";
		SchemeOptions[1] = "Simple";
	}
	
	public void SetDefaultOptions()
	{
		// Resets editingProfile and refreshes the ten labels; nothing is written to disk until
		// SaveProfileChanges.
		editingProfile.SetDefault(true);
		SetInputTextToMatchProfile();
	}
	
	public void SetInputTextToMatchProfile()
	{
		// Covers input slots 0 to 9, so EditInputText needs at least ten entries and playerActions
		// at least ten values.
		EditInputText[0].text = ButtonOptions[(int)editingProfile.playerActions[0]];
		EditInputText[1].text = ButtonOptions[(int)editingProfile.playerActions[1]];
		EditInputText[2].text = ButtonOptions[(int)editingProfile.playerActions[2]];
		EditInputText[3].text = ButtonOptions[(int)editingProfile.playerActions[3]];
		EditInputText[4].text = ButtonOptions[(int)editingProfile.playerActions[4]];
		EditInputText[5].text = ButtonOptions[(int)editingProfile.playerActions[5]];
		EditInputText[6].text = ButtonOptions[(int)editingProfile.playerActions[6]];
		EditInputText[7].text = ButtonOptions[(int)editingProfile.playerActions[7]];
		EditInputText[8].text = ButtonOptions[(int)editingProfile.playerActions[8]];
		EditInputText[9].text = ButtonOptions[(int)editingProfile.playerActions[9]];
	}

	public void ShowListOfProfilesFirst()
	{
		profileOffset = 0;
		profileKeys = pm.GetAvailableProfiles();
		
		//early out because there are no profiles
		if(profileKeys.Count == 0)
			return;
		
		for(int i = 0; i < ProfileButtons.Length; i++)
        {
            if (i < profileKeys.Count)
            {
                ProfileButtons[i].SetActive(true);
                ProfileButtonText[i].text = profileKeys[i];
            }
            else
            {
                ProfileButtons[i].SetActive(false);
            }
        }

        // Focus goes to the New Profile button rather than the first name.
        NewProfileButton.GetComponent<Selectable>().Select();
        CheckPageButtons();
    }

    public void ShowListOfProfiles()
	{
		profileOffset = 0;
		profileKeys = pm.GetAvailableProfiles();
		
		//early out because there are no profiles
		if(profileKeys.Count == 0)
			return;
		
		for(int i = 0; i < ProfileButtons.Length; i++)
        {
            if (i < profileKeys.Count)
            {
                ProfileButtons[i].SetActive(true);
                ProfileButtonText[i].text = profileKeys[i];
            }
            else
            {
                ProfileButtons[i].SetActive(false);
            }
        }

        NewProfileButton.GetComponent<Selectable>().Select();
        CheckPageButtons();
    }
	
	public void SetPageButtonsPrev(bool state)
	{
		prevProfilesButton.SetActive(state);
	}
	
	public void SetPageButtonsNext(bool state)
	{
		nextProfilesButton.SetActive(state);
	}
	
	public void ChangeProfilePageLeft()
	{
		// Stops at the first page.
		if(profileOffset - 8 < 0)
			return;
			
		profileOffset -= 8;
		
		for(int i = profileOffset; i < ProfileButtons.Length + profileOffset; i++)
        {
            if (i < profileKeys.Count)
            {
                ProfileButtons[i - profileOffset].SetActive(true);
                ProfileButtonText[i - profileOffset].text = profileKeys[i];
            }
            else
            {
                ProfileButtons[i - profileOffset].SetActive(false);
            }
        }

		ProfileButtons[0].GetComponent<Selectable>().Select();
		
		CheckPageButtons();
	}
	
	public void ChangeProfilePageRight()
	{
		profileOffset += 8;
		
		for(int i = profileOffset; i < ProfileButtons.Length + profileOffset; i++)
        {
            if (i < profileKeys.Count)
            {
                ProfileButtons[i - profileOffset].SetActive(true);
                ProfileButtonText[i - profileOffset].text = profileKeys[i];
            }
            else
            {
                ProfileButtons[i - profileOffset].SetActive(false);
            }
        }

		// With 8 buttons, button 0 on a page reached by the next arrow always holds a name,
		// because that arrow only shows when names exist past the previous page.
		ProfileButtons[0].GetComponent<Selectable>().Select();
		
		CheckPageButtons();
	}
	
	void CheckPageButtons()
	{
		// No +1 here because the new-profile button sits outside the paged list: with 8 buttons, 9
		// names turn the next arrow on.
		if(profileKeys.Count > ProfileButtons.Length + profileOffset)
			SetPageButtonsNext(true);
		else
			SetPageButtonsNext(false);
		
		if(profileOffset > 0)
			SetPageButtonsPrev(true);
		else
			SetPageButtonsPrev(false);
	}
	
	public void HideListOfProfiles()
	{
		for(int i = 0; i < ProfileButtons.Length; i++)
        {
            ProfileButtons[i].SetActive(false);
        }

		SetPageButtonsNext(false);
		SetPageButtonsPrev(false);
	}
	
	public void SelectProfileEdit(int key)
	{
		buttonEditMenu.SetActive(true);
		buttonEditMenu.GetComponentInChildren<Selectable>().Select();
		// Looks the profile up by the button's displayed text, so that text must be a key of
		// pm.availableProfiles.
		editingProfile = pm.availableProfiles[ProfileButtonText[key].text];
		seletedProfileText.text = ProfileButtonText[key].text;
		
		SetInputTextToMatchProfile();
		HideListOfProfiles();
	}
	
	public void SaveProfileChanges()
	{
		// Saves under the profile's own name; ShowListOfProfiles then returns to page 0.
		pm.SaveProfile(editingProfile.profileName);
		buttonEditMenu.SetActive(false);
		ShowListOfProfiles();
	}
	
	public void CancelNewProfile()
	{
		// SendMessage calls Reset on every component of newNameEdit that defines it.
		newNameEdit.SendMessage("Reset");
		newNameEdit.SetActive(false);
		ShowListOfProfiles();
	}
	
	public void SaveNewProfile()
	{
		// This saves whatever editingProfile holds, so it must already be the newly named profile.
		// An existing name leaves it null (NewProfile refuses the name), and nothing is saved.
		if (editingProfile != null)
			pm.SaveProfile(editingProfile.profileName);
		newNameEdit.SetActive(false);
		ShowListOfProfiles();
	}
	
	public void DeleteProfile()
	{
		// The deleted flag is written out by SaveProfile before the entry leaves
		// availableProfiles.
		editingProfile.deletedProfile = true;
		pm.SaveProfile(editingProfile.profileName);
		pm.availableProfiles.Remove(editingProfile.profileName);
		
		buttonEditMenu.SetActive(false);
		// Selected here too because ShowListOfProfiles returns before its own Select when this was
		// the last profile.
		NewProfileButton.GetComponent<Selectable>().Select();
		ShowListOfProfiles();
	}
	
	public void OpenNewProfile()
	{
		HideListOfProfiles();
		newNameEdit.SetActive(true);
		newNameEdit.GetComponentInChildren<Selectable>().Select();
		
	}
	
	public void EditButton(int buttonID)
	{
		// Kept for whichever ChangeInputButton handler the actions menu calls next.
		editingButton = buttonID;
		buttonActionsMenu.SetActive(true);
		buttonActionsMenu.GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonShoot()
	{
		// Each handler stores the action, writes the matching ButtonOptions label directly, closes
		// the picker and returns focus to the input just edited; for example, EditButton(3)
		// followed by this sets slot 3 to Attack and shows "Shoot".
		editingProfile.SetInputAction(editingButton, ButtonAction.Attack, true);
		EditInputText[editingButton].text = "Shoot";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonJump()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.Jump, true);
		EditInputText[editingButton].text = "Jump";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonSlide()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.Dash, true);
		EditInputText[editingButton].text = "Slide";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonUltimate()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.SpecialAttack, true);
		EditInputText[editingButton].text = "Ultimate";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonManuever()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.SpecialMove, true);
		EditInputText[editingButton].text = "Manuever";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonPickup()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.Pickup, true);
		EditInputText[editingButton].text = "Pickup";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
	
	public void ChangeInputButtonNone()
	{
		editingProfile.SetInputAction(editingButton, ButtonAction.None, true);
		EditInputText[editingButton].text = "None";
		buttonActionsMenu.SetActive(false);
		EditInputButtons[editingButton].GetComponentInChildren<Selectable>().Select();
	}
}
