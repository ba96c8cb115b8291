using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 6: special movements and ultimates.
public class SpecialTests : EngineTest
{
    const float F = 1f / 60f;

    public class UltProbe : Weapon
    {
        public Vector3? fired;
        void Attack(Vector3 aim) { fired = aim; }
    }

    static GameObject Prefab(string path, params Type[] parts)
    {
        var go = new GameObject(path.Split('/').Last(), typeof(RectTransform));
        go.SetActive(false);
        foreach (Type t in parts)
            go.AddComponent(t);
        Resources.Register(path, go);
        return go;
    }

    // The stage: floor, the main camera's CameraController, and the portrait and action lines the
    // ultimate shows.
    static void Stage()
    {
        Fighters.Scene();
        Fighters.Floor();
        Camera.main.gameObject.AddComponent<CameraController>();
        var lines = Prefab("UI/HUDActionLines", typeof(ActionLines));
        Fighters.Set(lines.GetComponent<ActionLines>(), "lines", lines.AddComponent<Image>());
        var portrait = Prefab("UI/SpecialPortrait", typeof(SpecialPortraitBehavior));
        var spb = portrait.GetComponent<SpecialPortraitBehavior>();
        spb.attackingCharacter = portrait.AddComponent<Image>();
        spb.bg = new GameObject("BG", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        spb.bg.transform.SetParent(portrait.transform);
        foreach (string n in new[] { "Ace", "Cosmo", "Driver", "Jiro", "Judai", "Miyuki", "Saito", "Tachibana" })
            Fighters.Set(spb, n, new Sprite { name = n });
    }

    static KOpController Fighter(PlayerCharacter pc = PlayerCharacter.Ninja, Type movement = null,
        Action<GameObject> setup = null, Vector3? at = null, float other = 0)
    {
        Stage();
        KOpController f = Fighters.Build(pc, at: at, movement: movement, setup: setup);
        if (other != 0)
            Fighters.Target(x: other);
        Pad.Release(0);
        Step(3);
        return f;
    }

    static void Tap(XInputDotNetPure.GamePadState press, int frames = 1)
    {
        Pad.Set(0, press);
        Step(frames);
        Pad.Release(0);
        Step();
    }

    static void NoErrors() => Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));

    static int Count(string name) => FighterTests.Count(name);

    static KOpController Other => Fighters.Scene().Players[1].pcScript;

    [Fact]
    public void UltimateShowsPortraitSpawnsAndFiresItsWeaponAndSpendsThePoints()
    {
        KOpController f = Fighter(setup: p => p.GetComponent<SpecialMove>().WeaponToUse = Fighters.Weapon(typeof(UltProbe), "Ult"), other: 1);
        f.CurrentPoints = 49;
        Tap(Pad.State(x: true));
        Assert.Equal(0, Count("Ult(Clone)"));
        Assert.Equal(49, f.CurrentPoints);

        f.IncreasePoints(1);
        Vector3 at = f.CurrentWep.transform.position;
        Pad.Set(0, Pad.State(x: true, rx: -1));
        Step();
        UltProbe ult = f.GetComponentInChildren<UltProbe>();
        Assert.Equal(Vector3.left, ult.fired);
        Assert.Same(f.gameObject, ult.user);
        Assert.Equal(at, ult.transform.position);
        Assert.Equal(0, f.CurrentPoints);
        var portrait = UnityEngine.Object.FindObjectOfType<SpecialPortraitBehavior>();
        Assert.Equal("Tachibana", portrait.attackingCharacter.sprite.name);
        Assert.Same(UnityEngine.Object.FindObjectOfType<Canvas>().transform, portrait.transform.parent);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ActionLines>());
        Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Camera.main.GetComponent<CameraController>().InManualCamera());
        Assert.True(Fighters.Get<bool>(Other, "paused"));

        Pad.Release(0);
        Step(90);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(UnityEngine.Object.FindObjectOfType<SpecialPortraitBehavior>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<ActionLines>());
        Assert.False(Fighters.Get<bool>(Other, "paused"));
        NoErrors();
    }
}
