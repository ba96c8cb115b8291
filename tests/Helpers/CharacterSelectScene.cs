/*
 * Builds the CharacterSelect scene in code and keeps references to its parts in public fields. The
 * constructor first registers prefabs with Resources, then creates GlobalData, the UI sound
 * manager and the menu music. It then wires the controller hierarchy under a root kept inactive
 * until every reference is set, so the components' Awake and OnEnable see a complete scene. A
 * panel reads its cursor and a button reads the controller, so the controller and each cursor are
 * created before those. Shown, Base and Label read panel fields for assertions.
 */
using System;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using static Fighters;

// The CharacterSelect scene as it holds its objects, with GlobalData, the UI sound manager and the
// menu music as they come from the menus. The controller (with LevelLoader) is the root; under it the
// character panel (four CharacterSelectObject panels with their children, the character buttons,
// the ready text), a cursor per pad, the stage cursor, and the stage panel (StageSelectController
// with its StageSelectButtons, ids 0-8, 8 the random stage), 6 units to the right until it slides in.
public class CharacterSelectScene
{
    /// <summary>
    /// Index k here is also the index into Names and Swaps for the first eight entries. Random and
    /// None, at 8 and 9, get buttons but no prefabs.
    /// </summary>
    public static readonly PlayerCharacter[] Characters =
    {
        PlayerCharacter.MagicalGirl, PlayerCharacter.Ninja, PlayerCharacter.Mecha, PlayerCharacter.PsyFighter,
        PlayerCharacter.Sports, PlayerCharacter.Fencergal, PlayerCharacter.Cardgames, PlayerCharacter.CosmicLad,
        PlayerCharacter.Random, PlayerCharacter.None,
    };
    static readonly string[] Names = { "Miyuki", "Tachibana", "Jiro", "Driver", "Judai", "Saito", "Ace", "Cosmo" };
    static readonly Type[] Swaps =
    {
        typeof(PaletteSwapMagicalGirl), typeof(PaletteSwapNinja), typeof(PaletteSwapMecha), typeof(PaletteSwapPFighter),
        typeof(PaletteSwapAthlete), typeof(PaletteSwapFencer), typeof(PaletteSwapCardGamer), typeof(PaletteSwapCosmoKid),
    };

    public GlobalData gData;
    public GameObject music;
    public CharacterSelectController controller;
    public CharacterSelectObject[] panels = new CharacterSelectObject[4];
    public PlayerCursor[] cursors = new PlayerCursor[4];
    public CursorHoverButton[] buttons = new CursorHoverButton[Characters.Length];
    public CursorHoverButton[] disableButtons = new CursorHoverButton[4];
    public PlayerCursor stageCursor;
    public StageSelectController stages;
    public StageSelectButton[] stageButtons = new StageSelectButton[9];
    public Image[] portraits = new Image[4];
    /// <summary>
    /// Eight portrait sprites, plus nine previews that match the nine stage buttons.
    /// </summary>
    public Sprite[] spritePortraits = Enumerable.Range(0, 8).Select(_ => new Sprite()).ToArray();
    public Sprite[] previews = Enumerable.Range(0, 9).Select(_ => new Sprite()).ToArray();

    public CharacterSelectScene()
    {
        for (int k = 0; k < Names.Length; k++)
        {
            // Each named character gets a selection prefab and a portrait prefab carrying its
            // palette-swap type, e.g. UI/UI_SelectionJiro with PaletteSwapMecha.
            Prefab("UI/UI_Selection" + Names[k], Swaps[k]);
            Prefab("UI/UI_Portrait" + Names[k], Swaps[k]);
        }
        Prefab("UI/UI_NinjaSilhouette", typeof(PaletteSwapNinja));

        gData = Fighters.NewGlobalData();
        new GameObject("UiAudio").AddComponent<audio_UiManager>();
        music = new GameObject("Music");
        var emitter = music.AddComponent<StudioEventEmitter>();
        emitter.Event = "event:/music/menu";
        // This music starts on Start and stops when destroyed, rather than playing on enable.
        emitter.PlayEvent = EmitterGameEvent.ObjectStart;
        emitter.StopEvent = EmitterGameEvent.ObjectDestroy;
        music.AddComponent<audioPersistScript>();

        var root = new GameObject("CharacterSelect");
        root.SetActive(false);
        controller = root.AddComponent<CharacterSelectController>();
        var loader = root.AddComponent<LevelLoader>();
        var charsel = Child(root, "UI_charsel", 0, 0, typeof(RectTransform), typeof(UI_MitarixTweener));
        for (int k = 0; k < Characters.Length; k++)
        {
            // Buttons sit 1.5 apart along y = 2 starting at x = -6, so the tenth (None) lands at x
            // = 7.5.
            buttons[k] = Button(charsel, "Button" + Characters[k], -6 + 1.5f * k, 2);
            buttons[k].character = Characters[k];
            buttons[k].audio_uiHover = TKFM.audioUI.hover_1;
        }
        for (int i = 0; i < 4; i++)
        {
            // Cursor i is made before panel i because Panel reads cursors[i]. Both are spaced 3
            // apart from x = -4.5, so player 4 sits at 4.5; cursors are at y = 0 and panels at y =
            // -4.
            cursors[i] = Cursor(root, "Cursor" + (i + 1), i, -4.5f + 3 * i, 0);
            panels[i] = Panel(charsel, i, -4.5f + 3 * i, -4);
        }
        // The stage cursor uses pad 0.
        stageCursor = Cursor(root, "StageCursor", 0, 0, -3.5f);

        var stagsel = Child(root, "UI_stagsel", 6, 0, typeof(RectTransform), typeof(UI_MitarixTweener));
        stages = stagsel.AddComponent<StageSelectController>();
        for (int j = 0; j < 9; j++)
        {
            // Stage buttons run from x = -4 to 4 under the stage panel. Each stageID equals its
            // index, and all of them report to the same StageSelectController.
            var b = Child(stagsel, "Stage" + j, j - 4, -2, typeof(SpriteRenderer), typeof(BoxCollider)).AddComponent<StageSelectButton>();
            b.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            b.stageID = j;
            b.controller = stages;
            b.audio_hoverSound = TKFM.audioUI.hover_2;
            b.audio_clickSound = TKFM.audioUI.sel_1;
            stageButtons[j] = b;
        }
        for (int i = 0; i < 4; i++)
            portraits[i] = Child(stagsel, "Portrait" + i).AddComponent<Image>();
        // Stage names Stage0 to Stage8 and the previews line up by index with stageButtons.
        stages.stageNames = Enumerable.Range(0, 9).Select(j => "Stage" + j).ToArray();
        stages.stagePreviewName = Enumerable.Range(0, 9).Select(j => "Preview" + j).ToArray();
        stages.stagePreviews = previews;
        stages.playerPortraits = portraits;
        stages.SpritePortraits = spritePortraits;
        stages.levelLoader = loader;
        stages.levelPreview = Child(stagsel, "Preview").AddComponent<Image>();
        stages.UI_stagePreviewName = Child(stagsel, "PreviewName").AddComponent<Text>();
        stages.topBarText = Child(root, "TopBar").AddComponent<tk2dTextMesh>();
        stages.topBarUnityText = Child(root, "TopBarText").AddComponent<Text>();
        stages.UI_charsel = charsel;
        stages.UI_stagsel = stagsel;

        controller.PlayerSelectObjects = panels;
        controller.PlayerCursors = cursors;
        // Taken from the panels, so the panels must exist first.
        controller.ProfileInfo = panels.Select(p => p.profileMenu).ToArray();
        controller.stageCursor = stageCursor;
        // The same character panel object serves as both the character select and the button
        // container.
        controller.characterSelects = charsel;
        controller.characterButtons = charsel;
        controller.stageButtons = stagsel;
        controller.readyText = Child(charsel, "ReadyText");
        controller.ssc = stages;
        root.SetActive(true);
    }

    public GameObject ReadyText => controller.readyText;
    /// <summary>
    /// Returns the last child under the panel's character anchor, i.e. the most recently added
    /// display, or null while the anchor is empty.
    /// </summary>
    public GameObject Shown(int i)
    {
        Transform t = Get<GameObject>(panels[i], "characterAnchor").transform;
        return t.childCount > 0 ? t.GetChild(t.childCount - 1).gameObject : null;
    }
    public SpriteRenderer Base(int i) => Get<SpriteRenderer>(panels[i], "CharacterSelectBase");
    public string Label(int i) => Get<tk2dTextMesh>(panels[i], "charTextMesh").text;

    /// <summary>
    /// Builds one player panel and fills its fields through Set. The panel's own SpriteRenderer
    /// becomes its CharacterSelectBase.
    /// </summary>
    CharacterSelectObject Panel(GameObject parent, int i, float x, float y)
    {
        var go = Child(parent, "P" + (i + 1), x, y);
        var p = go.AddComponent<CharacterSelectObject>();
        p.playerID = i;
        p.playerCursor = cursors[i];
        p.originalColor = Color.white;
        Set(p, "characterAnchor", Child(go, "CharacterAnchor"));
        Set(p, "charTextMesh", Child(go, "CharName").AddComponent<tk2dTextMesh>());
        Set(p, "text", Child(go, "Text").AddComponent<tk2dTextMesh>());
        Set(p, "textBubble", Child(go, "TextBubble", 0, 1).AddComponent<SpriteRenderer>());
        Set(p, "playerNumBox", Child(go, "PlayerNum"));
        Set(p, "bubbleAnchorInfo", Child(go, "BubbleAnchorInfo", 0, 2));
        var info = Child(go, "CharacterInfoAnchor");
        info.AddComponent<SpriteRenderer>().enabled = false;
        Set(p, "characterInfoAnchor", info);
        Set(p, "portrait", Child(go, "Portrait").AddComponent<SpriteRenderer>());
        Set(p, "defaultGun", Child(go, "DefaultGun").AddComponent<SpriteRenderer>());
        Set(p, "infoPrompt", Child(go, "InfoPrompt"));
        Set(p, "backPrompt", Child(go, "BackPrompt"));
        Set(p, "ReadyUp", Child(go, "ReadyUp"));
        Set(p, "CharacterSelectBase", go.AddComponent<SpriteRenderer>());
        // The Disable button is a non-character button tied to this player id.
        disableButtons[i] = Button(go, "Disable", 0, -1);
        disableButtons[i].characterButton = false;
        disableButtons[i].playerID = i;
        Set(disableButtons[i], "buttonType", "Disable");
        Set(p, "disableButton", disableButtons[i].gameObject);

        // The remapper and the profile menu start inactive, and each points back to this panel.
        var remap = Child(go, "Remapper");
        remap.SetActive(false);
        var r = remap.AddComponent<ButtonRemapper>();
        r.activeArrow = Child(remap, "Arrow");
        Set(r, "characterSelect", p);
        foreach (var f in new[] { "standardButtons", "simpleButtons", "controlSchemeInfo" })
            Set(r, f, Child(remap, f));
        Set(p, "remapper", r);

        var profiles = Child(go, "Profiles");
        profiles.SetActive(false);
        p.profileMenu = profiles.AddComponent<ProfileInterface>();
        p.profileMenu.pid = i;
        // Casting i gives the pad whose enum value is i.
        p.profileMenu.playerID = (XInputDotNetPure.PlayerIndex)i;
        p.profileMenu.charSelect = p;
        return p;
    }

    /// <summary>
    /// Reads controller, so it may only be called after the controller exists. Each button gets its
    /// own highlight background and border renderers.
    /// </summary>
    CursorHoverButton Button(GameObject parent, string name, float x, float y)
    {
        var b = Child(parent, name, x, y, typeof(BoxCollider)).AddComponent<CursorHoverButton>();
        b.cscontroller = controller;
        b.highlightBG = Child(b.gameObject, "BG").AddComponent<SpriteRenderer>();
        b.border = Child(b.gameObject, "Border").AddComponent<SpriteRenderer>();
        return b;
    }

    static PlayerCursor Cursor(GameObject parent, string name, int pid, float x, float y)
    {
        var go = Child(parent, name, x, y, typeof(SpriteRenderer), typeof(BoxCollider));
        go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 1);
        var c = go.AddComponent<PlayerCursor>();
        c.pid = pid;
        return c;
    }

    /// <summary>
    /// Registers an inactive object under the resource path, carrying the palette-swap component
    /// with an empty sprite list. Its name is the path without its first three characters, so
    /// UI/UI_PortraitAce becomes UI_PortraitAce.
    /// </summary>
    static void Prefab(string path, Type swap)
    {
        var go = new GameObject(path.Substring(3));
        go.SetActive(false);
        ((PaletteSwapBase)go.AddComponent(swap)).characterSprites = new tk2dSprite[0];
        Resources.Register(path, go);
    }

    /// <summary>
    /// Parents without keeping world position, then places the object at (x, y, 0) in the parent's
    /// local space. The extra component types are added at construction.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, params Type[] comps)
    {
        var go = new GameObject(name, comps);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
