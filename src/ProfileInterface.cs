/*
 * One player's profile picker on the character select screen, paging saved profile names into a
 * fixed set of slot objects with an extra "New" slot after the last name. Start hides everything,
 * ShowListOfProfiles fills the first page, and the page-change methods move profileOffset by 8 and
 * refill the slots. CheckPageButtons reloads the names from pm to decide which arrows show.
 * Choosing a slot calls SelectProfile, which writes the profile into gd.Players[pid] and closes
 * the picker, while StartNewProfile, HideNewProfile and SaveNewProfile switch between the list and
 * the letter-entry object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileInterface : MonoBehaviour {

	/// <summary>
	/// Index into gd.Players and the value given to every slot's CursorHoverButton.
	/// </summary>
	public int pid = 0;
    public XInputDotNetPure.PlayerIndex playerID;
	GlobalData gd;
	public ProfileManager pm;
	
	public GameObject[] profileObjects;
	public Transform profileMask;
	public GameObject letterInputParent;
	public SpriteRenderer bgSprite;
	public SpriteRenderer profileButtonSprite;
	
	public CharacterSelectObject charSelect;
	
	public tk2dTextMesh profileTextDefault;
	public tk2dTextMesh profileTextSelection;
	public Sprite boxSpriteDefault;
	public Sprite boxSpriteSelection;
	
	/// <summary>
	/// Index in profileKeys of the first name on the current page; moves in steps of 8.
	/// </summary>
	int profileOffset;
	
	public GameObject prevProfilesButton;
	public GameObject nextProfilesButton;

    /// <summary>
    /// Cached names from pm; on a page, slot i shows profileKeys[profileOffset + i].
    /// </summary>
    List<string> profileKeys;
	
	// Use this for initialization
	void Start () {
		gd = FindObjectOfType<GlobalData>();
		HideAll();
		SetDefaultProfileButton();
		
		SetPageButtonsNext(false);
		SetPageButtonsPrev(false);

		bgSprite.color = Color.clear;
	}
	
	void HideAll()
	{
		for(int i = 0; i < profileObjects.Length; i++)
        {
            // Tags every slot with this player's pid before hiding it.
            profileObjects[i].GetComponent<CursorHoverButton>().playerID = pid;
            profileObjects[i].SetActive(false);
        }
	}
	
	public void ShowListOfProfiles()
	{
		profileOffset = 0;
		profileKeys = pm.GetAvailableProfiles();

        // With no saved profiles only slot 0 shows, as "New" with profileIndex -1, and
        // CheckPageButtons is skipped.
        if (profileKeys.Count == 0)
        {
            profileObjects[0].SetActive(true);
            profileObjects[0].GetComponent<CharacterSelectProfileObject>().SetText("New");
            profileObjects[0].GetComponent<CharacterSelectProfileObject>().dad = this;
            profileObjects[0].GetComponent<CharacterSelectProfileObject>().profileIndex = -1;
            profileObjects[0].GetComponent<CursorHoverButton>().playerID = pid;

            for (int i = 1; i < profileObjects.Length; i++)
            {
                profileObjects[i].SetActive(false);
            }
            return;
        }

		for(int i = 0; i < profileObjects.Length; i++)
        {
            if (i < profileKeys.Count)
            {
                profileObjects[i].SetActive(true);
                profileObjects[i].GetComponent<CharacterSelectProfileObject>().SetText(profileKeys[i]);
                profileObjects[i].GetComponent<CursorHoverButton>().playerID = pid;
                profileObjects[i].GetComponent<CharacterSelectProfileObject>().dad = this;
                // profileIndex is the slot's position on the page, not the key's index in
                // profileKeys.
                profileObjects[i].GetComponent<CharacterSelectProfileObject>().profileIndex = i;
            }
            else
            {
                profileObjects[i].SetActive(false);
            }
        }

        // Adds "New" only when the last name falls on this page and a slot is free after it: with
        // 8 slots, 5 names put "New" in slot 5, while 8 names fill page 0 and "New" lands in slot
        // 0 of the next page.
        if (profileKeys.Count < profileObjects.Length + profileOffset)
        {
            NewProfileButtonEnd();
        }

		CheckPageButtons();
	}

    void NewProfileButtonEnd()
    {
        // Slot right after the last name; the callers' check keeps it below profileObjects.Length.
        int end = profileKeys.Count - profileOffset;

        profileObjects[end].SetActive(true);
        profileObjects[end].GetComponent<CharacterSelectProfileObject>().SetText("New");
        profileObjects[end].GetComponent<CharacterSelectProfileObject>().dad = this;
        profileObjects[end].GetComponent<CharacterSelectProfileObject>().profileIndex = -1;
        profileObjects[end].GetComponent<CursorHoverButton>().playerID = pid;
    }

	public void ChangeProfilePageLeft()
	{
		// Refuses to move before the first page.
		if(profileOffset - 8 < 0)
			return;
			
		profileOffset -= 8;
		
		for(int i = profileOffset; i < profileObjects.Length + profileOffset; i++)
        {
            if (i < profileKeys.Count)
            {
                profileObjects[i - profileOffset].SetActive(true);
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().SetText(profileKeys[i]);
                profileObjects[i - profileOffset].GetComponent<CursorHoverButton>().playerID = pid;
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().dad = this;
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().profileIndex = i - profileOffset;
            }
            else
            {
                profileObjects[i - profileOffset].SetActive(false);
            }
        }
		
		if(profileKeys.Count < profileObjects.Length + profileOffset)
        {
            NewProfileButtonEnd();
        }
		
		CheckPageButtons();
	}
	
	public void ChangeProfilePageRight()
	{
		// There is no bound check here; CheckPageButtons shows the next arrow only when names or
		// the "New" slot lie beyond the current page.
		profileOffset += 8;
		
		for(int i = profileOffset; i < profileObjects.Length + profileOffset; i++)
        {
            if (i < profileKeys.Count)
            {
                profileObjects[i - profileOffset].SetActive(true);
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().SetText(profileKeys[i]);
                profileObjects[i - profileOffset].GetComponent<CursorHoverButton>().playerID = pid;
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().dad = this;
                profileObjects[i - profileOffset].GetComponent<CharacterSelectProfileObject>().profileIndex = i - profileOffset;
            }
            else
            {
                profileObjects[i - profileOffset].SetActive(false);
            }
        }

        if (profileKeys.Count < profileObjects.Length + profileOffset)
        {
            NewProfileButtonEnd();
        }

		CheckPageButtons();
	}
	
	void CheckPageButtons()
	{
		profileKeys = pm.GetAvailableProfiles();
		
		// The +1 counts the "New" slot: with 8 slots and 8 names, 9 > 8 turns the next arrow on so
		// "New" can be reached on page two.
		if(profileKeys.Count+1 > profileObjects.Length + profileOffset)
			SetPageButtonsNext(true);
		else
			SetPageButtonsNext(false);
		
		if(profileOffset > 0)
			SetPageButtonsPrev(true);
		else
			SetPageButtonsPrev(false);
	}
	
	public void SetPageButtonsPrev(bool state)
	{
		prevProfilesButton.SetActive(state);
	}
	
	public void SetPageButtonsNext(bool state)
	{
		nextProfilesButton.SetActive(state);
	}
	
	public void HideProfiles()
	{
		charSelect.HideProfileManager();
		
		SetPageButtonsNext(false);
		SetPageButtonsPrev(false);
	}
	
	public void ResetInterface()
	{
		bgSprite.color = Color.clear;
		
		foreach(GameObject g in profileObjects)
			g.SetActive(false);
			
		SetPageButtonsNext(false);
		SetPageButtonsPrev(false);
	}
	
	public void StartNewProfile()
	{
		foreach(GameObject g in profileObjects)
			g.SetActive(false);
		
		letterInputParent.SetActive(true);
		// Hides the player's cursor while letter entry is open; HideNewProfile turns it back on.
		charSelect.playerCursor.gameObject.SetActive(false);
		
		SetPageButtonsNext(false);
		SetPageButtonsPrev(false);
	}
	
	public void HideNewProfile()
	{
		letterInputParent.GetComponent<NewProfileInput>().Reset();
		letterInputParent.SetActive(false);
		charSelect.playerCursor.gameObject.SetActive(true);
		
		ShowListOfProfiles();
	}
	
	public void SetDefaultProfileButton()
	{
		profileTextSelection.GetComponent<MeshRenderer>().enabled = false;
		profileTextDefault.GetComponent<MeshRenderer>().enabled = true;
		
		profileButtonSprite.sprite = boxSpriteDefault;
	}
	
	public void SetSelectedProfileButton()
	{
		profileTextSelection.GetComponent<MeshRenderer>().enabled = true;
		profileTextDefault.GetComponent<MeshRenderer>().enabled = false;
		
		profileButtonSprite.sprite = boxSpriteSelection;
		
		// Shows the name of the profile currently assigned to this player, which SelectProfile
		// sets just before calling this.
		profileTextSelection.text = gd.Players[pid].Profile.profileName;
	}
	
	public void SelectProfile(string key)
	{
		// key must exist in pm.availableProfiles or the indexer throws KeyNotFoundException.
		gd.Players[pid].Profile = pm.availableProfiles[key];
        SetSelectedProfileButton();
		charSelect.playerCursor.setThisFrame = false;
		HideProfiles();
	}
	
	public void SaveNewProfile(string newProfileName)
	{
		// Copies the player's current profile under the new name; SelectProfile then looks that
		// name up in pm.availableProfiles, so it must be registered there by this point.
		PlayerProfile tempPp = pm.NewProfileCopy(newProfileName, gd.Players[pid].Profile);
		pm.SaveProfile(newProfileName);
        SelectProfile(newProfileName);
		HideNewProfile();
		// Runs after HideNewProfile has repopulated the list and re-enabled the arrows, so this
		// call turns them off again and hands back to charSelect.
		HideProfiles();
	}
}
