/*
 * Settings-menu version of name entry. The four LetterSelection slots are moved by their own
 * settings methods, Reset puts each back on entry 10, and SubmitNewProfile builds the name from
 * them.
 */
using UnityEngine;

public class NewProfileInputSettingsMenu : MonoBehaviour {

    public LetterSelection[] letters;
    public ProfileManager pm;
    public ProfileSettingsMenuController psmc;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Reset()
    {
        letters[0].SetLetterSettingsMenu(10);
        letters[1].SetLetterSettingsMenu(10);
        letters[2].SetLetterSettingsMenu(10);
        letters[3].SetLetterSettingsMenu(10);
    }

    public void SubmitNewProfile()
    {
        // The new profile is stored on psmc.editingProfile before SaveNewProfile is called.
        psmc.editingProfile = pm.NewProfile(letters[0].GetChar() + letters[1].GetChar() + letters[2].GetChar() + letters[3].GetChar());
        psmc.SaveNewProfile();
    }

    public void CancelNewProfile()
    {
        psmc.CancelNewProfile();
    }
}
