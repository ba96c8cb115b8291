/*
 * Drives the gallery, credits, menu-music, prompt and arrow components frame by frame with Step
 * and StepSeconds, then checks what they show or play. Objects are often built inactive so that
 * Awake and OnEnable run only after their fields are set. RuntimeManager.Instances is read as the
 * list of event instances created so far, so its count shows whether a new one was started.
 */
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fighters;

// Issue 9: galleries, credits, menu music, prompts and arrows.
public class GalleryTests : EngineTest
{
    /// <summary>
    /// Makes a GameObject with the given name and returns a new T added to it.
    /// </summary>
    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void CharacterGalleryShowsOnlyTheScrolledOrPickedEntry()
    {
        var g = Add<CharacterGalleryController>("Gallery");
        g.galleryArray = Enumerable.Range(0, 8).Select(i => new GameObject("Char" + i)).ToArray();
        // Returns the indices whose GameObject is active; each check expects exactly one.
        int[] Shown() => Enumerable.Range(0, 8).Where(i => g.galleryArray[i].activeSelf).ToArray();
        // Starting at 0, right gives 1. Two lefts then give 0 and wrap to 7, and one right wraps 7
        // back to 0.
        g.scrollRight();
        Assert.Equal(new[] { 1 }, Shown());
        g.scrollLeft();
        g.scrollLeft();
        Assert.Equal(new[] { 7 }, Shown());
        g.scrollRight();
        Assert.Equal(new[] { 0 }, Shown());
        // The pick methods jump to a fixed index: 3 for pickJiro and 7 for pickTachibana.
        g.pickJiro();
        Assert.Equal(new[] { 3 }, Shown());
        g.pickTachibana();
        Assert.Equal(new[] { 7 }, Shown());
    }

    [Fact]
    public void MusicGalleryScrollsTracksAndPlaysAndStopsTheSelectedOne()
    {
        var go = new GameObject("Jukebox");
        // The object stays inactive until every reference is set, so enabling it below shows track
        // 0.
        go.SetActive(false);
        var j = go.AddComponent<MusicGalleryController>();
        j.trackTitle = Add<Text>("Title");
        j.trackImage = Add<Image>("Picture");
        j.buttonText = Add<Text>("Label");
        j.buttonImage = Add<Image>("Button");
        j.playSprite = new Sprite();
        j.stopSprite = new Sprite();
        j.jukeboxInventory = Enumerable.Range(0, 3).Select(i =>
        {
            var e = Add<StudioEventEmitter>("Track" + i);
            e.Event = "event:/music/track" + i;
            return new MusicGalleryController.musicGalleryObject { name = "Track " + i, audioEmitter = e, AssociatedImage = new Sprite() };
        }).ToArray();
        go.SetActive(true);
        Assert.Equal("Track 0", j.trackTitle.text);
        // With three tracks, left from 0 wraps to 2, and two rights go to 0 and then 1. The
        // picture follows the title.
        j.scrollLeft();
        Assert.Equal("Track 2", j.trackTitle.text);
        j.scrollRight();
        j.scrollRight();
        Assert.Equal("Track 1", j.trackTitle.text);
        Assert.Same(j.jukeboxInventory[1].AssociatedImage, j.trackImage.sprite);

        // Play makes one instance for track 1 and shows Stop. Scrolling away stops that instance
        // and puts the label back to Play.
        j.PlayPause();
        EventInstance one = RuntimeManager.Instances.Single();
        Assert.Equal("event:/music/track1", one.Path);
        Assert.True(j.currentAudioEmitter.IsPlaying());
        Assert.Equal("Stop", j.buttonText.text);
        Assert.Same(j.stopSprite, j.buttonImage.sprite);
        j.scrollRight();
        Assert.True(one.Stopped);
        Assert.Equal("Play", j.buttonText.text);

        j.PlayPause();
        Assert.True(j.currentAudioEmitter.IsPlaying());
        j.PlayPause();
        Assert.False(j.currentAudioEmitter.IsPlaying());
        Assert.Equal("Play", j.buttonText.text);
        Assert.Same(j.playSprite, j.buttonImage.sprite);
        // Left playing so that deactivating the object can be seen to stop it.
        j.PlayPause();
        go.SetActive(false);
        Assert.False(j.currentAudioEmitter.IsPlaying());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void VoiceGalleryScrollsLinesAndPlaysTheSelectedOne()
    {
        var vo = Add<ui_audioGalleryVoPlayer>("VoGallery");
        vo.descText = Add<Text>("Desc");
        vo.playButtonText = Add<Text>("Label");
        vo.buttonImage = Add<Image>("Button");
        vo.aLines = Enumerable.Range(0, 3).Select(i =>
            new ui_audioGalleryVoPlayer.voGalleryItem { Name = "Line " + i, fmodEvent = "event:/vo/line" + i }).ToArray();
        // The description is only checked after a frame has run.
        Step();
        Assert.Equal("Line 0", vo.descText.text);
        vo.scrollLeft();
        Assert.Equal("Line 2", vo.descText.text);
        vo.scrollRight();
        vo.scrollRight();
        Assert.Equal("Line 1", vo.descText.text);

        vo.PlayStopButton();
        EventInstance line = RuntimeManager.Instances.Single();
        Assert.Equal("event:/vo/line1", line.Path);
        Assert.True(line.Started);
        Step();
        Assert.Equal("Stop", vo.playButtonText.text);
        // Scrolling both stops and releases the instance and resets the label.
        vo.scrollRight();
        Assert.True(line.Stopped && line.Released);
        Assert.Equal("Line 2", vo.descText.text);
        Assert.Equal("Play", vo.playButtonText.text);

        // A second press stops the second instance and clears selectedEvent.
        vo.PlayStopButton();
        vo.PlayStopButton();
        Assert.True(RuntimeManager.Instances[1].Stopped);
        Assert.Null(vo.selectedEvent);
        vo.PlayStopButton();
        // Here the instance is stopped from outside the button. One frame later the component
        // shows Play and the third instance has been released.
        vo.selectedEvent.stop(STOP_MODE.ALLOWFADEOUT);
        Step();
        Assert.Equal("Play", vo.playButtonText.text);
        Assert.True(RuntimeManager.Instances[2].Released);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void CreditsScrollUpLoopAndRestartWhenShownAgain()
    {
        // Created with a RectTransform so that transform can be cast to one.
        var go = new GameObject("Credits", typeof(RectTransform));
        go.SetActive(false);
        var c = go.AddComponent<CreditsScroller>();
        c.tform = (RectTransform)go.transform;
        c.tform.anchoredPosition = new Vector2(0, 200);
        go.SetActive(true);
        // Ten steps raise y from 200 to 215, which is 1.5 a step. Another 24 would reach 251, but
        // the credits pass their loop point and sit at -1250, then rise by 1.5 again.
        Step(10);
        Assert.Equal(215f, c.tform.anchoredPosition.y, 2);
        Step(24);
        Assert.Equal(-1250f, c.tform.anchoredPosition.y, 2);
        Step();
        Assert.Equal(-1248.5f, c.tform.anchoredPosition.y, 2);
        // Deactivating restores the starting 200, so the next showing starts over.
        go.SetActive(false);
        Assert.Equal(200f, c.tform.anchoredPosition.y, 2);
    }

    static void MenuMusic()
    {
        var m = new GameObject("MenuMusic");
        var e = m.AddComponent<StudioEventEmitter>();
        e.Event = "event:/music/menu";
        e.PlayEvent = EmitterGameEvent.ObjectEnable;
        e.enabled = false;
        m.AddComponent<audioPersistScript>();
    }

    [Fact]
    public void MenuMusicPersistsIsSilencedWhileAGalleryIsUpComesBackAfterAndTheStageSelectRemovesIt()
    {
        GameObject panel = null;
        StageSelectController select = null;
        // Each scene builds its own copy of the menu music, and the checks below show that only
        // the first copy survives a load.
        SceneManager.RegisterScene("MainMenu", MenuMusic);
        SceneManager.RegisterScene("Gallery", () =>
        {
            MenuMusic();
            panel = new GameObject("MusicGallery");
            panel.SetActive(false);
            panel.AddComponent<TurnOffMenuMusicWhenAwake>();
        });
        SceneManager.RegisterScene("CharacterSelect", () =>
        {
            MenuMusic();
            select = Add<StageSelectController>("StageSelect");
            select.stageNames = new[] { "Stage0", "Stage1" };
            select.stagePreviewName = new[] { "Zero", "One" };
            select.stagePreviews = new[] { new Sprite(), new Sprite() };
            select.levelPreview = Add<Image>("Preview");
            select.UI_stagePreviewName = Add<Text>("PreviewName");
            select.levelLoader = select.gameObject.AddComponent<LevelLoader>();
        });
        SceneManager.LoadScene("MainMenu");
        Step(2);
        var music = Object.FindObjectOfType<audioPersistScript>();
        EventInstance track = RuntimeManager.Instances.Single();
        Assert.True(track.Started && !track.Stopped);

        SceneManager.LoadScene("Gallery");
        Step(2);
        // There is still one instance after the load, so the duplicate music never played.
        Assert.Same(music, Object.FindObjectsOfType<audioPersistScript>().Single());
        Assert.Single(RuntimeManager.Instances);
        // Showing the panel stops the track and hides the music object. Hiding the panel brings
        // the object back, and its enable trigger starts a second instance.
        panel.SetActive(true);
        Assert.True(track.Stopped);
        Assert.False(music.gameObject.activeSelf);
        panel.SetActive(false);
        Assert.True(music.gameObject.activeSelf);
        EventInstance again = RuntimeManager.Instances.Last();
        Assert.Equal(2, RuntimeManager.Instances.Count);
        Assert.True(again.Started && !again.Stopped);

        SceneManager.LoadScene("CharacterSelect");
        Step(2);
        Assert.Same(music, Object.FindObjectsOfType<audioPersistScript>().Single());
        // Choosing stage 1 loads Stage1 and destroys the music. The check uses == because Unity's
        // == treats a destroyed object as null.
        select.SendMessage("StageLoad", 1);
        Step();
        Assert.True(music == null);
        Assert.Equal("Stage1", SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void InputPromptCyclesBetweenInfoAndRemap()
    {
        var go = new GameObject("Prompt");
        // Inactive so that the Set calls run before the prompt is enabled.
        go.SetActive(false);
        var p = go.AddComponent<UI_InputPrompt>();
        var text = go.AddComponent<tk2dTextMesh>();
        text.text = "Info";
        text.color = Color.black;
        var sprite = go.AddComponent<SpriteRenderer>();
        Set(p, "text", text);
        Set(p, "sprite", sprite);
        go.SetActive(true);
        // At 3.9 s the text and sprite are mid-fade and still show Info. By 4.5 s the text is
        // Remap with the sprite flipped; it is back to Info by 9.6 s and Remap again by 15.6 s at
        // full alpha.
        StepSeconds(3.9f);
        Assert.InRange(text.color.a, 0.1f, 0.9f);
        Assert.InRange(sprite.color.a, 0.1f, 0.9f);
        Assert.Equal("Info", text.text);
        StepSeconds(0.6f);
        Assert.Equal("Remap", text.text);
        Assert.True(sprite.flipY);
        StepSeconds(5.1f);
        Assert.Equal("Info", text.text);
        Assert.False(sprite.flipY);
        StepSeconds(6f);
        Assert.Equal("Remap", text.text);
        Assert.Equal(1f, text.color.a);
    }

    [Fact]
    public void ArrowsAnimateUpAndDownOnTheirMessages()
    {
        var go = new GameObject("Arrows");
        go.SetActive(false);
        var a = go.AddComponent<UIArrowAnimator>();
        var up = Add<SpriteRenderer>("Up");
        var down = Add<SpriteRenderer>("Down");
        Set(a, "upArrow", up.gameObject);
        Set(a, "downArrow", down.gameObject);
        Set(a, "activeColor", Color.red);
        go.SetActive(true);
        // Each tuple gives the message, the arrow it should animate and the arrow that must not
        // move.
        foreach (var (message, moved, still) in new[] { ("AnimateUp", up, down), ("AnimateDown", down, up) })
        {
            go.SendMessage(message);
            // Six frames in, the animated arrow is enlarged and tinted. Twenty more frames restore
            // scale 1 and white.
            Step(6);
            Assert.InRange(moved.transform.localScale.x, 1.05f, 1.33f);
            Assert.True(moved.color.g < 1f);
            Assert.Equal(1f, still.transform.localScale.x);
            Step(20);
            Assert.Equal(1f, moved.transform.localScale.x);
            Assert.Equal(Color.white, moved.color);
        }
        Assert.Empty(Debug.Errors);
    }
}
