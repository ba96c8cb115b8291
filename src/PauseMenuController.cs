/*
 * A pause menu built on MenuController whose empty Update override skips the base cancel check, so
 * B does not close it and only ResumeGame does. Each enable restores a saved canvas size and
 * silences looping player sounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseMenuController : MenuController {

    public GameObject settingsMenuPrefab;
    public GameObject quitMenuPrefab;

    void OnEnable()
    {
        if (OldResolution.x > 0)
        {
            print("please");
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(OldResolution.x, OldResolution.y);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(OldResolution.x, OldResolution.y);
            GetComponent<RectTransform>().sizeDelta = new Vector2(OldResolution.x, OldResolution.y);
        }
        StopPlayerNoises();
    }

	public override void Update () {
	}

    public void OpenSettingsMenu()
    {
        if (settingsMenuPrefab != null)
        {
            OpenMenu(settingsMenuPrefab);
        }
        // Saved even when no prefab is set. When the settings menu closes, its KillMenu re-shows
        // this object and OnEnable puts this size back.
        OldResolution = GetComponent<RectTransform>().sizeDelta;
    }

    public void OpenQuitMenu()
    {
        if (quitMenuPrefab != null)
        {
            OpenMenu(quitMenuPrefab);
        }
    }

    public void ResumeGame()
    {
        tkfm_uiCom.playUI(TKFM.audioUI.sel_1);
        KillMenu();
    }
}
