/*
 * Covers player profiles stored as XML files, from loading through the character-select panel and
 * the settings menu: creating names with the letter picker, paging, choosing, remapping buttons,
 * editing, deleting and reloading. Input comes from Tap, which holds a pad-0 state for a few steps
 * and then releases it, and from Click, which first puts the select cursor on a button. The
 * statically imported ProfilePanels helpers build the managers and panels and save or load
 * profiles by name. A fresh ProfileManager reads the folder on its first Step, which is how
 * persistence is checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ProfilePanels;

// Issue 10: player profiles: load, create, choose, remap, edit, delete.
public class ProfileTests : EngineTest
{
    /// <summary>
    /// Profiles folder under the test's data path.
    /// </summary>
    string Dir => Path.Combine(dataPath, "Profiles");

    // The player steers the cursor onto a button and presses A.
    static void Click(SelectSlot s, GameObject button)
    {
        // The cursor is moved straight onto the button and given three steps before A is tapped.
        s.cursor.transform.position = button.transform.position;
        Step(3);
        Tap(a: true);
    }

    static void Tap(bool a = false, bool b = false, float lx = 0, float ly = 0, bool down = false)
    {
        // After the release, one more step runs, so the next Tap starts from a released pad.
        Pad.Set(0, Pad.State(a: a, b: b, lx: lx, ly: ly, down: down));
        Step(5);
        Pad.Release(0);
        Step();
    }

    /// <summary>
    /// Texts of the visible profile slots, in slot order.
    /// </summary>
    static string[] Shown(ProfileInterface pi) =>
        pi.profileObjects.Where(o => o.activeSelf).Select(o => o.GetComponent<CharacterSelectProfileObject>().c_text.text).ToArray();

    [Fact]
    public void ProfilesLoadAtStartByTheNameInside()
    {
        // With no files, the manager creates the Profiles folder and lists nothing.
        ProfileManager first = Manager();
        Step();
        Assert.True(Directory.Exists(Dir));
        Assert.Empty(first.GetAvailableProfiles());

        // ZED is saved as old.xml, so it is listed by the name inside the file. GONE is marked
        // deleted and must be left out.
        SaveFile("KAI");
        new PlayerProfile { profileName = "ZED", wins = 4 }.Save(Path.Combine(Dir, "old.xml"));
        SaveFile("GONE", p => p.deletedProfile = true);
        var pm = new GameObject("ProfileManager").AddComponent<ProfileManager>();
        Step();
        Assert.Equal(new[] { "KAI", "ZED" }, pm.GetAvailableProfiles().OrderBy(n => n));
        Assert.Equal(4, pm.availableProfiles["ZED"].wins);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void NewProfileAtCharacterSelect()
    {
        SaveFile("AAAA", p => p.wins = 3);
        SelectSlot s = Select();
        Step();
        ProfileInterface pi = s.profiles;
        NewProfileInput ni = s.input;
        // A Jump mapping on the current profile, which the created profile must inherit.
        s.gd.Players[0].Profile.playerActions[2] = ButtonAction.Jump;
        s.panel.ShowProfileManager();
        // The existing profiles are followed by a trailing New slot.
        Assert.Equal(new[] { "AAAA", "New" }, Shown(pi));
        GameObject newSlot = pi.profileObjects[1];

        // Clicking New opens the name input, hides the cursor and empties the slot list. B
        // restores both.
        Click(s, newSlot);
        Assert.True(ni.gameObject.activeSelf);
        Assert.False(s.cursor.gameObject.activeSelf);
        Assert.Empty(Shown(pi));
        Tap(b: true);
        Assert.False(ni.gameObject.activeSelf);
        Assert.True(s.cursor.gameObject.activeSelf);
        Assert.Equal(new[] { "AAAA", "New" }, Shown(pi));
        // Left then A closes the input, with the first letter highlighted white.
        Click(s, newSlot);
        Tap(lx: -1);
        Assert.Equal(Color.white, ni.letterSelectObjects[0].GetComponent<tk2dTextMesh>().color);
        Tap(a: true);
        Assert.False(ni.gameObject.activeSelf);

        Click(s, newSlot);
        Assert.True(ni.letterSelectObjects[0].transform.Find("Arrows").gameObject.activeSelf);
        // Holding down repeats: the first letter is B after eleven steps and C after one more held
        // step. Up on the second letter gives 9, and down on the fourth gives B, spelling C9AB.
        Pad.Set(0, Pad.State(ly: -1));
        Step(11);
        Assert.Equal("B", ni.letterSelectObjects[0].GetChar());
        Step();
        Pad.Release(0);
        Step();
        Tap(lx: 1);
        Tap(ly: 1);
        Tap(lx: 1);
        Tap(lx: 1);
        Tap(ly: -1);
        Assert.Equal("C9AB", string.Concat(ni.letterSelectObjects.Select(l => l.GetComponent<tk2dTextMesh>().text)));
        // Right past the last letter then A saves C9AB with the inherited Jump. It becomes player
        // 0's profile and shown name, and the panel closes with the cursor back.
        Tap(lx: 1);
        Tap(a: true);
        PlayerProfile made = Load("C9AB");
        Assert.Equal(ButtonAction.Jump, made.playerActions[2]);
        Assert.Same(s.pm.availableProfiles["C9AB"], s.gd.Players[0].Profile);
        Assert.Equal("C9AB", pi.profileTextSelection.text);
        Assert.False(s.panel.profilesActive);
        Assert.False(ni.gameObject.activeSelf);
        Assert.Empty(Shown(pi));
        Assert.True(s.cursor.gameObject.activeSelf);

        s.panel.ShowProfileManager();
        // Slot 2 is New behind two profiles. Four A presses accept the AAAA name, which selects
        // the existing profile and keeps its 3 wins.
        Click(s, pi.profileObjects[2]);
        for (int i = 0; i < 4; i++) Tap(a: true);
        Assert.Same(s.pm.availableProfiles["AAAA"], s.gd.Players[0].Profile);
        Assert.Equal(3, Load("AAAA").wins);
        // SaveNewProfile selects before HideNewProfile shows the cursor again, so Activate finds no
        // receiver on the hidden cursor, as Unity logs it; the cursor was never deactivated.
        Assert.All(Debug.Errors, e => Assert.Equal("SendMessage Activate has no receiver!", e));
    }

    [Fact]
    public void ChooseAProfileEightToAPage()
    {
        // Ten profiles: page one shows eight and no New, page two shows the other two plus New,
        // and together they hold all ten.
        string[] names = Enumerable.Range(0, 10).Select(i => "P" + i).ToArray();
        foreach (string n in names) SaveFile(n);
        SelectSlot s = Select();
        Step();
        ProfileInterface pi = s.profiles;
        s.panel.ShowProfileManager();
        string[] page1 = Shown(pi);
        Assert.Equal(8, page1.Length);
        Assert.DoesNotContain("New", page1);
        Assert.True(pi.nextProfilesButton.activeSelf);
        Assert.False(pi.prevProfilesButton.activeSelf);

        Click(s, pi.nextProfilesButton);
        string[] page2 = Shown(pi);
        Assert.Equal(3, page2.Length);
        Assert.Equal("New", page2[2]);
        Assert.Equal(names, page1.Concat(page2.Take(2)).OrderBy(n => n));
        Assert.False(pi.nextProfilesButton.activeSelf);
        Assert.True(pi.prevProfilesButton.activeSelf);
        // Going back shows page one again in the same order.
        Click(s, pi.prevProfilesButton);
        Assert.Equal(page1, Shown(pi));

        // Choosing slot 5 sets player 0's profile and shown name and closes the panel.
        Click(s, pi.profileObjects[5]);
        Assert.Same(s.pm.availableProfiles[page1[5]], s.gd.Players[0].Profile);
        Assert.Equal(page1[5], pi.profileTextSelection.text);
        Assert.False(s.panel.profilesActive);
        Assert.Empty(Shown(pi));

        // The chosen slot hid under the cursor; shown again elsewhere, it takes no press.
        s.panel.ShowProfileManager();
        Click(s, pi.nextProfilesButton);
        Assert.True(s.panel.profilesActive);
        Assert.Equal(page2, Shown(pi));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RemapButtonsAtCharacterSelect()
    {
        Fighters.Scene();
        SaveFile("KAI");
        SelectSlot s = Select();
        Step();
        s.profiles.SelectProfile("KAI");
        PlayerProfile p = s.gd.Players[0].Profile;
        // Down opens the remapper on the standard layout.
        Tap(down: true);
        Assert.True(s.panel.remapping);
        Assert.True(s.standard.activeSelf);
        Assert.False(s.simple.activeSelf);

        ButtonRemapButton x = s.Cell(ButtonID.X), y = s.Cell(ButtonID.Y);
        // X starts as Ultimate (SpecialAttack in slot 2). Two ups preview Jump, but the profile
        // changes only on A, which also hides the arrow.
        Assert.Equal("Ultimate", x.text.text);
        Click(s, x.gameObject);
        Assert.True(s.remapper.activeArrow.activeSelf);
        Tap(ly: 1);
        Tap(ly: 1);
        Assert.Equal("Jump", x.text.text);
        Assert.Equal(ButtonAction.SpecialAttack, p.playerActions[2]);
        Tap(a: true);
        Assert.Equal(ButtonAction.Jump, p.playerActions[2]);
        Assert.False(s.remapper.activeArrow.activeSelf);

        // On Y, four downs preview Shoot, and B cancels back to Ultimate in slot 3.
        Click(s, y.gameObject);
        for (int i = 0; i < 4; i++) Tap(ly: -1);
        Assert.Equal("Shoot", y.text.text);
        Tap(b: true);
        Assert.Equal("Ultimate", y.text.text);
        Assert.Equal(ButtonAction.SpecialAttack, p.playerActions[3]);

        ButtonRemapButton scheme = s.scheme.GetComponent<ButtonRemapButton>();
        // The scheme cell switches to Simple on A. This sets singleAxis and swaps the visible
        // layout. Simple A is then remapped to Dash in playerActionSimple[0].
        Click(s, s.scheme);
        Assert.True(s.remapper.transform.Find("SchemeInfo").gameObject.activeSelf);
        Tap(ly: -1);
        Assert.Equal("Simple", scheme.text.text);
        Tap(a: true);
        Assert.True(p.singleAxis);
        Assert.True(s.simple.activeSelf);
        Assert.False(s.standard.activeSelf);
        ButtonRemapButton simpleA = s.Cell(ButtonID.A, false);
        Assert.Equal("Jump", simpleA.text.text);
        Click(s, simpleA.gameObject);
        Tap(ly: -1);
        Tap(a: true);
        Assert.Equal(ButtonAction.Dash, p.playerActionSimple[0]);
        // The Default cell restores Jump in the simple array and leaves standard slot 2 as Jump.
        Click(s, s.Cell(ButtonID.Default, false).gameObject);
        Assert.Equal(ButtonAction.Jump, p.playerActionSimple[0]);
        Assert.Equal("Jump", simpleA.text.text);
        Assert.Equal(ButtonAction.Jump, p.playerActions[2]);
        // Up on the scheme cell returns to the standard layout and clears singleAxis.
        Click(s, s.scheme);
        Tap(ly: 1);
        Tap(a: true);
        Assert.False(p.singleAxis);
        Assert.True(s.standard.activeSelf);

        // Confirm closes the remapper, shows the Bubble and saves the profile.
        Click(s, s.confirm);
        Assert.False(s.remapper.gameObject.activeSelf);
        Assert.False(s.panel.remapping);
        Assert.True(s.panel.transform.Find("Bubble").gameObject.activeSelf);
        Assert.Equal(ButtonAction.Jump, Load("KAI").playerActions[2]);
        // Confirm hid under the cursor; reopened with the cursor on X, A edits X.
        s.cursor.transform.position = x.transform.position;
        Tap(down: true);
        Click(s, x.gameObject);
        Assert.True(s.panel.remapping);
        Assert.True(s.remapper.activeArrow.activeSelf);
        Tap(b: true);
        Assert.Empty(Debug.Errors);

        // A fighter built now uses the same profile object. X, mapped to Jump, must lift it above
        // standing height within ten steps.
        Fighters.Floor();
        KOpController f = Fighters.Build();
        Assert.Same(p, f.profile);
        Pad.Release(0);
        Step(3);
        Pad.Set(0, Pad.State(x: true));
        Step(10);
        Assert.True(f.transform.position.y > Fighters.Stand + 0.05f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SettingsProfilesEditDeleteAndNew()
    {
        SaveFile("AAAA");
        SaveFile("BBBB");
        ProfilesMenu m = Menu();
        Step();
        ProfileSettingsMenuController c = m.menu;
        // Texts of the active profile buttons in slot order. The slot of BBBB is then passed to
        // SelectProfileEdit.
        string[] Listed() => c.ProfileButtons.Where(b => b.activeSelf).Select(b => b.GetComponent<Text>().text).ToArray();
        c.ShowListOfProfilesFirst();
        Assert.Equal(new[] { "AAAA", "BBBB" }, Listed().OrderBy(n => n));
        int slot = Array.IndexOf(Listed(), "BBBB");

        // Slot 2 is changed from Ultimate to Jump and saved. SetDefaultOptions only resets the
        // shown text, and DeleteProfile then saves the file marked deleted with SpecialAttack in
        // slot 2.
        c.SelectProfileEdit(slot);
        Assert.Equal("Ultimate", c.EditInputText[2].text);
        c.EditButton(2);
        c.ChangeInputButtonJump();
        c.SaveProfileChanges();
        Assert.Equal(ButtonAction.Jump, Load("BBBB").playerActions[2]);
        c.SelectProfileEdit(slot);
        Assert.Equal("Jump", c.EditInputText[2].text);
        c.SetDefaultOptions();
        Assert.Equal("Ultimate", c.EditInputText[2].text);
        c.DeleteProfile();
        PlayerProfile gone = Load("BBBB");
        Assert.True(gone.deletedProfile);
        Assert.Equal(ButtonAction.SpecialAttack, gone.playerActions[2]);
        Assert.Equal(new[] { "AAAA" }, Listed());

        // The new name is entered through EventSystem navigation. Up selects the first letter,
        // right moves on, and two downs make the second letter C. The name is saved as 9CAA.
        c.OpenNewProfile();
        EventSystem es = EventSystem.current;
        Tap(ly: 1);
        Assert.Same(m.letters[0].gameObject, es.currentSelectedGameObject);
        Tap(lx: 1);
        Tap(down: true);
        Tap(down: true);
        Assert.Equal("C", m.letters[1].GetComponent<Text>().text);
        m.newName.SubmitNewProfile();
        Assert.False(c.newNameEdit.activeSelf);
        Assert.Equal(new[] { "9CAA", "AAAA" }, Listed().OrderBy(n => n));
        Assert.Equal("9CAA", Load("9CAA").profileName);

        // An immediate second submit adds no entry.
        c.OpenNewProfile();
        m.newName.SubmitNewProfile();
        Assert.Equal(2, Listed().Length);

        // A fresh manager lists the new file and omits the deleted one.
        var next = new GameObject("ProfileManager").AddComponent<ProfileManager>();
        Step();
        Assert.Equal(new[] { "9CAA", "AAAA" }, next.GetAvailableProfiles().OrderBy(n => n));
        Assert.Empty(Debug.Errors);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void NewProfileIsNamedAfterTheSteamPersona(bool steam)
    {
        // A new profile takes the Steam persona name only while the client runs, and is null
        // otherwise. Saved names and the default global profile are unaffected.
        Steamworks.SteamAPI.ClientRunning = steam;
        Steamworks.SteamAPI.PersonaName = "Kai";
        Assert.Equal(steam ? "Kai" : null, new PlayerProfile().profileName);
        SaveFile("ZED");
        Assert.Equal("ZED", Load("ZED").profileName);
        Assert.Equal("default", Fighters.NewGlobalData().Players[1].Profile.profileName);
    }

    [Fact]
    public void SetInputActionSaveLoadAndDeletedNames()
    {
        var p = new PlayerProfile { profileName = "KAI", wins = 2, eliminations = 5, blocksDestroyedAverage = 1.5f, singleAxis = true, lastCharacter = PlayerCharacter.Mecha, lastPalette = 3 };
        // None at index 10 (standard) and 12 (simple) must leave both arrays equal to a new
        // profile's. Valid edits then save and load back field for field.
        p.SetInputAction(10, ButtonAction.None);
        p.SetInputAction(12, ButtonAction.None, false);
        Assert.Equal(new PlayerProfile().playerActions, p.playerActions);
        Assert.Equal(new PlayerProfile().playerActionSimple, p.playerActionSimple);
        p.SetInputAction(9, ButtonAction.Jump, false);
        p.SetInputAction(0, ButtonAction.Pickup);
        string path = Path.Combine(dataPath, "kai.xml");
        p.Save(path);
        Assert.Equivalent(p, PlayerProfile.Load(path), strict: true);

        // A name whose file is marked deleted is hidden at load. NewProfile can reuse it, and once
        // saved it loads again as a live profile with 1 win.
        SaveFile("GONE", d => d.deletedProfile = true);
        ProfileManager pm = Manager();
        Step();
        Assert.Empty(pm.GetAvailableProfiles());
        pm.NewProfile("GONE").wins = 1;
        pm.SaveProfile("GONE");
        var next = new GameObject("ProfileManager").AddComponent<ProfileManager>();
        Step();
        Assert.Equal(1, next.availableProfiles["GONE"].wins);
    }
}
