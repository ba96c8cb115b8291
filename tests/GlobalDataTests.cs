using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GlobalDataTests : EngineTest
{
    static GlobalData MakeGlobalData()
    {
        var go = new GameObject("GlobalData");
        go.SetActive(false);
        var g = go.AddComponent<GlobalData>();
        g.Players = Enumerable.Range(0, 4).Select(i => new PlayerManager()).ToArray();
        go.SetActive(true);
        return g;
    }

    [Fact]
    public void FirstInstanceBootsAndASecondDestroysItself()
    {
        new SettingsHolder { resWidth = 1280, resHeight = 720, fullscreen = false }.Save();
        var kept = new PlayerProfile();
        kept.profileName = "KEPT";
        var go = new GameObject("GlobalData");
        go.SetActive(false);
        var first = go.AddComponent<GlobalData>();
        first.Players = Enumerable.Range(0, 4).Select(i => new PlayerManager()).ToArray();
        first.Players[2].Profile = kept;
        go.SetActive(true);

        Assert.Same(first, GlobalData.instance);
        Assert.Equal(new[] { "default", "default", "KEPT", "default" }, first.Players.Select(p => p.Profile.profileName));
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Assert.False(Screen.fullScreen);

        SceneManager.RegisterScene("Stage", () => MakeGlobalData());
        SceneManager.LoadScene("Stage");
        Step();
        Assert.Same(first, GlobalData.instance);
        Assert.Single(Object.FindObjectsOfType<GlobalData>());
        Assert.Equal("KEPT", first.Players[2].Profile.profileName);
    }
}
