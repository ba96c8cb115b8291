/*
 * Builds, in code, the character select slot and the Settings profiles page that the tests drive,
 * pointing each component's fields at freshly made child objects so the game's scripts can run
 * without a scene. Select and Menu each create a ProfileManager through Manager. SaveFile and Load
 * share one path, Profiles/<name>.xml under Application.persistentDataPath, so a profile written
 * by SaveFile is read back by Load. Each root is built inactive and switched on only after every
 * reference is set, so the components wake up with their whole hierarchy in place.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Fighters;

// Player 1's character select slot with its profile parts, as the CharacterSelect prefab holds
// them: the panel, profile picker (8 slots), new profile input, button remapper and cursor.
public class SelectSlot
{
    public GlobalData gd;
    public ProfileManager pm;
    public CharacterSelectObject panel;
    public ProfileInterface profiles;
    public NewProfileInput input;
    public ButtonRemapper remapper;
    public PlayerCursor cursor;
    /// <summary>
    /// scheme and confirm are the remapper's top-row cells; standard and simple are the two
    /// per-scheme tables that Cell searches.
    /// </summary>
    public GameObject scheme, confirm, standard, simple;

    /// <summary>
    /// Passing true includes inactive children, since the remapper above the tables starts
    /// inactive; First throws when the chosen table holds no cell with that id.
    /// </summary>
    public ButtonRemapButton Cell(ButtonID id, bool standardTable = true) =>
        (standardTable ? standard : simple).GetComponentsInChildren<ButtonRemapButton>(true).First(b => b.id == id);
}

// The Settings › Profiles page and its new profile letters.
public class ProfilesMenu
{
    public ProfileSettingsMenuController menu;
    public NewProfileInputSettingsMenu newName;
    public LetterSelection[] letters;
    /// <summary>
    /// up[i] and down[i] are the arrows of letters[i].
    /// </summary>
    public NewProfileInputArrowSelectable[] up, down;
}

public static class ProfilePanels
{
    /// <summary>
    /// Each call adds a new UIAudio object, so it already exists when AddComponent runs
    /// ProfileManager's Awake on the active object; calling this twice leaves two of each.
    /// </summary>
    public static ProfileManager Manager()
    {
        new GameObject("UIAudio").AddComponent<audio_UiManager>();
        return new GameObject("ProfileManager").AddComponent<ProfileManager>();
    }

    /// <summary>
    /// change edits the fresh profile before it is written. The Profiles folder is created first
    /// because the file goes into it, and CreateDirectory does nothing if the folder already
    /// exists.
    /// </summary>
    public static void SaveFile(string name, Action<PlayerProfile> change = null)
    {
        var p = new PlayerProfile { profileName = name };
        change?.Invoke(p);
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Profiles");
        p.Save(Application.persistentDataPath + "/Profiles/" + name + ".xml");
    }

    public static PlayerProfile Load(string name) => PlayerProfile.Load(Application.persistentDataPath + "/Profiles/" + name + ".xml");

    /// <summary>
    /// SetParent with false keeps local values, so x and y are offsets from the parent, or world
    /// coordinates when there is no parent; active false keeps later components from waking until
    /// SetActive(true).
    /// </summary>
    static GameObject Go(string name, GameObject parent, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>
    /// A 3D BoxCollider set as a trigger; the profile slots, the page buttons and every remap cell
    /// get one.
    /// </summary>
    static GameObject Trigger(string name, GameObject parent, float x, float y)
    {
        var go = Go(name, parent, true, x, y);
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    // Back and Confirm take the letters' Highlight and Unhighlight too: a LetterSelection on their label.
    static LetterSelection Letter(string name, GameObject parent, bool arrows)
    {
        // Each letter gets its own tk2dTextMesh as letterText. Only the four name letters get an
        // Arrows child.
        var l = Add<LetterSelection>(name, parent);
        Set(l, "letterText", l.gameObject.AddComponent<tk2dTextMesh>());
        if (arrows) Set(l, "arrows", Go("Arrows", l.gameObject));
        return l;
    }

    /// <summary>
    /// A non-character hover button for player index 0, with its border sprite on the same object;
    /// type is passed as the buttonType string.
    /// </summary>
    static CursorHoverButton Hover(GameObject go, string type)
    {
        var h = go.AddComponent<CursorHoverButton>();
        h.characterButton = false;
        h.playerID = 0;
        h.border = go.AddComponent<SpriteRenderer>();
        Set(h, "buttonType", type);
        return h;
    }

    public static SelectSlot Select()
    {
        var s = new SelectSlot();
        // Reuses a GlobalData already in the scene, or makes a new one.
        s.gd = UnityEngine.Object.FindObjectOfType<GlobalData>() ?? NewGlobalData();
        s.pm = Manager();

        // The controller is given an empty cursor array and disabled, so its Update never runs and
        // the panel below works on its own.
        var root = Go("CharacterSelect", null, false);
        var csc = root.AddComponent<CharacterSelectController>();
        csc.PlayerCursors = new PlayerCursor[0];
        csc.enabled = false;
        var pg = Go("Player1", root);
        var panel = s.panel = pg.AddComponent<CharacterSelectObject>();
        csc.PlayerSelectObjects = new[] { panel };
        // Each of these panel members gets an empty active child of the same name.
        foreach (string f in new[] { "playerNumBox", "infoPrompt", "backPrompt", "disableButton", "ReadyUp" })
            Set(panel, f, Go(f, pg));
        Set(panel, "textBubble", Add<SpriteRenderer>("Bubble", pg));
        Set(panel, "CharacterSelectBase", Add<SpriteRenderer>("Base", pg));
        Set(panel, "charTextMesh", Add<tk2dTextMesh>("CharName", pg));
        Set(panel, "text", Add<tk2dTextMesh>("Text", pg));

        // The cursor is its own root at (-20, -20), away from the slots, with a 0.2 box collider.
        // It stays inactive until the root is on, so it wakes after the panel.
        var cg = Go("Cursor1", null, false, -20, -20);
        cg.AddComponent<BoxCollider>().size = new Vector3(.2f, .2f, .2f);
        panel.playerCursor = s.cursor = cg.AddComponent<PlayerCursor>();

        // The profile picker: a row of 8 slots, the page buttons below, the letters beside.
        var pi = s.profiles = Add<ProfileInterface>("Profiles", pg);
        pi.pm = s.pm;
        pi.charSelect = panel;
        panel.profileMenu = pi;
        pi.bgSprite = pi.gameObject.AddComponent<SpriteRenderer>();
        pi.profileButtonSprite = Add<SpriteRenderer>("ProfileButton", pi.gameObject);
        pi.profileTextDefault = Add<tk2dTextMesh>("Default", pi.gameObject);
        pi.profileTextSelection = Add<tk2dTextMesh>("Selection", pi.gameObject);
        pi.profileObjects = Enumerable.Range(0, 8).Select(i =>
        {
            // Slot i sits at x = 2i along y 0 (slot 3 at x 6), with a ProfileSelect hover and a
            // text for its CharacterSelectProfileObject.
            var slot = Trigger("Profile" + i, pi.gameObject, 2 * i, 0);
            Hover(slot, "ProfileSelect");
            slot.AddComponent<CharacterSelectProfileObject>().c_text = slot.AddComponent<tk2dTextMesh>();
            return slot;
        }).ToArray();
        // The page buttons sit 3 below the row, under slots 0 and 1; their hover buttons get
        // profileInterface so that paging reaches the picker.
        pi.prevProfilesButton = Trigger("PagePrev", pi.gameObject, 0, -3);
        pi.nextProfilesButton = Trigger("PageNext", pi.gameObject, 2, -3);
        Hover(pi.prevProfilesButton, "ProfilePageLeft").profileInterface = pi;
        Hover(pi.nextProfilesButton, "ProfilePageRight").profileInterface = pi;

        // The name entry starts inactive under the picker: four letters with arrows, then Back and
        // Confirm built as letters without arrows.
        pi.letterInputParent = Go("NewProfile", pi.gameObject, false);
        var ni = s.input = pi.letterInputParent.AddComponent<NewProfileInput>();
        ni.dad = pi;
        ni.letterSelectObjects = Enumerable.Range(0, 4).Select(i => Letter("Letter" + i, pi.letterInputParent, true)).ToArray();
        ni.npBackButton = Letter("Back", pi.letterInputParent, false).gameObject;
        ni.npConfirmButton = Letter("Confirm", pi.letterInputParent, false).gameObject;

        // The remapper: the scheme and Confirm cells, and a table of ten cells and Default per scheme.
        var rg = Go("Remapper", pg, false);
        var r = s.remapper = rg.AddComponent<ButtonRemapper>();
        Set(panel, "remapper", r);
        Set(r, "characterSelect", panel);
        Set(r, "controlSchemeInfo", Go("SchemeInfo", rg));
        var arrow = Go("Arrow", rg, false);
        var anim = arrow.AddComponent<UIArrowAnimator>();
        Set(anim, "upArrow", Add<SpriteRenderer>("Up", arrow).gameObject);
        Set(anim, "downArrow", Add<SpriteRenderer>("Down", arrow).gameObject);
        r.activeArrow = arrow;
        // The scheme cell (id Standard) and the Confirm cell share row y 7, above both tables.
        s.scheme = RemapCell(rg, ButtonID.Standard, true, 0, 7);
        s.confirm = RemapCell(rg, ButtonID.Confirm, true, 2, 7);
        // Each pass builds one active table under the remapper: ids 0 to 9 at x 0 to 18 in steps
        // of 2, and Default at x 22, all on y 5. Standard cells get StandardButton true and Simple
        // cells get false.
        foreach (bool std in new[] { true, false })
        {
            var table = Go(std ? "Standard" : "Simple", rg);
            for (int i = 0; i < 10; i++) RemapCell(table, (ButtonID)i, std, 2 * i, 5);
            RemapCell(table, ButtonID.Default, std, 22, 5);
            Set(r, std ? "standardButtons" : "simpleButtons", table);
            if (std) s.standard = table; else s.simple = table;
        }
        // Root first, then cursor, so the panel is live before the cursor wakes.
        root.SetActive(true);
        cg.SetActive(true);
        return s;
    }

    /// <summary>
    /// The cell is named after its id and carries the sprite and text that the button shows.
    /// </summary>
    static GameObject RemapCell(GameObject parent, ButtonID id, bool standard, float x, float y)
    {
        var go = Trigger(id.ToString(), parent, x, y);
        var b = go.AddComponent<ButtonRemapButton>();
        b.id = id;
        b.StandardButton = standard;
        b.sprite = go.AddComponent<SpriteRenderer>();
        b.text = go.AddComponent<tk2dTextMesh>();
        return go;
    }

    /// <summary>
    /// The Unity UI version: an EventSystem with StandaloneInputModule for selection, eight profile
    /// Buttons each with a Text, an inactive edit panel of ten buttons, an inactive actions panel,
    /// and the name editor.
    /// </summary>
    public static ProfilesMenu Menu()
    {
        var m = new ProfilesMenu();
        ProfileManager pm = Manager();
        Add<EventSystem>("EventSystem", null).gameObject.AddComponent<StandaloneInputModule>();
        var root = Go("ProfilesMenu", null, false);
        var c = m.menu = root.AddComponent<ProfileSettingsMenuController>();
        c.pm = pm;
        var buttons = Enumerable.Range(0, 8).Select(i => Add<Button>("Profile" + i, root)).ToArray();
        c.ProfileButtons = buttons.Select(b => b.gameObject).ToArray();
        c.ProfileButtonText = buttons.Select(b => b.gameObject.AddComponent<Text>()).ToArray();
        c.buttonEditMenu = Go("Edit", root, false);
        var edits = Enumerable.Range(0, 10).Select(i => Add<Button>("Button" + i, c.buttonEditMenu)).ToArray();
        c.EditInputButtons = edits.Select(b => b.gameObject).ToArray();
        c.EditInputText = edits.Select(b => b.gameObject.AddComponent<Text>()).ToArray();
        c.buttonActionsMenu = Go("Actions", root, false);
        Add<Button>("Shoot", c.buttonActionsMenu);
        c.prevProfilesButton = Go("Prev", root);
        c.nextProfilesButton = Go("Next", root);
        c.seletedProfileText = Add<Text>("Selected", root);
        c.NewProfileButton = Add<Button>("New", root).gameObject;

        c.newNameEdit = Go("NewName", root, false);
        var n = m.newName = c.newNameEdit.AddComponent<NewProfileInputSettingsMenu>();
        n.pm = pm;
        n.psmc = c;
        // Letter i sits at x = i and gets a Button so it can be selected, plus a Text as
        // letterTextSettings.
        n.letters = m.letters = Enumerable.Range(0, 4).Select(i =>
        {
            var l = Go("Letter" + i, c.newNameEdit, x: i).AddComponent<LetterSelection>();
            l.gameObject.AddComponent<Button>();
            Set(l, "letterTextSettings", l.gameObject.AddComponent<Text>());
            return l;
        }).ToArray();
        // Places an arrow one unit above or below its letter, bound to that letter, with
        // lastSelectable starting at the letter's own object.
        NewProfileInputArrowSelectable Arrow(LetterSelection l, bool up)
        {
            var a = Go(up ? "Up" : "Down", l.gameObject, y: up ? 1 : -1).AddComponent<NewProfileInputArrowSelectable>();
            a.gameObject.AddComponent<Button>();
            a.letters = l;
            a.pointUp = up;
            a.lastSelectable = l.gameObject;
            return a;
        }
        m.up = m.letters.Select(l => Arrow(l, true)).ToArray();
        m.down = m.letters.Select(l => Arrow(l, false)).ToArray();
        root.SetActive(true);
        return m;
    }
}
