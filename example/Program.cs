// The start: plays the engine's part for the boot scene, presses Start on pad 1 once the start
// screen shows, and prints each scene load and what is shown, until the main menu loads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

static class Program
{
    const ButtonState Up = ButtonState.Released, Down = ButtonState.Pressed;

    static GamePadState Pad(ButtonState start) => new GamePadState(true,
        new GamePadButtons(start, Up, Up, Up, Up, Up, Up, Up, Up, Up, Up),
        new GamePadDPad(Up, Up, Up, Up), default, default);

    static GameObject[] logos;

    // The boot scene as it would hold it: the splash logos, the last of which is the start screen.
    static void BuildSplash()
    {
        string[] names = { "Studio logo", "Engine logo", "Audio logo", "Start screen" };
        logos = names.Select(n => new GameObject(n)).ToArray();
        for (int i = 1; i < logos.Length; i++) logos[i].SetActive(false);
        logos[3].AddComponent<StartScreenLogic>();
        var splash = new GameObject("SplashLogic").AddComponent<SplashLogic>();
        splash.Logos = logos;
        splash.fTimePerSwap = 1.5f;
        new GameObject("LevelLoader").AddComponent<LevelLoader>();
        var global = new GameObject("GlobalData");
        global.SetActive(false);
        global.AddComponent<GlobalData>().Players = Enumerable.Range(0, 4).Select(i => new PlayerManager()).ToArray();
        global.SetActive(true);
    }

    static void Main()
    {
        // settings.xml is read from here; a saved resolution is applied at boot.
        Application.persistentDataPath = AppContext.BaseDirectory;
        if (!System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "settings.xml")))
            new SettingsHolder { resWidth = 1280, resHeight = 720, fullscreen = false }.Save();
        SceneManager.RegisterScene("Splash", BuildSplash);
        SceneManager.RegisterScene("MainMenu", () => { });
        GamePad.SetState(PlayerIndex.One, Pad(Up));

        SceneManager.LoadScene("Splash");
        var settings = GlobalData.instance.currentSettings;
        Console.WriteLine($"settings.xml: {settings.resWidth}x{settings.resHeight}, fullscreen {settings.fullscreen}; " +
            $"screen now {Screen.width}x{Screen.height}, fullscreen {Screen.fullScreen}");
        string scene = null, shown = null;
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            if (SceneManager.GetActiveScene().name != scene)
            {
                scene = SceneManager.GetActiveScene().name;
                Console.WriteLine($"[{Time.time,5:0.00}s] scene loaded: {scene}");
                if (scene == "MainMenu") return;
            }
            string now = logos.FirstOrDefault(l => l != null && l.activeSelf)?.name;
            if (now != shown)
            {
                shown = now;
                Console.WriteLine($"[{Time.time,5:0.00}s] shown: {shown}");
                if (shown == "Start screen")
                {
                    Engine.Step(1f / 60f);
                    Console.WriteLine($"[{Time.time,5:0.00}s] pad 1 presses Start");
                    GamePad.SetState(PlayerIndex.One, Pad(Down));
                }
            }
            Engine.Step(1f / 60f);
        }
        Console.WriteLine("the main menu never loaded");
        Environment.Exit(1);
    }
}
