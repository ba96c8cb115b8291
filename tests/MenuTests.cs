/*
 * Drives the menu scripts with simulated gamepad input and counted Step calls, then reads back
 * positions, interactability, selection, sounds, scene changes, time scale and saved settings. The
 * Menus helpers build each menu, and Pad or Menus.Press supplies the input. Timing matters
 * throughout: a menu slides in over several steps and only accepts presses after that, so tests
 * wait a set number of steps before each action. Most tests end by asserting that Debug.Errors is
 * empty.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

// Issue 9: menus, settings and the pause menu.
public class MenuTests : EngineTest
{
    /// <summary>
    /// Matches on both the event path and Started, so instances that were created but not started
    /// do not count.
    /// </summary>
    static bool Played(string path) => RuntimeManager.Instances.Any(i => i.Path == path && i.Started);

    /// <summary>
    /// Counts started hover-sound instances. Tests compare the count before and after an input, so
    /// one selection change must add exactly one.
    /// </summary>
    static int Hovers() => RuntimeManager.Instances.Count(i => i.Path == "event:/ui/ui_menu_hover_1" && i.Started);

    /// <summary>
    /// Single throws unless exactly one other MenuController exists, so use this only when one menu
    /// has opened beside the given one.
    /// </summary>
    static MenuController Other(MenuController m) => Object.FindObjectsOfType<MenuController>().Single(o => o != m);

    static void PressB(int pad)
    {
        // Holds B for five steps and then releases it, so the menu sees a full press. The pad
        // index lets tests check which controller may go back.
        Pad.Set(pad, Pad.State(b: true));
        Step(5);
        Pad.Release(pad);
    }

    [Fact]
    public void MainMenuSlidesInSelectsOpensAndClosesChildMenus()
    {
        MenuController root = null;
        // The scene callback stores the built menu in root, so it can be read once LoadScene has
        // run the callback.
        SceneManager.RegisterScene("MainMenu", () => root = Menus.MainMenu(Menus.Boot()));
        SceneManager.LoadScene("MainMenu");
        Button play = root.buttonList[0].GetComponent<Button>();
        // Five steps in, the menu is still sliding in from the right (x above 100) and Play is not
        // interactable. Twelve more steps bring it to x = 0 and enable it.
        Step(5);
        Assert.True(root.transform.localPosition.x > 100);
        Assert.False(play.interactable);
        Step(12);
        Assert.True(play.interactable);
        Assert.Equal(0f, root.transform.localPosition.x, 1);
        // After the slide, the first button is selected: it is expanded, scaled above 1.04 and
        // moved to child index 2, where Unity UI draws it over earlier siblings. A hover sound has
        // also started.
        Step(8);
        UIButton first = root.buttonList[0], second = root.buttonList[1];
        Assert.True(first.expanded);
        Assert.Same(first.transform, root.transform.GetChild(2));
        Assert.True(first.transform.localScale.x > 1.04f);
        int hovers = Hovers();
        Assert.True(hovers > 0);

        // Stick down at -0.9 for eight steps moves the selection by only one button and adds
        // exactly one hover sound. The old button shrinks back to scale 1 at child index 0, and
        // the new one takes index 2.
        Pad.Set(0, Pad.State(ly: -0.9f));
        Step(8);
        Pad.Release(0);
        Assert.Same(second.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(hovers + 1, Hovers());
        Assert.True(second.expanded);
        Assert.False(first.expanded);
        Assert.Same(second.transform, root.transform.GetChild(2));
        Assert.Same(first.transform, root.transform.GetChild(0));
        Assert.Equal(1f, first.transform.localScale.x, 2);

        // A on the selected second button hides the main menu and opens a SettingsMenuController
        // whose lastMenu points back to the root.
        Menus.Tap(Pad.State(a: true));
        Step(20);
        Assert.False(root.gameObject.activeSelf);
        var settings = Object.FindObjectOfType<SettingsMenuController>();
        Assert.Same(root, settings.lastMenu);
        // B from pad 1 closes settings. The destroyed component then compares equal to null
        // through Unity's overloaded ==, and the root is active again.
        PressB(1);
        Step(20);
        Assert.True(settings == null);
        Assert.True(root.active && root.gameObject.activeSelf);

        // Button 0 opens a child menu under the root's parent, slid in to x = 0 and linked back
        // through lastMenu. Its own button 0 opens a third menu that is linked to the child.
        Menus.Press(root, 0);
        Step(20);
        Assert.False(root.gameObject.activeSelf);
        MenuController child = Object.FindObjectOfType<MenuController>();
        Assert.Same(root, child.lastMenu);
        Assert.Same(root.transform.parent, child.transform.parent);
        Assert.Equal(0f, child.transform.localPosition.x, 1);
        Menus.Press(child, 0);
        Step(20);
        Assert.False(child.gameObject.activeSelf);
        Assert.Same(child, Object.FindObjectOfType<MenuController>().lastMenu);

        // Each B, from pad 2 and then pad 3, goes back one level. The first destroys the third
        // menu and shows the child; the second destroys the child and restores the root at x = 0
        // with Play interactable.
        PressB(2);
        Step(20);
        Assert.True(child.gameObject.activeSelf);
        Assert.Single(Object.FindObjectsOfType<MenuController>());
        // The title is overwritten before going back, so the later assertion shows that returning
        // to the root resets it to Main Menu and plays ui_menu_1_1.
        Text title = GameObject.Find("MenuText").GetComponent<Text>();
        title.text = "Play";
        PressB(3);
        Step(20);
        Assert.True(child == null);
        Assert.True(root.active && root.gameObject.activeSelf);
        Assert.Equal(0f, root.transform.localPosition.x, 1);
        Assert.True(play.interactable);
        Assert.Equal("Main Menu", title.text);
        Assert.True(Played("event:/ui/ui_menu_1_1"));

        // B on the root leaves it active and in place but still resets the title.
        title.text = "Play";
        PressB(0);
        Step(20);
        Assert.True(root.gameObject.activeSelf);
        Assert.Equal(0f, root.transform.localPosition.x, 1);
        Assert.Equal("Main Menu", title.text);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void MenuInputRules()
    {
        // The menu is built directly and given only three steps, short of the slide-in, so this
        // Press is expected to open nothing.
        MenuController root = Menus.MainMenu(Menus.Boot());
        Step(3);
        Menus.Press(root, 0);
        Step(20);
        Assert.Single(Object.FindObjectsOfType<MenuController>());

        // After the slide, button 0 opens a child. B comes only three steps later, while the child
        // is still sliding, and must be ignored.
        Menus.Press(root, 0);
        Step(3);
        MenuController child = Other(root);
        PressB(0);
        Step(20);
        Assert.True(child.gameObject.activeSelf);
        Assert.False(root.gameObject.activeSelf);

        // A menu opened for player two while the game is paused at timeScale 0. B from pad 0 is
        // ignored, and B from pad 1 closes it, clears paused and restores timeScale 1.
        var player = new GameObject("Player2").AddComponent<PlayerStart>();
        player.SendMessage("Initialize", PlayerIndex.Two);
        PlayerStart.paused = true;
        Time.timeScale = 0;
        var menu = Menus.Menu<MenuController>("PlayerMenu", "Back");
        menu.callingPlayer = player;
        menu.gameObject.SetActive(true);
        // Steps still advance this menu while timeScale is 0.
        Step(20);
        PressB(0);
        Step(20);
        Assert.True(menu != null);
        Assert.True(PlayerStart.paused);
        PressB(1);
        Step(20);
        Assert.True(menu == null);
        Assert.False(PlayerStart.paused);
        Assert.Equal(1f, Time.timeScale);
        // Closing the player menu leaves the child menu behind it active.
        Assert.True(child.gameObject.activeSelf);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void LeavingTheMenusLoadsScenesDropsTheGameplayMusicAndQuits()
    {
        MenuController menu = null;
        // The Results scene builds a canvas, a gameplay music persister and an EndMenu whose three
        // buttons are wired to character select, main menu and quit.
        SceneManager.RegisterScene("Results", () =>
        {
            Menus.Canvas();
            new GameObject("GameplayMusic").AddComponent<audio_gameplayMusicPersister>();
            menu = Menus.Menu<MenuController>("EndMenu", "CharacterSelect", "MainMenu", "Quit");
            Menus.Wire(menu, 0, menu.GoToCharacterSelect);
            Menus.Wire(menu, 1, menu.GoToMainMenu);
            Menus.Wire(menu, 2, menu.QuitGame);
            menu.gameObject.SetActive(true);
        });
        Menus.Boot();
        Step();
        SceneManager.LoadScene("Results");
        Step(20);
        // timeScale is zeroed before each press, so the assertion of 1 shows the handler restores
        // it. The music persister must also be gone after the scene change.
        Time.timeScale = 0;
        Menus.Press(menu, 0);
        Step();
        Assert.Equal("CharacterSelect", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<audio_gameplayMusicPersister>());

        SceneManager.LoadScene("Results");
        Step(20);
        Time.timeScale = 0;
        Menus.Press(menu, 1);
        Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<audio_gameplayMusicPersister>());

        SceneManager.LoadScene("Results");
        Step(20);
        Assert.False(Application.quitRequested);
        // No Step follows: the quit request must be raised during the press itself.
        Menus.Press(menu, 2);
        Assert.True(Application.quitRequested);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SlidesEndOnTheirTargetWhateverTheStep()
    {
        // At a step of 1/60, both slides must land on x = 0 to three decimals after 25 steps, so
        // neither may overshoot or stop short.
        Time.fixedDeltaTime = 1f / 60f;
        MenuController root = Menus.MainMenu(Menus.Boot());
        Step(25);
        Assert.Equal(0f, root.transform.localPosition.x, 3);
        Menus.Press(root, 0);
        Step(25);
        Assert.Equal(0f, Other(root).transform.localPosition.x, 3);
    }

    static SettingsMenuController OpenSettings(MenuController root)
    {
        // Waits out the main menu slide, presses button 1 and waits again. FindObjectOfType
        // returns null if no settings menu opened.
        Step(20);
        Menus.Press(root, 1);
        Step(20);
        return Object.FindObjectOfType<SettingsMenuController>();
    }

    static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };

    [Fact]
    public void DisplaySettingsSetFullscreenAndStepThroughAndApplyResolutions()
    {
        // Three ascending resolutions. The scroller starts on the last one and stops at both ends:
        // GoRight on 1920 X 1080 keeps it, and three GoLeft calls stop at 1280 X 720.
        Screen.resolutions = new[] { R(1280, 720), R(1600, 900), R(1920, 1080) };
        MenuController root = Menus.MainMenu(Menus.Boot());
        SettingsMenuController s = OpenSettings(root);
        // Settings button 2 opens the display page. Toggling fullscreen changes Screen.fullScreen
        // and also saves the setting.
        Menus.Press(s, 2);
        Assert.True(s.displayMenuHolder.activeSelf);
        Menus.Press(s.resolutionFullscreenToggle.gameObject);
        Assert.False(Screen.fullScreen);
        Assert.False(SettingsHolder.Load().fullscreen);

        var res = s.GetComponentInChildren<MenuResolutionHolderScroller>();
        Assert.Equal("1920 X 1080", res.ButtonText.text);
        res.GoRight();
        Assert.Equal("1920 X 1080", res.ButtonText.text);
        res.GoLeft();
        res.GoLeft();
        res.GoLeft();
        Assert.Equal("1280 X 720", res.ButtonText.text);
        res.GoRight();
        Assert.Equal("1600 X 900", res.ButtonText.text);
        // Applies 1600 x 900 in windowed mode and saves both dimensions.
        res.pushScreenResolution();
        Assert.Equal(1600, Screen.width);
        Assert.Equal(900, Screen.height);
        Assert.False(Screen.fullScreen);
        SettingsHolder saved = SettingsHolder.Load();
        Assert.Equal(1600, saved.resWidth);
        Assert.Equal(900, saved.resHeight);

        // Twenty steps later the old settings menu is gone. A rebuilt one is already active, still
        // linked to the root and showing the applied resolution.
        Step(20);
        Assert.True(s == null);
        var rebuilt = Object.FindObjectOfType<SettingsMenuController>();
        Assert.Equal("SettingsMenu", rebuilt.name);
        Assert.True(rebuilt.active);
        Assert.Same(root, rebuilt.lastMenu);
        Assert.Equal("1600 X 900", rebuilt.GetComponentInChildren<MenuResolutionHolderScroller>().ButtonText.text);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// Rounding to three decimals lets float volumes compare exactly with the test's levels.
    /// </summary>
    static float[] Round(params float[] v) => v.Select(f => System.MathF.Round(f, 3)).ToArray();

    static float[] Volumes()
    {
        var v = new float[4];
        // Reads the values in the same order as the levels array: master bus, then the music, sfx
        // and voice VCAs.
        RuntimeManager.GetBus("bus:/").getVolume(out v[0]);
        RuntimeManager.GetVCA("vca:/mus").getVolume(out v[1]);
        RuntimeManager.GetVCA("vca:/sfx").getVolume(out v[2]);
        RuntimeManager.GetVCA("vca:/vo").getVolume(out v[3]);
        return v;
    }

    [Fact]
    public void AudioSlidersSetVolumesAndBackSavesThemForTheNextStart()
    {
        MenuController root = Menus.MainMenu(Menus.Boot());
        SettingsMenuController s = OpenSettings(root);
        // Settings button 1 opens the audio page and hides the display page.
        Menus.Press(s, 1);
        Assert.True(s.audioMenuHolder.activeSelf);
        Assert.False(s.displayMenuHolder.activeSelf);
        var levels = new[] { 0.5f, 0.25f, 0.75f, 0f };
        var sliders = new[] { s.setting_audioMus, s.setting_audioSfx, s.setting_audioVox };
        // Master is changed through input, with five left taps expected to reach 0.5. The other
        // three sliders are set directly. The runtime volumes and GlobalData.currentSettings must
        // both match.
        Menus.Press(s.setting_audioMaster);
        for (int i = 0; i < 5; i++) Menus.Tap(Pad.State(left: true));
        for (int i = 0; i < 3; i++) sliders[i].GetComponent<Slider>().value = levels[i + 1];
        Assert.Equal(levels, Round(Volumes()));
        SettingsHolder cur = Object.FindObjectOfType<GlobalData>().currentSettings;
        Assert.Equal(levels, Round(cur.Master, cur.Music, cur.SFX, cur.Voice));

        // Back (button 0) closes settings within 40 steps, re-enables the root and must have saved
        // all four levels.
        Menus.Press(s, 0);
        Step(40);
        Assert.True(s == null);
        Assert.True(root.gameObject.activeSelf && root.active);
        SettingsHolder saved = SettingsHolder.Load();
        Assert.Equal(levels, Round(saved.Master, saved.Music, saved.SFX, saved.Voice));

        // persistentDataPath is set back after Engine.Reset, so the fresh Boot reads the file
        // saved above and reapplies the levels on its first step.
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Menus.Boot();
        Step();
        Assert.Equal(levels, Round(Volumes()));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void PauseMenuStopsLoopsResumesOpensSettingsAndQuits()
    {
        // An empty MainMenu scene is registered so that the quit button has a scene to load.
        SceneManager.RegisterScene("MainMenu", () => { });
        PlayerStart player = Menus.Stage(Menus.Boot());
        var size = new Vector2(1280, 720);
        ((GameObject)Resources.Load("UI/PauseMenu")).GetComponent<RectTransform>().sizeDelta = size;
        var sfx = player.GetComponent<audio_playerAudioManager>();
        Step(2);
        // Two looping player sounds are started so the test can check that pausing stops them.
        var dash = sfx.playLooping3DAction(ELDATO.playerAction.dash);
        var slide = sfx.playLooping3DAction(ELDATO.playerAction.wallSlide);
        // Start on pad 0 opens a pause menu under the player's main canvas. It sets paused, zeroes
        // timeScale and stops both loops.
        Pad.Set(0, Pad.State(start: true));
        Step();
        var pause = Object.FindObjectOfType<PauseMenuController>();
        Assert.Same(player, pause.callingPlayer);
        Assert.Same(player.mainCanvas.transform, pause.transform.parent);
        Assert.True(PlayerStart.paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(dash.Stopped && slide.Stopped);
        Step(20);
        // B must not close the pause menu.
        PressB(0);
        Step(20);
        Assert.True(pause.gameObject.activeSelf);

        Menus.Press(pause, 1);
        Step(20);
        Assert.False(pause.gameObject.activeSelf);
        var settings = Object.FindObjectOfType<SettingsMenuController>();
        Assert.Same(pause, settings.lastMenu);
        // The pause menu is resized while hidden. Returning from settings must restore the prefab
        // size and x = 0 and keep timeScale at 0.
        pause.GetComponent<RectTransform>().sizeDelta = new Vector2(1600, 900);
        Menus.Press(settings, 0);
        Step(40);
        Assert.True(settings == null);
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(size, pause.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(0f, pause.transform.localPosition.x, 1);
        Assert.Equal(0f, Time.timeScale);

        // Resume (button 0) destroys the menu, clears paused and restores timeScale 1.
        Menus.Press(pause, 0);
        Step(20);
        Assert.True(pause == null);
        Assert.False(PlayerStart.paused);
        Assert.Equal(1f, Time.timeScale);

        // Start is released and pressed again, so a fresh press opens a new pause menu. Its button
        // 2 loads MainMenu and restores timeScale 1.
        Pad.Release(0);
        Step();
        Pad.Set(0, Pad.State(start: true));
        Step(20);
        Menus.Press(Object.FindObjectOfType<PauseMenuController>(), 2);
        Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Debug.Errors);
    }
}
