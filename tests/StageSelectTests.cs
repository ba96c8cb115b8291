/*
 * Drives the character select scene frame by frame to check stage choice, the random stage and the
 * spawn info. Holding the stick moves the hover to a stage button, which swaps in that stage's
 * preview sprite, name, tint and hover sound, and an A press loads the stage, stops the menu music
 * and plays the select sound. The random test resets the engine thirty times, sends the stage
 * script index 8 and collects the scenes that load. The spawn info test registers players and a
 * palette, passes that object to the stage script by message, and checks the stored choices and
 * the portrait sprites.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Issue 8: stage select and the spawn info.
public class StageSelectTests : EngineTest
{
    [Fact]
    public void HoveringAStageShowsItAndAPressLoadsIt()
    {
        var s = CharacterSelectTests.Scene(0);
        CharacterSelectTests.ToStageSelect(s);
        var button = s.stageButtons[4];
        // Full stick on ly for fifteen frames, then two frames after release, leaves the hover on
        // button 4, which the asserts below read.
        Pad.Set(0, Pad.State(ly: 1));
        Step(15);
        Pad.Release(0);
        Step(2);
        Assert.Same(s.previews[4], s.stages.levelPreview.sprite);
        Assert.Equal("Preview4", s.stages.UI_stagePreviewName.text);
        Assert.Equal(new Color(0.4117647f, 0.4117647f, 0.4117647f, 1), button.GetComponent<SpriteRenderer>().color);
        Assert.Contains("event:/ui/ui_menu_hover_2", CharacterSelectTests.Sounds());

        // Single also requires exactly one menu music instance, so a duplicate instance fails here
        // before the press is checked.
        var music = RuntimeManager.Instances.Single(i => i.Path == "event:/music/menu");
        Assert.False(music.Stopped);
        CharacterSelectTests.Press(0, Pad.State(a: true));
        Assert.Equal("Stage4", SceneManager.GetActiveScene().name);
        Assert.True(music.Stopped);
        Assert.Contains("event:/ui/ui_menu_select_1", CharacterSelectTests.Sounds());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RandomStagePicksOneOfTheEightStages()
    {
        var picked = new System.Collections.Generic.HashSet<string>();
        for (int n = 0; n < 30; n++)
        {
            Engine.Reset();
            var s = new CharacterSelectScene();
            Step();
            // Index 8 is one past the eight stage scenes Stage0 to Stage7, and it must load one of
            // them.
            s.stages.SendMessage("StageLoad", 8);
            picked.Add(SceneManager.GetActiveScene().name);
        }
        Assert.Subset(new System.Collections.Generic.HashSet<string>(Enumerable.Range(0, 8).Select(j => "Stage" + j)), picked);
        // The subset check alone would pass if the same stage came up every time, so more than one
        // distinct stage across 30 draws is required too.
        Assert.True(picked.Count > 1);
    }

    [Fact]
    public void SpawnInfoKeepsChoicesAndSetsThePortraits()
    {
        var s = new CharacterSelectScene();
        Step();
        var info = new GameObject("SpawnInfo").AddComponent<SelectSpawnInfo>();
        info.RegisterPlayer(PlayerCharacter.Ninja, 1);
        info.RegisterPalette(2, 1);
        info.RegisterPlayer(PlayerCharacter.Cardgames, 3);
        info.RegisterPlayer(PlayerCharacter.CosmicLad, 2);
        s.stages.SendMessage("SetSpawnInfo", info.gameObject);
        Assert.Equal(PlayerCharacter.Ninja, info.playerTypes[1]);
        Assert.Equal(2, info.paletteInfo[1]);
        // The expected sprites are fixed indexes into spritePortraits, and portrait slot 2 must
        // stay empty.
        Assert.Same(s.spritePortraits[0], s.portraits[0].sprite);
        Assert.Same(s.spritePortraits[2], s.portraits[1].sprite);
        Assert.Null(s.portraits[2].sprite);
        Assert.Same(s.spritePortraits[7], s.portraits[3].sprite);
    }
}
