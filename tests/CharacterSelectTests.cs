/*
 * Drives CharacterSelectScene with simulated pads. It covers joining and leaving, cursor hover
 * colours, character picks, palette stepping, sitting out, moving to stage select and back, the
 * info and remap views, and returning to the main menu. Scene, Press, Click and Pick wrap the
 * common input sequences. Each press holds the button for five frames, then releases it and steps
 * one more frame so the next press reads as new. Sounds lists the paths of started sound instances
 * for assertions on what played.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
using Xunit;

// Issue 8: character select.
public class CharacterSelectTests : EngineTest
{
    /// <summary>
    /// The panel base colour of a player who is sat out, in the Disabled state.
    /// </summary>
    internal static readonly Color Grey = new Color(0.4f, 0.4f, 0.4f, 1);

    /// <summary>
    /// The first step lets the scene start up. Releasing each listed pad and stepping twice makes
    /// those pads connected with nothing held, so they join. Pads not listed stay out.
    /// </summary>
    internal static CharacterSelectScene Scene(params int[] pads)
    {
        var s = new CharacterSelectScene();
        Step();
        foreach (int p in pads) Pad.Release(p);
        Step(2);
        return s;
    }

    /// <summary>
    /// The button is held for five frames so the scene's per-frame input reading sees it. The
    /// release and extra frame clear it before any following press.
    /// </summary>
    internal static void Press(int pad, GamePadState down)
    {
        Pad.Set(pad, down);
        Step(5);
        Pad.Release(pad);
        Step();
    }

    /// <summary>
    /// Moves the player's cursor, or the given one, onto the target. It waits three frames for the
    /// hover to register before pressing A.
    /// </summary>
    internal static void Click(CharacterSelectScene s, int pid, Component target, PlayerCursor cursor = null)
    {
        (cursor ?? s.cursors[pid]).transform.position = target.transform.position;
        Step(3);
        Press(pid, Pad.State(a: true));
    }

    /// <summary>
    /// Button indices line up with CharacterSelectScene.Characters. A character's index in that
    /// array selects its button.
    /// </summary>
    static void Pick(CharacterSelectScene s, int pid, PlayerCharacter c) =>
        Click(s, pid, s.buttons[System.Array.IndexOf(CharacterSelectScene.Characters, c)]);

    /// <summary>
    /// Only started instances count, so sounds that were created but never played are left out.
    /// </summary>
    internal static string[] Sounds() => RuntimeManager.Instances.Where(i => i.Started).Select(i => i.Path).ToArray();

    /// <summary>
    /// Reads the palette index shown on the displayed character, which can lag the stored value by
    /// a frame.
    /// </summary>
    static int ShownPalette(CharacterSelectScene s, int i) => s.Shown(i).GetComponent<PaletteSwapBase>().index;

    [Fact]
    public void PadsJoinSoftlyWhenProfileDisabledAndLeaveAsNone()
    {
        var s = new CharacterSelectScene();
        // Player 1's profile is disabled before the first step, so pad 1 joins in the Disabled
        // state with a grey base, while pad 0 joins NotReady. Pad 2 is never released, so it gets
        // no panel or cursor.
        s.gData.Players[1].Profile.disabled = true;
        Step();
        Pad.Release(0);
        Pad.Release(1);
        Step();
        Assert.True(s.panels[0].active);
        Assert.Equal(PlayerSelectState.NotReady, s.panels[0].playerState);
        Assert.True(s.panels[1].active);
        Assert.Equal(PlayerSelectState.Disabled, s.panels[1].playerState);
        Assert.Equal(Grey, s.Base(1).color);
        Assert.True(s.cursors[0].gameObject.activeSelf && s.cursors[1].gameObject.activeSelf);
        Assert.False(s.panels[2].active || s.cursors[2].gameObject.activeSelf);

        Pick(s, 0, PlayerCharacter.Ninja);
        Assert.Equal(PlayerCharacter.Ninja, s.gData.Players[0].CharacterType);
        // Disconnecting a pad removes its panel and cursor, sets its state to Disabled and clears
        // its pick back to None.
        Pad.Disconnect(0);
        Step();
        Assert.False(s.panels[0].active);
        Assert.False(s.cursors[0].gameObject.activeSelf);
        Assert.Equal(PlayerSelectState.Disabled, s.panels[0].playerState);
        Assert.Equal(PlayerCharacter.None, s.gData.Players[0].CharacterType);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StickMovesCursorAndHoverTakesPlayerColour()
    {
        var s = Scene(0, 1);
        var button = s.buttons[3];
        // Holding the stick up for 27 frames moves cursor 1 onto button 3 at about (-1.5, 2.25).
        // Hovering turns that button's border to player 1's colour and its highlight white, and
        // plays the hover sound exactly once.
        Pad.Set(1, Pad.State(ly: 1));
        Step(27);
        Pad.Release(1);
        Step(2);
        Assert.Equal(-1.5f, s.cursors[1].transform.position.x, 3);
        Assert.Equal(2.25f, s.cursors[1].transform.position.y, 2);
        Assert.Equal(new Color(0.31764707f, 0.9137255f, 1f, 1f), button.border.color);
        Assert.Equal(Color.white, button.highlightBG.color);
        Assert.Single(Sounds(), "event:/ui/ui_menu_hover_1");

        // With cursor 0 also on the button, the border turns grey. Once both cursors leave, the
        // border goes back to white and the highlight to clear.
        s.cursors[0].transform.position = button.transform.position;
        Step(3);
        Assert.Equal(Color.gray, button.border.color);
        s.cursors[0].transform.position = s.cursors[1].transform.position = Vector3.zero;
        Step(3);
        Assert.Equal(Color.white, button.border.color);
        Assert.Equal(Color.clear, button.highlightBG.color);
    }

    [Fact]
    public void PickingAFighterRegistersShowsAndReadies()
    {
        var s = Scene(0, 1);
        // Picking a named fighter stores it with palette 0, shows its selection sprite and label,
        // readies the panel, and plays both the select sound and that fighter's voice line.
        Pick(s, 0, PlayerCharacter.MagicalGirl);
        Assert.Equal(PlayerCharacter.MagicalGirl, s.gData.Players[0].CharacterType);
        Assert.Equal(0, s.gData.Players[0].Palette);
        Assert.StartsWith("UI_SelectionMiyuki", s.Shown(0).name);
        Assert.Equal("Miyuki", s.Label(0));
        Assert.Equal(PlayerSelectState.Ready, s.panels[0].playerState);
        Assert.True(s.panels[0].transform.Find("ReadyUp").gameObject.activeSelf);
        Assert.Equal(new[] { "event:/ui/ui_charSel", "event:/vo/characters/magicalGirl_miyuki/miyuki_select" },
            Sounds().Where(p => p.Contains("Sel") || p.Contains("select")));

        // Clearing the instance list isolates the next pick's sounds. Random shows a silhouette
        // and plays no voice line.
        RuntimeManager.Instances.Clear();
        Pick(s, 1, PlayerCharacter.Random);
        Assert.Equal(PlayerCharacter.Random, s.gData.Players[1].CharacterType);
        Assert.Contains("NinjaSilhouette", s.Shown(1).name);
        Assert.Equal("Random", s.Label(1));
        Assert.Equal(new[] { "event:/ui/ui_charSel" }, Sounds().Where(p => p.Contains("Sel") || p.Contains("select")));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void PalettePressesStepAndSkipAPaletteHeldOnTheSameFighter()
    {
        // Palettes skip any held by another player on the same fighter. Player 1 picks Ninja while
        // player 0 holds 0, so player 1 gets 1. RB from 0 skips 1 and lands on 2. LB from 2 skips
        // 1 and lands on 0. LB from 0 wraps to 3.
        var s = Scene(0, 1, 2, 3);
        Pick(s, 0, PlayerCharacter.Ninja);
        Pick(s, 1, PlayerCharacter.Ninja);
        Assert.Equal(1, s.gData.Players[1].Palette);
        Press(0, Pad.State(rb: true));
        Assert.Equal(2, s.gData.Players[0].Palette);
        Step();
        Assert.Equal(2, ShownPalette(s, 0));
        Press(0, Pad.State(lb: true));
        Assert.Equal(0, s.gData.Players[0].Palette);
        Press(0, Pad.State(lb: true));
        Assert.Equal(3, s.gData.Players[0].Palette);

        // Players 2 and 3 take the free palettes 0 and 2. For player 3, RB from 2 finds 3, 0 and 1
        // all held by others and comes back to 2. After switching to Mecha nobody blocks it, so LB
        // gives 1.
        Pick(s, 2, PlayerCharacter.Ninja);
        Pick(s, 3, PlayerCharacter.Ninja);
        Assert.Equal(new[] { 3, 1, 0, 2 }, s.gData.Players.Select(p => p.Palette));
        Press(3, Pad.State(rb: true));
        Assert.Equal(2, s.gData.Players[3].Palette);
        Pick(s, 3, PlayerCharacter.Mecha);
        Press(3, Pad.State(lb: true));
        Assert.Equal(1, s.gData.Players[3].Palette);
    }

    [Fact]
    public void PalettesStayInStepWhenSelectionsComeBack()
    {
        // Picks and palettes set before the scene starts survive joining: 0 and 1 on Ninja, and 2
        // on Random and Ready. Player 1's LB from 1 skips 0, held by player 0, and wraps to 3.
        // Player 0's LB from 0 wraps to 3, which is held, so it settles on 2.
        var s = new CharacterSelectScene();
        s.gData.Players[0].CharacterType = s.gData.Players[1].CharacterType = PlayerCharacter.Ninja;
        s.gData.Players[1].Palette = 1;
        s.gData.Players[2].CharacterType = PlayerCharacter.Random;
        s.gData.Players[2].Palette = 2;
        Step();
        Pad.Release(0);
        Pad.Release(1);
        Pad.Release(2);
        Step(2);
        Assert.Equal(new[] { 0, 1, 2 }, s.gData.Players.Take(3).Select(p => p.Palette));
        Assert.Equal(PlayerCharacter.Random, s.gData.Players[2].CharacterType);
        Assert.Equal(PlayerSelectState.Ready, s.panels[2].playerState);
        Press(1, Pad.State(lb: true));
        Assert.Equal(3, s.gData.Players[1].Palette);
        Press(0, Pad.State(lb: true));
        Assert.Equal(2, s.gData.Players[0].Palette);
    }

    [Fact]
    public void SittingOutGreysThePanelAndCountsAsOut()
    {
        var s = Scene(0, 1, 2, 3);
        // Every player clicks their own disable button. All panels go Disabled, the profiles are
        // flagged, picks are cleared, and with no one ready Start does not open stage select.
        for (int i = 0; i < 4; i++)
            Click(s, i, s.disableButtons[i]);
        Assert.All(s.panels, p => Assert.Equal(PlayerSelectState.Disabled, p.playerState));
        Assert.Equal(Grey, s.Base(2).color);
        Assert.True(s.gData.Players[2].Profile.disabled);
        Assert.Equal(PlayerCharacter.None, s.gData.Players[2].CharacterType);
        Assert.False(s.ReadyText.activeSelf);
        Press(0, Pad.State(start: true));
        Assert.False(s.controller.stageSelect);

        // Picking a fighter clears the disabled flag, restores the white base and readies the
        // panel.
        Pick(s, 1, PlayerCharacter.Sports);
        Assert.Equal(PlayerSelectState.Ready, s.panels[1].playerState);
        Assert.Equal(Color.white, s.Base(1).color);
        Assert.False(s.gData.Players[1].Profile.disabled);
        Assert.True(s.ReadyText.activeSelf);
        // The Disable button hid under cursor 3 and showed again when Mecha was picked.
        Pick(s, 2, PlayerCharacter.Mecha);
        Pick(s, 2, PlayerCharacter.Fencergal);
        Assert.Equal(PlayerSelectState.Ready, s.panels[2].playerState);
        // With players 1 and 2 ready and players 0 and 3 sat out, Start moves to stage select.
        Press(0, Pad.State(start: true));
        Assert.True(s.controller.stageSelect);
    }

    /// <summary>
    /// Picks for pad 0, presses Start and waits 0.7 s for the slide into stage select. This works
    /// only when pad 0 is the only joined player, since everyone must be ready.
    /// </summary>
    internal static void ToStageSelect(CharacterSelectScene s)
    {
        Pick(s, 0, PlayerCharacter.Mecha);
        Press(0, Pad.State(start: true));
        StepSeconds(0.7f);
    }

    [Fact]
    public void StartWithEveryoneReadyGoesToStageSelectAndBackReturns()
    {
        // With player 1 joined but not ready, Start does nothing, and the fight sound does not
        // play.
        var s = Scene(0, 1);
        Pick(s, 0, PlayerCharacter.Mecha);
        Assert.False(s.ReadyText.activeSelf);
        Press(0, Pad.State(start: true));
        Assert.False(s.controller.stageSelect);
        Assert.DoesNotContain("event:/ui/menu_fight", Sounds());

        Pick(s, 1, PlayerCharacter.Cardgames);
        Assert.True(s.ReadyText.activeSelf);
        // A single frame of Start, once everyone is ready, plays the fight sound and hides the
        // cursors. The stage cursor shows only after between 0.5 and 0.7 s, when the stages panel
        // sits at x 0 and the character selects at x -6.
        Pad.Set(1, Pad.State(start: true));
        Step();
        Assert.Contains("event:/ui/menu_fight", Sounds());
        Assert.False(s.cursors[0].gameObject.activeSelf || s.cursors[1].gameObject.activeSelf);
        Assert.False(s.stageCursor.GetComponent<SpriteRenderer>().enabled);
        StepSeconds(0.5f);
        Assert.False(s.stageCursor.GetComponent<SpriteRenderer>().enabled);
        StepSeconds(0.2f);
        Assert.True(s.stageCursor.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Vector3.zero, s.stages.transform.position);
        Assert.Equal(new Vector3(-6, 0, 0), s.controller.characterSelects.transform.position);
        Assert.Equal("Stage Select", s.stages.topBarText.text);

        // Pad 1 is released first so it is not holding Start. B then slides back within 0.7 s
        // without loading a scene. The picks, ready state and labels are kept, and hovering works
        // again for player 1.
        Pad.Release(1);
        Step();
        Press(0, Pad.State(b: true));
        StepSeconds(0.7f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Assert.Equal("Character Select", s.stages.topBarText.text);
        Assert.Equal(new Vector3(6, 0, 0), s.stages.transform.position);
        Assert.False(s.stageCursor.GetComponent<SpriteRenderer>().enabled);
        Assert.True(s.cursors[0].gameObject.activeSelf && s.cursors[1].gameObject.activeSelf);
        Assert.Equal(PlayerCharacter.Cardgames, s.gData.Players[1].CharacterType);
        Assert.Equal(PlayerSelectState.Ready, s.panels[1].playerState);
        Assert.Equal("Ace", s.Label(1));
        s.cursors[1].transform.position = s.buttons[6].transform.position;
        Step(3);
        Assert.Equal(new Color(0.31764707f, 0.9137255f, 1f, 1f), s.buttons[6].border.color);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void InfoAndRemapPressesOpenThePanelViewsAndBClosesThem()
    {
        // Up opens the info view and holds the panel NotReady while it is open. B closes it and
        // restores Ready. Down does the same with the remapper, and the fighter shown is unchanged
        // afterwards.
        var s = Scene(0);
        Pick(s, 0, PlayerCharacter.Fencergal);
        Press(0, Pad.State(up: true));
        var p = s.panels[0];
        Assert.True(p.infoActive);
        Assert.Equal(PlayerSelectState.NotReady, p.playerState);
        Assert.True(p.transform.Find("BackPrompt").gameObject.activeSelf);
        Assert.NotNull(p.transform.Find("CharacterInfoAnchor").Find("UI_InfoSaito(Clone)"));
        Press(0, Pad.State(b: true));
        Assert.False(p.infoActive);
        Assert.Equal(PlayerSelectState.Ready, p.playerState);

        Press(0, Pad.State(down: true));
        Assert.True(p.remapping);
        Assert.True(p.transform.Find("Remapper").gameObject.activeSelf);
        Assert.Equal(PlayerSelectState.NotReady, p.playerState);
        Press(0, Pad.State(b: true));
        Assert.False(p.remapping);
        Assert.False(p.transform.Find("Remapper").gameObject.activeSelf);
        Assert.Equal(PlayerSelectState.Ready, p.playerState);
        Assert.Contains("Saito", s.Shown(0).name);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void BackButtonAndBPressLoadTheMainMenu()
    {
        // Button 9 loads MainMenu when clicked. After Engine.Reset, a fresh scene with only pad 2
        // joined returns to MainMenu on B.
        var s = Scene(0);
        Click(s, 0, s.buttons[9]);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Engine.Reset();
        s = Scene(2);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Press(2, Pad.State(b: true));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
