/*
 * Checks three things: the first GlobalData becomes the instance, it keeps a profile set at
 * creation, and it applies the saved screen settings. It also checks that a second GlobalData,
 * created by a later scene, removes itself and leaves the first one's data untouched.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GlobalDataTests : EngineTest
{
    [Fact]
    public void FirstInstanceBootsAndASecondDestroysItself()
    {
        // Saved before creation so that GlobalData boots into 1280x720 windowed.
        new SettingsHolder { resWidth = 1280, resHeight = 720, fullscreen = false }.Save();
        GlobalData first = Fighters.NewGlobalData(g => g.Players[2].Profile = new PlayerProfile { profileName = "KEPT" });

        Assert.Same(first, GlobalData.instance);
        Assert.Equal(new[] { "default", "default", "KEPT", "default" }, first.Players.Select(p => p.Profile.profileName));
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Assert.False(Screen.fullScreen);

        SceneManager.RegisterScene("Stage", () => Fighters.NewGlobalData());
        SceneManager.LoadScene("Stage");
        Step();
        Assert.Same(first, GlobalData.instance);
        Assert.Single(Object.FindObjectsOfType<GlobalData>());
        Assert.Equal("KEPT", first.Players[2].Profile.profileName);
    }
}
