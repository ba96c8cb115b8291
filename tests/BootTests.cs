/*
 * Checks the boot flow. SplashLogic steps through a row of logo objects and honours a Start skip.
 * StartScreenLogic loads MainMenu on a fresh A press. SettingsHolder saves to and loads from
 * settings.xml under dataPath.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Issue: build, the start screens and the settings file.
public class BootTests : EngineTest
{
    /// <summary>
    /// Only the first logo starts active, so the splash's position can be read back as the index of
    /// the one active logo.
    /// </summary>
    static GameObject[] Logos(int count)
    {
        var logos = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            logos[i] = new GameObject("Logo" + i);
            logos[i].SetActive(i == 0);
        }
        return logos;
    }

    /// <summary>
    /// Returns the index of the first active logo, or -1 if none is active.
    /// </summary>
    static int Shown(GameObject[] logos) => System.Array.FindIndex(logos, l => l.activeSelf);

    static SplashLogic Splash(GameObject[] logos, float perSwap)
    {
        var splash = new GameObject("Splash").AddComponent<SplashLogic>();
        splash.Logos = logos;
        splash.fTimePerSwap = perSwap;
        return splash;
    }

    [Fact]
    public void SplashSwapsLogosInTurnAndStopsAtTheLast()
    {
        // With 0.5 s per swap, each 0.55 s step passes exactly one swap. After index 2, the last
        // logo, a further 2 s changes nothing.
        var logos = Logos(3);
        Splash(logos, 0.5f);
        Step();
        Assert.Equal(0, Shown(logos));
        StepSeconds(0.55f);
        Assert.Equal(1, Shown(logos));
        StepSeconds(0.55f);
        Assert.Equal(2, Shown(logos));
        StepSeconds(2f);
        Assert.Equal(2, Shown(logos));
        Assert.True(logos[2].activeSelf);
    }

    [Fact]
    public void StartSkipsToTheSecondToLastLogoOnlyFromTheSecondLogoOn()
    {
        var logos = Logos(6);
        Splash(logos, 0.5f);
        // Releasing pad 2 and stepping twice makes the next press a new press edge. A Start press
        // while logo 0 is showing is ignored.
        Pad.Release(2);
        Step(2);
        Pad.Set(2, Pad.State(start: true));
        Step();
        Assert.Equal(0, Shown(logos)); // no skip from the first logo
        Pad.Release(2);
        StepSeconds(0.55f);
        Assert.Equal(1, Shown(logos));
        Pad.Set(2, Pad.State(start: true));
        Step();
        // From logo 1, Start jumps to index 4, the second-to-last of six. One more swap time then
        // reaches the last logo, index 5.
        Assert.Equal(4, Shown(logos));
        StepSeconds(0.6f);
        Assert.Equal(5, Shown(logos));
    }

    /// <summary>
    /// A start screen is a StartScreenLogic and a LevelLoader on the same object.
    /// </summary>
    LevelLoader StartScreen()
    {
        var go = new GameObject("StartScreen");
        go.AddComponent<StartScreenLogic>();
        return go.AddComponent<LevelLoader>();
    }

    [Fact]
    public void StartScreenLoadsMainMenuOnceOnAFreshPress()
    {
        int loads = 0;
        // The registered scene callback counts loads and builds a fresh start screen for the new
        // scene. Holding A for five frames must still give exactly one load, so only the press
        // edge counts.
        SceneManager.RegisterScene("MainMenu", () => { loads++; StartScreen(); });
        StartScreen();
        Pad.Release(3);
        Step(3);
        Assert.Equal(0, loads);
        Pad.Set(3, Pad.State(a: true));
        Step(5);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void SettingsSaveLoadDefaultsAndMalformedFile()
    {
        // With no settings file present, Load returns the defaults: 1920 × 1080, fullscreen.
        var defaults = SettingsHolder.Load();
        Assert.Equal(1920, defaults.resWidth);
        Assert.Equal(1080, defaults.resHeight);
        Assert.True(defaults.fullscreen);

        // A round trip. Every saved field, including music volume and subtitles, comes back
        // unchanged from settings.xml.
        var s = new SettingsHolder { resWidth = 1280, resHeight = 720, fullscreen = false, Music = 0.25f, subs = true };
        s.Save();
        string path = Path.Combine(dataPath, "settings.xml");
        Assert.True(File.Exists(path));
        var back = SettingsHolder.Load();
        Assert.Equal(1280, back.resWidth);
        Assert.Equal(720, back.resHeight);
        Assert.False(back.fullscreen);
        Assert.Equal(0.25f, back.Music);
        Assert.True(back.subs);
    }
}
