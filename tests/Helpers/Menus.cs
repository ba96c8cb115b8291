using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XInputDotNetPure;

// Menus as their prefabs and scenes hold them: a RectTransform root with the MenuController (and
// the Canvas it requires), its UIButtons as children in buttonList from the top down, onClick wired
// to menu methods; the scene's EventSystem carries its StandaloneInputModule.
public static class Menus
{
    public static T Menu<T>(string name, params string[] buttons) where T : MenuController
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        T m = go.AddComponent<T>();
        m.buttonList = buttons.Select((b, i) =>
        {
            var u = Child(go, b, -100 * i).AddComponent<UIButton>();
            u.audio_hoverSF = TKFM.audioUI.hover_1;
            return u;
        }).ToArray();
        return m;
    }

    public static GameObject Child(GameObject parent, string name, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(0, y);
        return go;
    }

    public static void Wire(MenuController m, int button, UnityAction call) =>
        m.buttonList[button].GetComponent<Button>().onClick.AddListener(call);

    // A player's press: pad 1's D-pad moves the selection up or down the menu's column until it is
    // on the target, then A.
    public static void Press(MenuController m, int button) => Press(m.buttonList[button].gameObject);

    public static void Press(GameObject target)
    {
        for (int n = 0; n < 8 && EventSystem.current.currentSelectedGameObject != target; n++)
        {
            float from = EventSystem.current.currentSelectedGameObject.transform.position.y;
            Tap(Pad.State(down: target.transform.position.y < from, up: target.transform.position.y > from));
        }
        Tap(Pad.State(a: true));
    }

    // Pad 1 held for five frames, as a hand holds a button, then released for a frame.
    public static void Tap(GamePadState state)
    {
        Pad.Set(0, state);
        for (int i = 0; i < 5; i++) Engine.Step(1f / 60f);
        Pad.Release(0);
        Engine.Step(1f / 60f);
    }

    public static GameObject Prefab(string path, Component c)
    {
        Resources.Register(path, c.gameObject);
        return c.gameObject;
    }

    // What the boot scene keeps: GlobalData, the UI sounds and the audio settings manager.
    public static audio_fmodSettingsManager Boot()
    {
        Fighters.NewGlobalData();
        new GameObject("UIAudio").AddComponent<audio_UiManager>();
        return new GameObject("AudioSettings").AddComponent<audio_fmodSettingsManager>();
    }

    public static Canvas Canvas()
    {
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        return new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    }

    // The settings menu prefab; prefabRoot is its own root, and the sliders call the scene's manager.
    public static SettingsMenuController Settings(audio_fmodSettingsManager audio)
    {
        var s = Menu<SettingsMenuController>("SettingsMenu", "Back", "Audio", "Display");
        Wire(s, 0, s.BackButton);
        Wire(s, 1, s.SettingsAudio);
        Wire(s, 2, s.SettingsDisplay);
        s.prefabRoot = s.gameObject;
        s.displayMenuHolder = Child(s.gameObject, "Display", -300);
        s.audioMenuHolder = Child(s.gameObject, "Audio", -300);
        s.profilesMenuHolder = Child(s.gameObject, "Profiles");
        s.audioMenuHolder.SetActive(false);
        s.profilesMenuHolder.SetActive(false);
        s.resolutionFullscreenToggle = Child(s.displayMenuHolder, "Fullscreen").AddComponent<Toggle>();
        s.resolutionFullscreenToggle.onValueChanged.AddListener(s.SetFullscreen);
        var res = Child(s.displayMenuHolder, "Resolution");
        res.AddComponent<MenuResolutionHolderScroller>();
        Child(res, "Label").AddComponent<Text>();
        GameObject[] sliders = new UnityAction<float>[] { audio.updateMaster, audio.updateMusic, audio.updateSFX, audio.updateVO }
            .Select((f, i) =>
            {
                var sl = Child(s.audioMenuHolder, "Slider" + i, -100 * i).AddComponent<Slider>();
                sl.onValueChanged.AddListener(f);
                return sl.gameObject;
            }).ToArray();
        s.setting_audioMaster = sliders[0];
        s.setting_audioMus = sliders[1];
        s.setting_audioSfx = sliders[2];
        s.setting_audioVox = sliders[3];
        Prefab("UI/SettingsMenu", s);
        return s;
    }

    // The main menu scene: the root menu (Play, Settings, Quit) on the canvas, its title text, and
    // the prefabs it opens. "UI/MenuTest" opens "UI/MenuTest2".
    public static MenuController MainMenu(audio_fmodSettingsManager audio)
    {
        Canvas canvas = Canvas();
        new GameObject("MenuText").AddComponent<Text>();
        var child = Menu<MenuController>("MenuTest", "More", "Back");
        Wire(child, 0, child.OpenMenu02);
        Wire(child, 1, child.KillMenu);
        Prefab("UI/MenuTest", child);
        var child2 = Menu<MenuController>("MenuTest2", "Back");
        Wire(child2, 0, child2.KillMenu);
        Prefab("UI/MenuTest2", child2);
        GameObject settings = Settings(audio).gameObject;

        var root = Menu<MenuController>("MainMenu", "Play", "Settings", "Quit");
        root.gameObject.AddComponent<MainMenuController>();
        root.transform.SetParent(canvas.transform, false);
        Wire(root, 0, root.OpenMenu01);
        Wire(root, 1, () => root.OpenMenu(settings));
        Wire(root, 2, root.QuitGame);
        root.gameObject.SetActive(true);
        return root;
    }

    // A stage with a pausing player (PlayerStart and its sound manager), the gameplay music, and
    // the pause menu prefab (Resume, Settings, Quit).
    public static PlayerStart Stage(audio_fmodSettingsManager audio)
    {
        Canvas();
        new GameObject("Main Camera").AddComponent<CameraController>();
        new GameObject("GameplayMusic").AddComponent<audio_gameplayMusicPersister>();
        var pause = Menu<PauseMenuController>("PauseMenu", "Resume", "Settings", "Quit");
        Wire(pause, 0, pause.ResumeGame);
        Wire(pause, 1, pause.OpenSettingsMenu);
        Wire(pause, 2, pause.GoToMainMenu);
        pause.settingsMenuPrefab = Settings(audio).gameObject;
        Prefab("UI/PauseMenu", pause);
        var player = new GameObject("Player");
        var sfx = player.AddComponent<audio_playerAudioManager>();
        sfx.movementDashEvent = "event:/sfx/player/dash";
        sfx.movementWallSlideEvent = "event:/sfx/player/wallSlide";
        return player.AddComponent<PlayerStart>();
    }
}
