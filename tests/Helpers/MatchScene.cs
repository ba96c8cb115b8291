using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Fighters;

// A stage scene: what the menus kept (GlobalData with SteamCheeves, the audio managers), then
// "LevelData" (LevelData, Gamemode), "HUDManager" with the HUDs and timers, the main camera, a
// canvas with the global text, a floor; and the UI prefabs the match loads.
public class MatchScene
{
    public const string Name = "Stage";
    /// <summary>
    /// These are the stage's Y bounds (see Stages below). KO in the tests moves a fighter one unit
    /// past either of them.
    /// </summary>
    public const float Bottom = -3f, Top = 5f;
    public GlobalData gd;
    public int loads;
    readonly Action<Gamemode> setup;

    public Gamemode Mode => UnityEngine.Object.FindObjectOfType<Gamemode>();
    public Text Text => Mode.UIGlobalText;
    public KOpController Fighter(int slot) => gd.Players[slot].Instance.GetComponent<KOpController>();
    public PlayerHUD Hud(int slot) => GameObject.Find("HUDManager").transform.GetChild(slot).GetComponent<PlayerHUD>();
    public static RoundTransition Transition => UnityEngine.Object.FindObjectOfType<RoundTransition>();
    public static System.Collections.Generic.List<GameObject> CameraTargets =>
        Get<System.Collections.Generic.List<GameObject>>(UnityEngine.Object.FindObjectOfType<CameraController>(), "targets");

    /// <summary>
    /// Indexed by the PlayerCharacter value. Entry 0 is None, which has no palette type.
    /// </summary>
    static readonly Type[] Palettes = { null, typeof(PaletteSwapMagicalGirl), typeof(PaletteSwapNinja), typeof(PaletteSwapMecha),
        typeof(PaletteSwapPFighter), typeof(PaletteSwapAthlete), typeof(PaletteSwapFencer), typeof(PaletteSwapCardGamer), typeof(PaletteSwapCosmoKid) };

    // Slots in order (None for an empty one); Step() afterwards runs Gamemode.Start.
    public MatchScene(Gamemodes mode, int roundsToWin, Action<Gamemode> setup, params PlayerCharacter[] slots)
    {
        this.setup = setup;
        Layers();
        gd = NewGlobalData(g =>
        {
            g.selectedMode = mode;
            g.RoundsToWin = roundsToWin;
            for (int i = 0; i < 4; i++)
            {
                // Slots beyond the given ones are None, so all four players are always set.
                g.Players[i].CharacterType = i < slots.Length ? slots[i] : PlayerCharacter.None;
                g.Players[i].Profile = new PlayerProfile { profileName = "P" + (i + 1) };
            }
            // Indexed by character value, and only 1 to 7 are filled.
            g.PlayerPrefabs = new GameObject[10];
            GameObject primary = Weapon(name: "Wep_BounceGun");
            // The HUD test expects this sprite id on the gun icon.
            primary.GetComponent<tk2dSprite>().spriteId = 7;
            // Upgradelevel n picks UpgradePath[n - 1]: level 2 gives Wep_Up2 in the spawn test.
            GameObject[] upgrades = { Weapon(name: "Wep_Up1"), Weapon(name: "Wep_Up2") };
            for (int c = 1; c <= 7; c++)
                g.PlayerPrefabs[c] = Prefab((PlayerCharacter)c, weapon: primary, setup: root =>
                {
                    var swap = (PaletteSwapBase)root.AddComponent(Palettes[(int)root.GetComponent<KOpController>().GetPC()]);
                    // Inactive child sprites are included so that they get the palette as well.
                    swap.characterSprites = root.GetComponentsInChildren<tk2dSprite>(true);
                    root.GetComponent<KOpController>().UpgradePath = upgrades;
                });
            g.gameObject.AddComponent<SteamCheeves>();
        });
        new GameObject("Audio", typeof(audio_UiManager), typeof(audio_gameplayMusicPersister));
        // One frame so the objects kept from the menus run before the stage loads.
        Engine.Step(1f / 60f);

        Resources.Register("UI/RoundTransition", TransitionPrefab());
        Resources.Register("UI/PauseMenu", Menu("PauseMenu", typeof(PauseMenuController)));
        Resources.Register("UI/EndGameMenu", Menu("EndGameMenu", typeof(MenuController)));
        // Registered inactive, so the template's own behaviours never run.
        GameObject bar = Trigger(null, "SuddenDeathBar", new Vector2(20, 0.2f));
        bar.SetActive(false);
        var bombs = Art("Bomb").gameObject.AddComponent<tk2dSpriteCollection>();
        bombs.spriteCollection = bombs.GetComponent<tk2dSpriteCollectionData>();
        bar.AddComponent<SuddenDeathBehavior>().bombCollection = bombs;
        Resources.Register("UI/SuddenDeathBarIteration", bar);

        // Build runs on every load of the stage. The loads counter is how the tests see a round
        // reload.
        SceneManager.RegisterScene(Name, Build);
        SceneManager.LoadScene(Name);
    }

    void Build()
    {
        loads++;
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        var canvas = new GameObject("Canvas", typeof(Canvas));
        Floor(width: 10);

        var level = new GameObject("LevelData");
        // LevelData stays inactive while it is wired, so LevelData and Gamemode wake only once
        // every field is set. That includes the fields set by the test's setup, and the HUDs,
        // because activation comes last.
        level.SetActive(false);
        var data = level.AddComponent<LevelData>();
        data.MainCamera = cam.GetComponent<CameraController>();
        // Spawns sit at x -1.5, -0.5, 0.5 and 1.5, one per slot index, whether or not earlier
        // slots are empty.
        data.SpawnLocations = Enumerable.Range(0, 4).Select(i => Child(level, "Spawn" + i, new Vector3(-1.5f + i, Stand)).transform).ToArray();
        data.Stages = new[] { new LevelData.Stage { StageYBounds = new Vector2(Bottom, Top) } };
        var gm = level.AddComponent<Gamemode>();
        gm.UIGlobalText = Child(canvas, "GlobalText").AddComponent<Text>();
        setup?.Invoke(gm);

        var hudManager = new GameObject("HUDManager").AddComponent<HUDManager>();
        GameObject[] huds = Enumerable.Range(0, 4).Select(i => HudObject(hudManager.gameObject, i)).ToArray();
        hudManager.p1HUD = huds[0]; hudManager.p2HUD = huds[1]; hudManager.p3HUD = huds[2]; hudManager.p4HUD = huds[3];
        Child(hudManager.gameObject, "Timer").AddComponent<tk2dTextMesh>().gameObject.AddComponent<TimerHUD>();
        Child(hudManager.gameObject, "TimerShadow").AddComponent<tk2dTextMesh>().gameObject.AddComponent<TimerHUDshadow>();
        level.SetActive(true);
    }

    /// <summary>
    /// Clip names are code + "_" + state. The tests expect "N" for the Ninja and "G" for the Mecha.
    /// </summary>
    static readonly string[] PortraitCodes = { "MG", "N", "G", "S", "C", "CK", "F", "P" };

    static GameObject HudObject(GameObject parent, int i)
    {
        // HUDs sit at x -3, -1, 1, 3 and start hidden. The HUD test expects those of empty slots
        // to stay hidden.
        var h = Child(parent, "P" + (i + 1) + "HUD", new Vector3(-3 + 2 * i, -4));
        h.SetActive(false);
        h.AddComponent<tk2dUIItem>();
        var hud = h.AddComponent<PlayerHUD>();
        tk2dSpriteAnimation lib = Weapons.Clips("RoundWin_Appear!", "HUD_UltBarGlint", "HUD_UltBarEmpty", "RoundWin_Hole", "RoundWin_Loop");
        // The bars sit at local x 1, 2 and 3, and the HUD test reads the light fill against these
        // positions.
        hud.specialBars = Enumerable.Range(0, 3).Select(k => Anim(h, "Bar" + k, lib, new Vector3(k + 1, 0)).Sprite as tk2dSprite).ToArray();
        Set(hud, "lightFill", Child(h, "LightFill").transform);
        var head = Anim(h, "Head", Weapons.Clips(PortraitCodes.SelectMany(c => new[] { "Idle1", "Idle2", "Idle3", "Attack", "Hurt" }.Select(s => c + "_" + s)).ToArray()));
        head.gameObject.AddComponent<PortraitScript>();
        Set(hud, "uiHeadSprite", head.Sprite);
        Set(hud, "uiGunSprite", Sprite(h, "Gun"));
        hud.bg = Sprite(h, "BG");
        hud.stroke = Sprite(h, "Stroke", Art("BrushStroke"));
        hud.v1 = Anim(h, "Win1", lib);
        hud.v2 = Anim(h, "Win2", lib);
        hud.v3 = Anim(h, "Win3", lib);
        var pop = new GameObject("PopText");
        // The template stays inactive, so only the copies made from it run.
        pop.SetActive(false);
        Resources.Register("UI/PopText", pop);
        var text = pop.AddComponent<PopText>();
        Set(text, "textmesh", pop.AddComponent<tk2dTextMesh>());
        Set(hud, "PopTextObj", text);
        return h;
    }

    static tk2dSpriteCollectionData Art(params string[] names)
    {
        var go = new GameObject("Art");
        var art = go.AddComponent<tk2dSpriteCollectionData>();
        art.spriteDefinitions = names.Select(n => new tk2dSpriteDefinition { name = n }).ToArray();
        // The path comes from the instance id, so every collection gets its own entry.
        Resources.Register("Art/" + go.GetInstanceID(), go);
        return art;
    }

    static GameObject TransitionPrefab()
    {
        tk2dSpriteCollectionData art = Art(PortraitCodes.SelectMany(c => new[] { c.ToLower() + "_portrait_idle1/0", c.ToLower() + "_stock/0" }).ToArray());
        var root = new GameObject("RoundTransition");
        root.SetActive(false);
        var rt = root.AddComponent<RoundTransition>();
        rt.fadeLayer = Child(root, "Fade").AddComponent<SpriteRenderer>();
        var elim = new GameObject("Elim");
        elim.SetActive(false);
        var re = elim.AddComponent<RoundTransitionElim>();
        Set(re, "spriteComp", elim.AddComponent<tk2dSprite>());
        re.GetComponent<tk2dSprite>().Collection = art;
        Set(re, "smokeParticleSpawner", elim.AddComponent<ParticleSpawner>());
        Resources.Register("UI/Elim", elim);
        Set(rt, "ElimSpritePrefab", elim);
        tk2dSpriteAnimation lib = Weapons.Clips("RoundWin_Appear!", "Crown_Appear!", "Crown_Disappear!", "RoundWin_Loop", "Crown_Empty", "Crown_Loop");
        rt.CharacterResults = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject row = Child(root, "Row" + i);
            return new RoundTransition.RoundResults
            {
                PlayerPortrait = Sprite(row, "Portrait", art),
                leftSlice = Child(row, "Left").AddComponent<SpriteRenderer>(),
                PlayerBG = Child(row, "BG").AddComponent<SpriteRenderer>(),
                rightSlice = Child(row, "Right").AddComponent<SpriteRenderer>(),
                winAnchors = Enumerable.Range(0, 3).Select(k => Anim(row, "Win" + k, lib).gameObject.AddComponent<RoundTransitionWin>().transform).ToArray(),
                elimAnchors = Enumerable.Range(0, 3).Select(k => Child(row, "Elim" + k).transform).ToArray(),
                markedElims = new[] { 5, 5, 5 },
                crown = Anim(row, "Crown", lib).gameObject.AddComponent<RoundTransitionCrown>(),
            };
        }).ToArray();
        return root;
    }

    static tk2dSprite Sprite(GameObject parent, string name, tk2dSpriteCollectionData art = null)
    {
        var s = Child(parent, name).AddComponent<tk2dSprite>();
        s.Collection = art;
        return s;
    }

    static GameObject Menu(string name, Type type)
    {
        var menu = new GameObject(name, typeof(RectTransform));
        menu.SetActive(false);
        var button = new GameObject("Button", typeof(RectTransform), typeof(UIButton));
        button.transform.SetParent(menu.transform, false);
        ((MenuController)menu.AddComponent(type)).buttonList = new[] { button.GetComponent<UIButton>() };
        return menu;
    }

    // A trigger box on its own kinematic body.
    public static GameObject Trigger(GameObject parent, string name, Vector2 size)
    {
        GameObject go = Child(parent, name);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        // Unity reports trigger contacts only when a rigidbody is involved. Kinematic keeps this
        // one from falling.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        return go;
    }

    public static tk2dSpriteAnimator Anim(GameObject parent, string name, tk2dSpriteAnimation lib, Vector3 at = default)
    {
        GameObject go = Child(parent, name, at);
        go.AddComponent<tk2dSprite>();
        var a = go.AddComponent<tk2dSpriteAnimator>();
        a.Library = lib;
        return a;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 at = default)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so "at" is local to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>
    /// Null until the animator has a clip.
    /// </summary>
    public static string Clip(Component c) => c.GetComponent<tk2dSpriteAnimator>().CurrentClip?.name;
}
