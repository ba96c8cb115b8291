/*
 * Settings menu that reads the shared SettingsHolder from GlobalData and mirrors it into the
 * fullscreen toggle and four volume sliders. The panel methods switch which of the audio, display
 * and profile panels is shown, leaving only one active. Fullscreen and resolution changes are
 * written to the holder and saved at once. A resolution change rebuilds this menu from prefabRoot
 * and hands the active flag to the new copy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SettingsMenuController : MenuController
{
    public GameObject prefabRoot, displayMenuHolder, audioMenuHolder, profilesMenuHolder;
    public GameObject setting_audioMaster, setting_audioMus, setting_audioSfx, setting_audioVox;

    public Toggle resolutionFullscreenToggle;

    public SettingsHolder curSettings;
    // Use this for initialization
    void Start()
    {
        curSettings = FindObjectOfType<GlobalData>().currentSettings;
        resolutionFullscreenToggle.isOn = curSettings.fullscreen;
        // Applies the stored mode so the screen matches the settings, and saves once more.
        SetFullscreen(curSettings.fullscreen);
        refreshAudioSettings();
    }
    public void refreshAudioSettings() {
        print("MAS: " + curSettings.Master + "\tMUS: " + curSettings.Music + "\nSFX: " + curSettings.SFX + "\tVOX: " + curSettings.Voice);
        // The sliders are set only when all four are assigned; one missing reference skips all of
        // them.
        if (setting_audioMaster != null && setting_audioMus != null && setting_audioSfx != null && setting_audioVox != null) {
            setting_audioMaster.GetComponent<Slider>().value = curSettings.Master;
            setting_audioMus.GetComponent<Slider>().value = curSettings.Music;
            setting_audioSfx.GetComponent<Slider>().value = curSettings.SFX;
            setting_audioVox.GetComponent<Slider>().value = curSettings.Voice;
        }
    }
    public void TestButton() {
        tkfm_uiCom.playUI(TKFM.audioUI.def);
        print("ohhh banana");
    }
    public void SettingsAudio() {
        tkfm_uiCom.playUI(TKFM.audioUI.def);
        print("Audio Settings Button");
        refreshAudioSettings();
        audioMenuHolder.SetActive(true);
        displayMenuHolder.SetActive(false);
        profilesMenuHolder.SetActive(false);
    }
    public void SettingsDisplay() {
        tkfm_uiCom.playUI(TKFM.audioUI.def);
        print("Display Settings Button");
        audioMenuHolder.SetActive(false);
        displayMenuHolder.SetActive(true);
        profilesMenuHolder.SetActive(false);
    }
    public void SettingsProfile() {
        tkfm_uiCom.playUI(TKFM.audioUI.def);
        print("Profile Settings Button");
        audioMenuHolder.SetActive(false);
        displayMenuHolder.SetActive(false);
        profilesMenuHolder.SetActive(true);
        // SendMessage calls ShowListOfProfilesFirst on the components of the profiles panel; Unity
        // logs an error if none of them has it.
        profilesMenuHolder.SendMessage("ShowListOfProfilesFirst");
    }

    public void ManuallySetScreenRes(Resolution _res)
    {
        print("Changing RES to: " + _res.width + " X " + _res.height);
        curSettings.resWidth = _res.width;
        curSettings.resHeight = _res.height;
        // Keeps the current fullscreen state and changes only the size.
        Screen.SetResolution(_res.width, _res.height, Screen.fullScreen);
        curSettings.Save();
        GameObject newMenu = Instantiate(prefabRoot);
        newMenu.name = "SettingsMenu";
        // Destroy takes effect at the end of the frame, so the lines after it still run on this
        // instance.
        Destroy(gameObject);
        active = false;
        newMenu.GetComponent<MenuController>().active = true;
    }
    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
        curSettings.fullscreen = isFullscreen;
        curSettings.Save();
    }
    public void BackButton()
    {
        // Saves before the inherited KillMenuDelay closes the menu.
        curSettings.Save();
        tkfm_uiCom.playUI(TKFM.audioUI.def);
        StartCoroutine(KillMenuDelay());
    }
}
