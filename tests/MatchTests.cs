/*
 * Runs whole matches through MatchScene: spawning, the intro, KOs, round ends, draws, stocks,
 * sudden death, sandbox, pausing, the HUD, crystals and the victory animation. The tests check
 * GlobalData players, fighters, HUD sprites and started FMOD sounds. Match cuts the round-end,
 * results and spawn delays to 0.5 s before a test's own setup runs, so setup can override them. KO
 * moves a fighter past the level's top or bottom, then the test steps frames or seconds and checks
 * the result. Most tests finish by asserting that no errors were logged.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Fighters;
using PC = PlayerCharacter;

// Issue 7: a match, from spawn to the win screen.
public class MatchTests : EngineTest
{
    /// <summary>
    /// The 0.5 s delays are set first and setup runs after them, so a test's own value wins:
    /// RoundEnd… uses resultsDelay 1 s.
    /// </summary>
    static MatchScene Match(Gamemodes mode, int roundsToWin, System.Action<Gamemode> setup, params PC[] slots) =>
        new MatchScene(mode, roundsToWin, gm => { gm.roundEndDelay = gm.resultsDelay = gm.playerSpawnDelay = 0.5f; setup?.Invoke(gm); }, slots);

    /// <summary>
    /// Moves the fighter to x 0, by default one unit below MatchScene.Bottom; passing Top + 1 sends
    /// it off the top instead.
    /// </summary>
    static void KO(KOpController f, float y = MatchScene.Bottom - 1) => f.transform.position = new Vector3(0, y);

    /// <summary>
    /// Matching on the end of the path lets a test give a bare name or a full event path; Started
    /// leaves out instances that were created but not yet playing.
    /// </summary>
    static bool Played(string path) => RuntimeManager.Instances.Any(i => i.Path.EndsWith(path) && i.Started);

    [Fact]
    public void SpawnGivesEachSlotItsFighterPaletteProfileBoundsAndUpgrade()
    {
        Random.InitState(354492); // its first seven picks are Mecha, as slot 4
        // The slots are Ninja, Random, empty and Mecha, so the third slot gets no fighter and its
        // Instance stays null.
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja, PC.Random, PC.None, PC.Mecha);
        m.gd.Players[0].Palette = 3;
        m.gd.Players[3].Upgradelevel = 2;
        Step(3);
        Assert.Empty(Debug.Errors);
        KOpController p1 = m.Fighter(0), p2 = m.Fighter(1), p4 = m.Fighter(3);
        Assert.Equal(PC.Ninja, p1.GetPC());
        Assert.Equal(PC.Mecha, p4.GetPC());
        Assert.Null(m.gd.Players[2].Instance);
        // The first and fourth slots spawn at x -1.5 and 1.5, at Stand height.
        Assert.Equal(new Vector3(-1.5f, Stand), p1.transform.position);
        Assert.Equal(new Vector3(1.5f, Stand), p4.transform.position);
        Assert.Same(m.gd.Players[3].Profile, p4.profile);
        Assert.Equal(3, p1.GetComponent<PaletteSwapBase>().index);
        Assert.Same(m.Mode.GetComponent<LevelData>(), p1.GetComponent<Killbox>().LevelBounds);
        // Upgradelevel 0 gives the Bounce Gun. Level 2 gives Wep_Up2, and PrimaryWeapon is
        // UpgradePath[1], so level n maps to index n - 1.
        Assert.Equal("Wep_BounceGun(Clone)", p1.CurrentWep.name);
        Assert.Equal("Wep_Up2(Clone)", p4.CurrentWep.name);
        Assert.Same(p4.UpgradePath[1], p4.PrimaryWeapon);

        // The Random slot becomes a character in 1..7, and its palette differs from that of slot 1
        // or 4 when either has the same character.
        PC picked = m.gd.Players[1].CharacterType;
        Assert.InRange((int)picked, 1, 7);
        Assert.Equal(picked, p2.GetPC());
        int palette = m.gd.Players[1].Palette;
        Assert.DoesNotContain(palette, new[] { 0, 3 }.Where(i => m.gd.Players[i].CharacterType == picked).Select(i => m.gd.Players[i].Palette));
        Assert.Equal(palette, p2.GetComponent<PaletteSwapBase>().index);
    }

    [Fact]
    public void IntroVisitsEachFighterThenTheRoundBeginsAndTheCameraFramesThem()
    {
        // With the countdown on and a 2.5 s start delay, fighters stay disabled while the camera
        // is manual.
        var m = Match(Gamemodes.Round, 2, gm => { gm.startCountdown = true; gm.roundStartDelay = 2.5f; }, PC.Ninja, PC.Mecha);
        var cam = Object.FindObjectOfType<CameraController>();
        Step();
        Assert.Equal("Get Ready!", m.Text.text);
        Assert.False(m.Fighter(0).enabled);
        Assert.True(cam.InManualCamera());
        // Start is pressed during the intro to check that it cannot pause there.
        Pad.Set(0, Pad.State(start: true));
        StepSeconds(0.4f);
        // After 0.4 s the camera is at the first fighter's x, -1.5. Half a second later it is at
        // -0.5, and the round-begin sound has still not started.
        Assert.Equal(-1.5f, cam.transform.position.x, 2);
        Assert.Equal(1, Time.timeScale); // no pause while the camera is manual
        Pad.Release(0);
        StepSeconds(0.5f);
        Assert.Equal(-0.5f, cam.transform.position.x, 2);
        Assert.False(Played("roundBegin_01_01"));
        // About 1.6 s in (0.4 + 0.5 + 0.7 plus one step), the text has cleared, the sound has
        // started, the camera is automatic again and both fighters are enabled.
        StepSeconds(0.7f);
        Assert.Equal("", m.Text.text);
        Assert.True(Played("roundBegin_01_01"));
        Assert.False(cam.InManualCamera());
        Assert.True(m.Fighter(0).enabled && m.Fighter(1).enabled);
        // Three seconds later the camera, centred near x -1, frames both fighters at no less than
        // its minimum zoom.
        StepSeconds(3f);
        Assert.Equal(-1f, cam.transform.position.x, 1);
        Assert.True(cam.GetComponent<Camera>().orthographicSize >= cam._minZoom);
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// A breakable block: a tiled sprite, a 0.3 square collider and a particle spawner alongside
    /// its BlockBehavior.
    /// </summary>
    static GameObject Block(Vector3 at)
    {
        var b = new GameObject("Block");
        b.transform.position = at;
        b.AddComponent<tk2dTiledSprite>();
        b.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        b.AddComponent<ParticleSpawner>();
        b.AddComponent<BlockBehavior>();
        return b;
    }

    [Fact]
    public void ClockRunsDownThenTheJudgmentBarSweepsAndMakesBombs()
    {
        // A 1 s clock: at 0.5 s no sudden-death bar exists yet; 0.6 s later the clock is out and
        // the bar has appeared within 0.3 of Top, heading for Bottom.
        var m = Match(Gamemodes.Timed, 2, gm => gm.timeRemaining = 1f, PC.Ninja, PC.Mecha);
        BlockBehavior block = Block(new Vector3(3, 2)).GetComponent<BlockBehavior>();
        Step();
        StepSeconds(0.5f);
        Assert.Equal(0.5f, m.Mode.timeRemaining, 1);
        Assert.Null(Object.FindObjectOfType<SuddenDeathBehavior>());
        StepSeconds(0.6f);
        var bar = Object.FindObjectOfType<SuddenDeathBehavior>();
        Assert.InRange(bar.transform.position.y, MatchScene.Top - 0.3f, MatchScene.Top);
        Assert.Equal(MatchScene.Bottom, bar.yEnd);
        // The block is in judgment but still a brick. 2.1 s of sweep later it is a bomb, and
        // Cheeve_Destructive stays false.
        Assert.True(Get<bool>(block, "inJudgment"));
        Assert.True(Played("event:/ui/ui_countdown"));
        Assert.Equal("!!!", GameObject.Find("Timer").GetComponent<tk2dTextMesh>().text);
        Assert.Equal(BlockType.Brick, block.chosenBlockType);
        StepSeconds(2.1f);
        Assert.Equal(BlockType.Bomb, block.chosenBlockType);
        Assert.False(SteamCheeves.instance.Cheeve_Destructive);
        // After 4 s more the bar is gone.
        StepSeconds(4f);
        Assert.Empty(Object.FindObjectsOfType<SuddenDeathBehavior>());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void KOScoresTheLastHitterAndTheCameraDropsTheFighter()
    {
        // Three fighters, so a single KO leaves the round running.
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja, PC.Mecha, PC.Sports);
        Step(3);
        KOpController p2 = m.Fighter(1);
        // Slot 1 is set as p2's last hitter and p2 is given 20 points. The KO gives slot 1 25
        // points and one profile elimination, stores p2's 20 as UpgradePoints, and marks the
        // elimination on slot 1's results.
        p2.SetLastHitIndex(0);
        p2.IncreasePoints(20);
        KO(p2);
        Step(2);
        Assert.False(p2.gameObject.activeSelf);
        Assert.True(p2.dead);
        Assert.Equal(25, m.Fighter(0).CurrentPoints);
        Assert.Equal(1, m.gd.Players[0].Profile.eliminations);
        Assert.Equal(20, m.gd.Players[1].UpgradePoints);
        Assert.Equal(1, MatchScene.Transition.CharacterResults[0].markedElims[0]);
        Assert.DoesNotContain(p2.gameObject, MatchScene.CameraTargets);
        Assert.Equal(2, MatchScene.CameraTargets.Count);
        Assert.True(Played("playerElim_01_01"));
        Assert.Equal("", m.Text.text); // two left: the round goes on

        KOpController p3 = m.Fighter(2);
        // p3 leaves through the top with no last hitter set, so nobody scores.
        KO(p3, MatchScene.Top + 1);
        Step(2);
        Assert.False(p3.gameObject.activeSelf);
        Assert.Equal(25, m.Fighter(0).CurrentPoints); // no last hitter, no points
        Assert.Equal(1, m.gd.Players[0].Profile.eliminations);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StockFighterComesBackWhileItHasStocksTimedAndRoundOnesDoNot()
    {
        var m = Match(Gamemodes.Stock, 2, null, PC.Ninja, PC.Mecha, PC.Sports);
        foreach (PlayerManager p in m.gd.Players) p.Stocks = 2; // nothing in the game gives stocks
        Step(3);
        KOpController p3 = m.Fighter(2);
        // First KO: stocks drop from 2 to 1 and the fighter is hidden. It returns after the 0.5 s
        // spawn delay at (0.5, Stand) and rejoins the camera targets.
        KO(p3);
        Step(2);
        Assert.Equal(1, m.gd.Players[2].Stocks);
        Assert.False(p3.gameObject.activeSelf);
        StepSeconds(0.6f);
        Assert.True(p3.gameObject.activeSelf);
        Assert.False(p3.dead);
        Assert.True((p3.transform.position - new Vector3(0.5f, Stand)).magnitude < 0.01f);
        Assert.Contains(p3.gameObject, MatchScene.CameraTargets);
        // The second KO takes the last stock, so the fighter stays down and out of the camera
        // targets.
        KO(p3);
        StepSeconds(1f);
        Assert.Equal(0, m.gd.Players[2].Stocks);
        Assert.False(p3.gameObject.activeSelf);
        Assert.DoesNotContain(p3.gameObject, MatchScene.CameraTargets);

        // After Engine.Reset, a fresh Timed or Round match with the same 2 stocks keeps them at 2
        // after a KO, and the fighter stays hidden.
        foreach (Gamemodes mode in new[] { Gamemodes.Timed, Gamemodes.Round })
        {
            Engine.Reset();
            m = Match(mode, 2, null, PC.Ninja, PC.Mecha, PC.Sports);
            foreach (PlayerManager p in m.gd.Players) p.Stocks = 2;
            Step(3);
            KO(m.Fighter(2));
            StepSeconds(1f);
            Assert.Equal(2, m.gd.Players[2].Stocks);
            Assert.False(m.Fighter(2).gameObject.activeSelf);
        }
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RoundEndShowsTheWinnerAndPipsRaisesUpgradesAndReloads()
    {
        // With resultsDelay 1 s, the winner text and Wins appear two steps after the KO. At 1.25 s
        // the results are on screen with slot 1's win anchor, crown and HUD pip, and loads is
        // still 1.
        var m = Match(Gamemodes.Round, 2, gm => gm.resultsDelay = 1f, PC.Ninja, PC.Mecha);
        Step(3);
        KO(m.Fighter(1));
        Step(2);
        Assert.Equal("Player  1  won!", m.Text.text);
        Assert.Equal(1, m.gd.Players[0].Wins);
        Assert.Equal(0, m.gd.Players[1].Wins);
        StepSeconds(1.25f);
        RoundTransition rt = MatchScene.Transition;
        Assert.False(rt.offscreen);
        Assert.Contains(MatchScene.Clip(rt.CharacterResults[0].winAnchors[0]), new[] { "RoundWin_Appear", "RoundWin_Loop" });
        Assert.Null(MatchScene.Clip(rt.CharacterResults[1].winAnchors[0]));
        Assert.True(rt.CharacterResults[0].crown.crownActive);
        Assert.False(rt.CharacterResults[1].crown.crownActive);
        Assert.Contains(MatchScene.Clip(m.Hud(0).v1), new[] { "RoundWin_Appear", "RoundWin_Loop" });
        Assert.Equal(1, m.loads);

        // 0.5 s later loads is 2 and the winner's Upgradelevel is 1. The same RoundTransition
        // remains, fighter 2 holds Wep_Up1, and the pips show a win for slot 1 and a hole for slot
        // 2.
        StepSeconds(0.5f);
        Assert.Equal(2, m.loads);
        Assert.Equal(1, m.gd.Players[0].Upgradelevel);
        Step(3);
        Assert.Same(rt, MatchScene.Transition);
        Assert.Equal("Wep_Up1(Clone)", m.Fighter(1).CurrentWep.name);
        Assert.Equal("RoundWin_Appear", MatchScene.Clip(m.Hud(0).v1));
        Assert.Equal("RoundWin_Hole", MatchScene.Clip(m.Hud(1).v1));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DrawGivesNoWinAndAnotherRoundFollows()
    {
        // Both fighters are KO'd on the same step: the text reads Draw!, loads is 2 after 1.5 s,
        // and Wins stay 1 and 0.
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja, PC.Mecha);
        m.gd.Players[0].Wins = 1;
        Step(3);
        KO(m.Fighter(0));
        KO(m.Fighter(1));
        Step(2);
        Assert.Equal("Draw!", m.Text.text);
        StepSeconds(1.5f);
        Assert.Equal(2, m.loads);
        Assert.Equal(new[] { 1, 0 }, m.gd.Players.Take(2).Select(p => p.Wins));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ReachingRoundsToWinEndsTheMatchWithTheWinScreen()
    {
        // Slots 1 and 2 start with one win each, two to win. KOing slots 1 and 3 gives slot 2 its
        // second win, which ends the match, and only slot 2's profile wins rise.
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja, PC.Mecha, PC.Sports);
        m.gd.Players[0].Wins = m.gd.Players[1].Wins = 1;
        Step(3);
        KO(m.Fighter(0));
        KO(m.Fighter(2));
        StepSeconds(0.6f);
        Assert.Equal("Player  2  is victorious!", m.Text.text);
        Assert.Equal(new[] { 0, 1, 0 }, m.gd.Players.Take(3).Select(p => p.Profile.wins));
        // 2 s later the EndGameMenu is active, the camera is manual, the text is cleared and the
        // results crown slot 2; loads stays 1.
        StepSeconds(2f);
        var menu = Object.FindObjectOfType<MenuController>();
        Assert.Equal("EndGameMenu(Clone)", menu.name);
        Assert.True(menu.active);
        Assert.True(Object.FindObjectOfType<CameraController>().InManualCamera());
        Assert.Equal("", m.Text.text);
        RoundTransition rt = MatchScene.Transition;
        Assert.False(rt.offscreen);
        Assert.Contains(MatchScene.Clip(rt.CharacterResults[1].winAnchors[0]), new[] { "RoundWin_Appear", "RoundWin_Loop" });
        Assert.True(rt.CharacterResults[1].crown.crownActive);
        Assert.False(rt.CharacterResults[0].crown.crownActive);
        Assert.Equal(1, m.loads);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SandboxJudgesOnceOnJReloadsWhenEmptyAndLeavesOnQ()
    {
        int selects = 0;
        // CharacterSelect is registered as a scene that counts its loads and adds a Camera.
        SceneManager.RegisterScene("CharacterSelect", () => { selects++; new GameObject("Camera", typeof(Camera)); });
        // A single fighter puts the match in sandbox, and the timer says so.
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja);
        Step(3);
        Assert.True(m.Mode.sandbox);
        Assert.Equal("Solo \n Mode", GameObject.Find("Timer").GetComponent<tk2dTextMesh>().text);
        // J is pressed twice, each press held for one step, yet only one sudden-death bar exists.
        for (int i = 0; i < 2; i++)
        {
            Input.SetKey(KeyCode.J, true);
            Step();
            Input.SetKey(KeyCode.J, false);
            Step();
        }
        Assert.Single(Object.FindObjectsOfType<SuddenDeathBehavior>());
        // The solo KO brings loads to 2, and the match stays in sandbox; Q then loads
        // CharacterSelect exactly once.
        KO(m.Fighter(0));
        Step(2);
        Assert.Equal(2, m.loads);
        Assert.False(SteamCheeves.instance.Cheeve_Whoops); // no round runs, so no round's first 5 s
        Step(2);
        Assert.True(m.Mode.sandbox);
        Input.SetKey(KeyCode.Q, true);
        Step(2);
        Assert.Equal("CharacterSelect", SceneManager.GetActiveScene().name);
        Assert.Equal(1, selects);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StartPausesTheGameAndResumeUnpausesIt()
    {
        var m = Match(Gamemodes.Round, 2, null, PC.Ninja, PC.Mecha);
        Step(3);
        KOpController p1 = m.Fighter(0), p2 = m.Fighter(1);
        // Player 2 pauses with Start: timeScale is 0, the pause menu sits under the Canvas with
        // player 2 as its caller, and both fighters are flagged paused.
        Pad.Set(1, Pad.State(start: true));
        Step();
        Assert.Equal(0, Time.timeScale);
        var menu = Object.FindObjectOfType<PauseMenuController>();
        Assert.Same(p2.GetComponent<PlayerStart>(), menu.callingPlayer);
        Assert.Same(Object.FindObjectOfType<Canvas>().transform, menu.transform.parent);
        Assert.True(Get<bool>(p1, "paused") && Get<bool>(p2, "paused"));
        // Player 1 pressing Start while paused opens no second menu, and the clock does not move
        // during 1 s.
        float left = m.Mode.timeRemaining;
        Pad.Set(0, Pad.State(start: true));
        StepSeconds(1f);
        Assert.Equal(left, m.Mode.timeRemaining);
        Assert.Single(Object.FindObjectsOfType<PauseMenuController>());

        // ResumeGame restores timeScale and clears the flags at once. The menu is destroyed within
        // 0.5 s, and the clock then runs down by more than 0.4.
        menu.ResumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Get<bool>(p1, "paused") || Get<bool>(p2, "paused"));
        StepSeconds(0.5f);
        Assert.True(menu == null);
        Assert.True(m.Mode.timeRemaining < left - 0.4f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HudShowsPortraitUltimateBarWeaponPopTextAndTheTime()
    {
        // The clock starts at 45.9 and reads 45.8 on both timer texts after three steps, and slot
        // 2's palette 2 shows on its HUD head.
        var m = Match(Gamemodes.Round, 2, gm => gm.timeRemaining = 45.9f, PC.Ninja, PC.Mecha);
        m.gd.Players[1].Palette = 2;
        Step(3);
        PlayerHUD h1 = m.Hud(0), h2 = m.Hud(1);
        // With two players, the third and fourth HUDs are hidden.
        Assert.False(m.Hud(2).gameObject.activeSelf || m.Hud(3).gameObject.activeSelf);
        Assert.Equal("N_Idle1", MatchScene.Clip(Get<tk2dSprite>(h1, "uiHeadSprite")));
        Assert.Equal("G_Idle1", MatchScene.Clip(Get<tk2dSprite>(h2, "uiHeadSprite")));
        Assert.Equal(2, Get<tk2dSprite>(h2, "uiHeadSprite").GetComponent<PaletteSwapMecha>().index);
        Assert.Equal(7, Get<tk2dSprite>(h1, "uiGunSprite").spriteId);
        Assert.Equal(new[] { "Bounce Gun", "Bounce Gun" }, Object.FindObjectsOfType<PopText>().Select(p => p.GetComponent<tk2dTextMesh>().text));
        Assert.Equal("45.8", GameObject.Find("Timer").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("45.8", GameObject.Find("TimerShadow").GetComponent<tk2dTextMesh>().text);

        Transform fill = Get<Transform>(h1, "lightFill");
        // 25 points move the fill to x 1, and 50 move it to x 2, each given 0.3 s to settle. At 50
        // the second bar glints, while slot 2's first bar is still empty.
        m.Fighter(0).IncreasePoints(25);
        StepSeconds(0.3f);
        Assert.Equal(1f, fill.localPosition.x, 2); // half way to the last shown bar (x 2)
        Assert.False(h1.specialBars[2].gameObject.activeSelf);
        m.Fighter(0).IncreasePoints(25);
        StepSeconds(0.3f);
        Assert.Equal(2f, fill.localPosition.x, 2);
        Assert.Equal("HUD_UltBarGlint", MatchScene.Clip(h1.specialBars[1]));
        Assert.Equal("HUD_UltBarEmpty", MatchScene.Clip(h2.specialBars[0]));

        StepSeconds(1f); // the opening portrait has played out
        tk2dSprite face = Get<tk2dSprite>(h1, "uiHeadSprite");
        // A 20 hit and then a 15 hit move the idle face from N_Idle1 to N_Idle2 and then N_Idle3,
        // with 1.6 s after each for the hurt face to pass.
        foreach ((float hit, string idle) in new[] { (20f, "N_Idle2"), (15f, "N_Idle3") })
        {
            m.Fighter(0).Knockback(0, new Vector3(-5, 0), hit);
            StepSeconds(1.6f);
            Assert.Equal(idle, MatchScene.Clip(face));
        }

        // At 7.45 s the timer reads 7.4 and turns red (green below 0.8, red above 0.9), while its
        // shadow stays white.
        m.Mode.timeRemaining = 7.45f;
        Step();
        tk2dTextMesh timer = GameObject.Find("Timer").GetComponent<tk2dTextMesh>();
        Assert.Equal("7.4", timer.text);
        Assert.True(timer.color.g < 0.8f && timer.color.r > 0.9f);
        Assert.Equal(Color.white, GameObject.Find("TimerShadow").GetComponent<tk2dTextMesh>().color);

        tk2dSprite face2 = Get<tk2dSprite>(h2, "uiHeadSprite");
        // A hit of 5 shows G_Hurt. A KO within three steps switches the face to G_Idle3, tinted
        // (.65, .35, .35).
        m.Fighter(1).Knockback(0, new Vector3(5, 0), 5f);
        Step(5);
        Assert.Equal("G_Hurt", MatchScene.Clip(face2));
        KO(m.Fighter(1));
        Step(3); // death cuts the hurt reaction short
        Assert.Equal("G_Idle3", MatchScene.Clip(face2));
        Assert.Equal(new Color(.65f, .35f, .35f), face2.color);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void CrystalFliesToTheFighterAndGives25PointsOnce()
    {
        // A lone fighter at x 0, and an XP crystal at x 0.9 with a 2 by 2 Range trigger. Within
        // four steps the crystal is moving toward the fighter; 0.4 s later it pays 25 points and
        // plays its death clip; 0.3 s after that it is gone, and it has not paid twice.
        Floor();
        KOpController f = Build();
        Pad.Release(0);
        GameObject xp = MatchScene.Trigger(null, "XP", new Vector2(0.1f, 0.1f));
        xp.transform.position = new Vector3(0.9f, Stand);
        xp.AddComponent<LerpScript>();
        xp.AddComponent<tk2dSprite>();
        xp.AddComponent<tk2dSpriteAnimator>().Library = Weapons.Clips("Pickup_EXP_Death!");
        xp.AddComponent<XPPickup>();
        MatchScene.Trigger(xp, "Range", new Vector2(2, 2)).AddComponent<XPPickupHelper>();
        Step(4);
        Assert.True(xp.transform.position.x < 0.85f);
        Assert.Equal(0, f.CurrentPoints);
        StepSeconds(0.4f);
        Assert.Equal(25, f.CurrentPoints);
        Assert.Equal("Pickup_EXP_Death", MatchScene.Clip(xp.transform));
        StepSeconds(0.3f);
        Assert.True(xp == null);
        Assert.Equal(25, f.CurrentPoints);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void VictoryAnimationPlaysItsPartsInTurn()
    {
        // Every name ends in !, so each clip plays once: two frames at 10 fps, 0.2 s.
        tk2dSpriteAnimation lib = Weapons.Clips("VictoryAnimation!", "VictoryAnimation_Pt1!", "VictoryAnimation_Pt2!");
        // The object is built inactive, so the animator and both start flags are set before the
        // script wakes.
        tk2dSpriteAnimator Victory(bool solo, bool twoParts)
        {
            var go = new GameObject("Victory");
            go.SetActive(false);
            go.AddComponent<tk2dSprite>();
            var a = go.AddComponent<tk2dSpriteAnimator>();
            a.Library = lib;
            var v = go.AddComponent<VictoryAnimationScript>();
            Set(v, "VictoryAnimator", a);
            Set(v, "PlayAnimationSoloOnStart", solo);
            Set(v, "PlayAnimationTwoParterOnStart", twoParts);
            go.SetActive(true);
            return a;
        }
        // The two-part object starts on Pt1 and is on Pt2 after 0.3 s, once Pt1's 0.2 s is over.
        // The object with both flags set plays the solo clip and stays on it.
        tk2dSpriteAnimator two = Victory(false, true), solo = Victory(true, true);
        Step();
        Assert.Equal("VictoryAnimation_Pt1", two.CurrentClip.name);
        Assert.Equal("VictoryAnimation", solo.CurrentClip.name);
        StepSeconds(0.3f);
        Assert.Equal("VictoryAnimation_Pt2", two.CurrentClip.name);
        Assert.Equal("VictoryAnimation", solo.CurrentClip.name);
    }
}
