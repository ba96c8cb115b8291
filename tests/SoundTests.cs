/*
 * Checks the game's audio managers against a recording RuntimeManager. Each EventInstance made is
 * added to RuntimeManager.Instances, where the tests read its path, started, stopped and released
 * flags, stop mode, attachment, position and parameters. Fighter builds a fighter whose voice
 * database has two variant lines per entry, steps three frames and clears the record, so each test
 * sees only its own sounds. Subtitles saves the subtitle setting and builds a KOSubSystem from
 * subtitles.xml. The tests cover UI, fighter and weapon sounds, voice variants and the chance
 * rule, subtitles, music and bank persistence across scenes, volume settings, bus stopping and
 * block explosion sounds.
 */
using System;
using System.IO;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using voCharLine = ELDATO.voCharLine;

public class SoundTests : EngineTest
{
    /// <summary>
    /// The path prefix of the ninja's voice events; tests append a line name such as "atk" or
    /// "select".
    /// </summary>
    const string Daisuke = "event:/vo/characters/ninja_daisuke/daisuke_";

    /// <summary>
    /// The live record list, so Rec.Clear() resets what every later assertion in a test sees.
    /// </summary>
    static System.Collections.Generic.List<EventInstance> Rec => RuntimeManager.Instances;
    static string[] Paths() => Rec.Select(i => i.Path).ToArray();

    /// <summary>
    /// EndsWith lets a caller pass only a path's tail, as with "suddenDeath". By default it expects
    /// a one-shot, started and already released but not stopped.
    /// </summary>
    static void Played(EventInstance e, string path, GameObject at = null, bool released = true)
    {
        Assert.EndsWith(path, e.Path);
        Assert.True(e.Started && !e.Stopped);
        Assert.Equal(released, e.Released);
        if (at != null) Assert.Same(at, e.AttachedTo);
    }

    // A fighter prefab whose variant sets have two lines each.
    static KOpController Fighter(GameObject weapon = null)
    {
        Fighters.Floor();
        var f = Fighters.Build(weapon: weapon, setup: root =>
        {
            // Each database entry gets two options built from its Name, so an entry named Taunt
            // plays "event:/vo/Taunt_1" or "event:/vo/Taunt_2".
            var db = root.GetComponent<audio_playerVOSUBS>().database;
            for (int i = 0; i < db.Length; i++) db[i].lineOptions = new[] { "event:/vo/" + db[i].Name + "_1", "event:/vo/" + db[i].Name + "_2" };
        });
        Pad.Release(0);
        Step(3);
        // This drops any sound made while the fighter spawned and settled.
        Rec.Clear();
        return f;
    }

    static KOSubSystem Subtitles(bool on)
    {
        // The setting is saved before the scene is built, so the subsystem sees it when it starts.
        new SettingsHolder { subs = on }.Save();
        Fighters.Scene();
        var go = new GameObject("Subtitles", typeof(Text));
        // The object stays inactive while fields are filled in; its components run their start-up
        // code with those fields set once it is activated.
        go.SetActive(false);
        var subs = go.AddComponent<KOSubSystem>();
        subs.DisplayText = go.GetComponent<Text>();
        subs.xmlSubsFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "subtitles.xml")));
        // Subtitle lines disappear 2 s after they are shown.
        subs.MaxDisplayTime = 2f;
        go.SetActive(true);
        return subs;
    }

    [Fact]
    public void UiSoundsPlayAndRelease()
    {
        var ui = new GameObject("UiAudio").AddComponent<audio_UiManager>();
        var paths = new[] { "ui_menu_1_1", "ui_menu_hover_1", "ui_menu_hover_2", "ui_menu_select_1", "menu_fight", "menu_settings" };
        for (int i = 0; i < paths.Length; i++)
            Played(ui.playUI((TKFM.audioUI)(i + 1)), "event:/ui/" + paths[i]);
        // The none value plays nothing and returns null, leaving the record at 6.
        Assert.Null(ui.playUI(TKFM.audioUI.none));
        Assert.Equal(6, Rec.Count);

        Rec.Clear();
        Played(ui.playCharSel(PlayerCharacter.Ninja), Daisuke + "select");
        // Random plays only the generic ui_charSel event, without a character line.
        ui.playCharSel(PlayerCharacter.Random);
        Played(ui.playTimerCountdown(), "event:/ui/ui_countdown");
        Played(ui.playSuddenDeath(), "suddenDeath");
        // The six expected events are: ui_charSel with the ninja's select line; ui_charSel alone
        // for Random; one countdown; and, for playSuddenDeath, a countdown followed by the event
        // it returns, whose full path is taken from the record.
        Assert.Equal(new[] { "event:/ui/ui_charSel", Daisuke + "select", "event:/ui/ui_charSel", "event:/ui/ui_countdown",
            "event:/ui/ui_countdown", Rec[5].Path }, Paths());
        Assert.All(Rec, e => Assert.True(e.Started && e.Released));
    }

    [Fact]
    public void FighterSoundsFollowTheFighter()
    {
        var f = Fighter();
        var am = f.TKFM_comp;
        // Each action, pickup and hurt sound is a released one-shot attached to the fighter's
        // object.
        Played(am.play3DAction(ELDATO.playerAction.jump), "event:/sfx/player/jump", f.gameObject);
        Played(am.playPickup(ELDATO.playerPickups.xpCrystal), "event:/sfx/player/pickup_xp", f.gameObject);
        Played(am.playPickup(ELDATO.playerPickups.wep), "event:/sfx/player/pickup_wep", f.gameObject);
        Played(am.playHurt(), "event:/sfx/hurtSounds/hurt", f.gameObject);

        Rec.Clear();
        var slide = am.playLooping3DAction(ELDATO.playerAction.wallSlide);
        // A second play of a running loop returns the same instance instead of starting another,
        // so the record holds one event.
        Assert.Same(slide, am.playLooping3DAction(ELDATO.playerAction.wallSlide));
        Played(slide, "event:/sfx/player/wallSlide", f.gameObject, released: false);
        Assert.Single(Rec);
        // Stopping returns the loop, fades it out and releases it; the next play starts a fresh
        // instance.
        Assert.Same(slide, am.stopLooping3DAction(ELDATO.playerAction.wallSlide));
        Assert.True(slide.Stopped && slide.Released);
        Assert.Equal(STOP_MODE.ALLOWFADEOUT, slide.StopMode);
        Assert.NotSame(slide, am.playLooping3DAction(ELDATO.playerAction.wallSlide));

        var dash = am.playLooping3DAction(ELDATO.playerAction.dash);
        var jump = am.play3DAction(ELDATO.playerAction.jump);
        // suspend stops and releases every live sound at once: the new wall-slide loop (Rec[1]),
        // the dash loop and the jump one-shot.
        am.suspend();
        Assert.All(new[] { Rec[1], dash, jump }, e =>
        {
            Assert.True(e.Stopped && e.Released);
            Assert.Equal(STOP_MODE.IMMEDIATE, e.StopMode);
        });
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void LoopsEndWithTheFighterAndNoChargeEventPlaysNothing()
    {
        var am = Fighter().TKFM_comp;
        am.playLooping3DAction(ELDATO.playerAction.chargeSpecJump); // Reset leaves the charge event "null"
        am.stopLooping3DAction(ELDATO.playerAction.chargeSpecJump);
        Assert.Empty(Rec);
        var loops = new[] { am.playLooping3DAction(ELDATO.playerAction.dash), am.playLooping3DAction(ELDATO.playerAction.wallSlide) };
        // Loading another scene removes the fighter, and its running loops end stopped and
        // released.
        SceneManager.LoadScene("MainMenu");
        Assert.All(loops, e => Assert.True(e.Stopped && e.Released));
    }

    [Fact]
    public void VoiceLinesPlayWithVariantsAndWinDelays()
    {
        var f = Fighter();
        var vo = f.TKFM_vo;
        vo.playVO(voCharLine.atk);
        vo.playVO(voCharLine.atk);
        // The atk line resolves to the ninja's own event rather than to the test's two variant
        // paths.
        Assert.Equal(new[] { Daisuke + "atk", Daisuke + "atk" }, Paths());
        Played(Rec[1], Daisuke + "atk", f.gameObject);

        Rec.Clear();
        for (int i = 0; i < 20; i++) vo.playVO(voCharLine.taunt);
        // Twenty taunts use both variants and nothing else.
        Assert.Equal(new[] { "event:/vo/Taunt_1", "event:/vo/Taunt_2" }, Paths().Distinct().OrderBy(p => p));
        Assert.All(Rec, e => Played(e, e.Path, f.gameObject));

        Rec.Clear();
        vo.playWin();
        StepSeconds(1.9f);
        // playWin waits: nothing plays at 1.9 s, and one taunt variant plays by 2.1 s.
        Assert.Empty(Rec);
        StepSeconds(0.2f);
        Assert.StartsWith("event:/vo/Taunt_", Assert.Single(Rec).Path);
        vo.playFinalWin();
        StepSeconds(2.1f);
        // playFinalWin likewise plays a Victory variant within 2.1 s, recorded after the earlier
        // taunt.
        Assert.StartsWith("event:/vo/Victory_", Rec[1].Path);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void VoiceChanceRule()
    {
        var vo = Fighter().TKFM_vo;
        UnityEngine.Random.InitState(3); // no 1 in its first 24 draws: only the counter plays
        // The query is lazy and runs once, when ToArray is called. With chance 1 and no random
        // hit, only calls 1, 5 and 9 play, as the counter allows.
        var played = Enumerable.Range(0, 9).Select(i => { int n = Rec.Count; vo.playVO(voCharLine.landing, 1); return Rec.Count > n; });
        Assert.Equal(new[] { true, false, false, false, true, false, false, false, true }, played.ToArray());

        Rec.Clear();
        for (int i = 0; i < 10; i++) vo.playVO(voCharLine.landing, 99);
        vo.playVO(voCharLine.landing, 100);
        vo.playVO(voCharLine.landing, -1);
        // Together, the ten calls at 99 and the calls at 100 and -1 record ten events.
        Assert.Equal(10, Rec.Count);
    }

    [Fact]
    public void SubtitlesShowTheSpeakersLines()
    {
        var subs = Subtitles(true);
        var vo = Fighter().TKFM_vo;
        var text = subs.DisplayText;
        vo.playVO(voCharLine.spawn);
        vo.playVO(voCharLine.atk);
        // The atk line right after spawn adds no subtitle. Each shown line is "speaker: text"
        // ending in a newline.
        Assert.Equal("Ninja: Spawn 1\n", text.text);

        StepSeconds(1f);
        vo.playVO(voCharLine.taunt);
        StepSeconds(1.1f);
        // At 2.1 s the spawn line has passed the 2 s MaxDisplayTime and dropped off, leaving the
        // taunt.
        Assert.Equal("Ninja: Taunt 1\n", text.text);
        vo.playVO(voCharLine.victory);
        vo.playVO(voCharLine.select);
        Assert.Equal("Ninja: Taunt 1\nNinja: Victory 1\nNinja: Select 1\n", text.text);
        vo.playVO(voCharLine.pickup_gun);
        // At most three lines show; a fourth pushes out the oldest, the taunt.
        Assert.Equal("Ninja: Victory 1\nNinja: Select 1\nNinja: Pickup 1\n", text.text);
        StepSeconds(2.1f);
        // Another 2.1 s clears every line.
        Assert.Equal("", text.text);

        UnityEngine.Random.InitState(1);
        // The text ends with a newline, so [^2] is the newest line rather than the empty string
        // after it. Seed 1 makes the 12 calls show both variants.
        var seen = Enumerable.Range(0, 12).Select(i => { vo.playVO(voCharLine.special, 1); return text.text.Split('\n')[^2]; });
        Assert.Equal(new[] { "Ninja: Special 1", "Ninja: Special 2" }, seen.Distinct().OrderBy(s => s));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SubtitlesOffShowNothing()
    {
        var subs = Subtitles(false);
        var vo = Fighter().TKFM_vo;
        vo.playVO(voCharLine.spawn);
        vo.playVO(voCharLine.taunt, 1);
        Step();
        // With subtitles off, both lines still play their sounds, but no text appears.
        Assert.Equal(2, Rec.Count);
        Assert.DoesNotContain("Ninja", subs.DisplayText.text);
    }

    [Fact]
    public void WeaponShotsAndCharge()
    {
        var w = Fighters.Weapon();
        var wa = Fighters.Defaults(w.AddComponent<audio_weaponAudioManager>());
        wa.bBurstPrevent = wa.bChargeUpSound = true;
        var f = Fighter(w);
        // The test reads the component again from the built fighter, whose copy is the one that
        // plays.
        wa = f.GetComponentInChildren<audio_weaponAudioManager>();
        var gun = wa.gameObject;

        var charge = wa.playCharge();
        // The charge is a loop, so it stays unreleased while it plays.
        Played(charge, "event:/test/test_loop_1", gun, released: false);
        // setParam returns the value it set, and the value is stored on the instance under
        // "charge".
        Assert.Equal(0.5f, wa.setParam(charge, "charge", 0.5f));
        Assert.Equal(0.5f, charge.Parameters["charge"]);
        Assert.Same(charge, wa.stopCharge());
        Assert.True(charge.Stopped && charge.Released);
        // stopCharge fades the loop out, releases it and clears bIsChargePlaying.
        Assert.Equal(STOP_MODE.ALLOWFADEOUT, charge.StopMode);
        Assert.False(wa.bIsChargePlaying);

        Rec.Clear();
        Played(wa.playShoot(), "event:/test/test_1", gun);
        // A shot also plays the ninja's atk line on the fighter, recorded right after the gun
        // sound.
        Played(Rec[1], Daisuke + "atk", f.gameObject);
        // With bBurstPrevent set, shots at once and at 0.2 s return null and record nothing. At
        // 0.3 s a shot plays, so the lockout ends between the two.
        Assert.Null(wa.playShoot());
        StepSeconds(0.2f);
        Assert.Null(wa.playShoot());
        StepSeconds(0.1f);
        Assert.NotNull(wa.playShoot());
        Assert.Equal(2, Rec.Count(e => e.Path == "event:/test/test_1"));
        // Knocked out (inactive) charging within the interval, then back: the weapon still sounds.
        wa.playCharge();
        f.gameObject.SetActive(false);
        f.gameObject.SetActive(true);
        StepSeconds(0.3f);
        wa.bWeaponStartsUnloaded = true;
        f.GetComponentInChildren<Weapon>().GetandIncreaseChargeNumber(1f);
        // After the fighter was toggled inactive and back while charging, and
        // bWeaponStartsUnloaded was set, a charge-number call still starts the charge loop again.
        Played(Rec.Last(), "event:/test/test_loop_1", gun, released: false);
        Assert.NotNull(wa.playShoot());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WeaponRules()
    {
        var w = Fighters.Weapon();
        var wa = Fighters.Defaults(w.AddComponent<audio_weaponAudioManager>());
        wa.bChargeUpSound = true;
        wa.bOverrideVO = true;
        wa.event_overrideVO = "event:/vo/override";
        var f = Fighter(w);
        wa = f.GetComponentInChildren<audio_weaponAudioManager>();

        var charge = wa.playCharge();
        wa.playShoot();
        // Shooting during a charge cuts the charge off immediately instead of fading it.
        Assert.Equal(STOP_MODE.IMMEDIATE, charge.StopMode);
        wa.playShoot();
        // With bOverrideVO, each shot plays event_overrideVO in place of the fighter's atk line.
        Assert.Equal(new[] { "event:/test/test_loop_1", "event:/test/test_1", "event:/vo/override", "event:/test/test_1", "event:/vo/override" }, Paths());
        // The override voice is left unreleased.
        Assert.False(Rec[2].Released);

        Rec.Clear();
        wa.bOverrideWithNothing = true;
        wa.playShoot();
        // bOverrideWithNothing drops the voice, leaving only the gun sound.
        Assert.Equal(new[] { "event:/test/test_1" }, Paths());
        // setParam on a null instance returns 0.
        Assert.Equal(0f, wa.setParam(null, "charge", 1f));
        wa.bChargeUpSound = false;
        // Once bChargeUpSound is off, playCharge returns null.
        Assert.Null(wa.playCharge());
    }

    static GameObject Music(Type keeper, string path)
    {
        var go = new GameObject("Music");
        go.SetActive(false);
        var em = go.AddComponent<StudioEventEmitter>();
        em.Event = path;
        em.PlayEvent = EmitterGameEvent.ObjectStart;
        // The emitter is set to play on object start but is disabled. The keeper is added while
        // the object is inactive, so it is in place before anything starts.
        em.enabled = false;
        go.AddComponent(keeper);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void MusicAndBanksAreKeptAcrossScenes()
    {
        GameObject menu = null, game = null, bank = null, menu2 = null, game2 = null, bank2 = null;
        SceneManager.RegisterScene("A", () =>
        {
            menu = Music(typeof(audioPersistScript), "event:/music/menu");
            game = Music(typeof(audio_gameplayMusicPersister), "event:/music/game");
            bank = new GameObject("Banks", typeof(audioPersistBanks));
        });
        SceneManager.RegisterScene("B", () =>
        {
            menu2 = Music(typeof(audioPersistScript), "event:/music/menu");
            game2 = Music(typeof(audio_gameplayMusicPersister), "event:/music/game");
            bank2 = new GameObject("Banks", typeof(audioPersistBanks));
        });
        SceneManager.LoadScene("A");
        Step(2);
        SceneManager.LoadScene("B");
        Step(2);
        Assert.True(menu && game && bank);
        // The second scene's music and bank objects are removed, while the first scene's survive
        // the load.
        Assert.False(menu2 || game2 || bank2);
        Assert.Equal(new[] { "event:/music/game", "event:/music/menu" }, Paths().OrderBy(p => p));
        // Only two music events were ever started, both attached to the first scene's objects and
        // still running.
        Assert.All(Rec, e => Assert.True(e.Started && !e.Stopped && (e.AttachedTo == menu || e.AttachedTo == game)));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void VolumesComeFromSettings()
    {
        new SettingsHolder { Master = .5f, Music = .4f, SFX = .3f, Voice = .2f }.Save();
        var gd = Fighters.Scene();
        var sm = new GameObject("Settings").AddComponent<audio_fmodSettingsManager>();
        Step();
        // The master level is read from the bus at "bus:/", and the others from their VCAs.
        float Vol(string p) { float v; if (p == "bus:/") RuntimeManager.GetBus(p).getVolume(out v); else RuntimeManager.GetVCA(p).getVolume(out v); return v; }
        // The saved levels reach master, music, SFX and voice in that order.
        Assert.Equal(new[] { .5f, .4f, .3f, .2f }, new[] { "bus:/", "vca:/mus", "vca:/sfx", "vca:/vo" }.Select(Vol));

        sm.updateMaster(.9f);
        sm.updateMusic(.8f);
        sm.updateSFX(.7f);
        sm.updateVO(.6f);
        Assert.Equal(new[] { .9f, .8f, .7f, .6f }, new[] { "bus:/", "vca:/mus", "vca:/sfx", "vca:/vo" }.Select(Vol));
        var s = gd.currentSettings;
        // Each update method both sets the mixer level and writes the value back to the game
        // data's currentSettings.
        Assert.Equal(new[] { .9f, .8f, .7f, .6f }, new[] { s.Master, s.Music, s.SFX, s.Voice });
    }

    [Fact]
    public void BusCleanseStopsCharacterSoundsWhenDestroyed()
    {
        var go = new GameObject("Cleanse", typeof(audio_busCleanse));
        Step();
        var bus = RuntimeManager.GetBus("bus:/gameplay bus/gameplayCharacterSounds");
        // Nothing is stopped while the object lives.
        Assert.Empty(bus.StopAllEventsCalls);
        UnityEngine.Object.Destroy(go);
        Step();
        // Destroying it stops the character-sound bus once, with IMMEDIATE.
        Assert.Equal(new[] { STOP_MODE.IMMEDIATE }, bus.StopAllEventsCalls);
    }

    [Fact]
    public void BlockAndCosmoExplosionSounds()
    {
        var go = new GameObject("BlockAudio");
        go.SetActive(false);
        // The component is added while the object is inactive, so its event paths are set before
        // it starts.
        var bd = go.AddComponent<audio_blockDestructionManager>();
        bd.event_ground = "event:/ground";
        bd.event_crate = "event:/crate";
        bd.event_bomb = "event:/bomb";
        go.SetActive(true);
        var block = new GameObject("Block");
        block.transform.position = new Vector3(3, 4, 0);
        Played(bd.spawnSound(BlockType.Crate, block), "event:/crate");
        Played(bd.spawnSound(BlockType.Bomb, block), "event:/bomb");
        // Crate and Bomb play their own events, and Brick falls back to the ground event.
        Played(bd.spawnSound(BlockType.Brick, block), "event:/ground");
        block.transform.position = Vector3.zero;
        // Each sound keeps the block's position at the moment it played; moving the block
        // afterwards does not change the recorded position.
        Assert.All(Rec, e => Assert.Equal(new Vector3(3, 4, 0), e.Position));

        Rec.Clear();
        var boom = new GameObject("UltExplosion");
        boom.transform.position = new Vector3(-2, 1, 0);
        boom.AddComponent<audio_ultCosmo_explosionSend>();
        Step();
        // On start, the explosion component plays the bomb path set on the block manager above, at
        // its own position (-2, 1, 0).
        Played(Assert.Single(Rec), "event:/bomb");
        Assert.Equal(new Vector3(-2, 1, 0), Rec[0].Position);
        Assert.Empty(Debug.Errors);
    }
}
