// Stand-in for 2D Toolkit's tk2dSpriteAnimator (animation library; not the real library): Update advances the
// current clip by its fps (Time.deltaTime) and sets the sprite's spriteId; nothing is drawn. Each frame reached
// raises AnimationEventTriggered if its triggerEvent is set. Once ends on its last frame and raises
// AnimationCompleted; Single shows frame 0 for one frame's time and then completes the same way; RandomFrame
// shows a random frame and does not play on. Play of the clip already playing does not restart it.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    public bool playAutomatically;

    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    // Play state is not serialized, so a copy made by Instantiate starts unplayed, as in Unity.
    [NonSerialized] tk2dSpriteAnimationClip currentClip;
    [NonSerialized] float clipTime;     // in frames
    [NonSerialized] int lastTick = -1;  // the last whole frame time reached
    [NonSerialized] int frame;
    [NonSerialized] bool playing;
    [NonSerialized] int plays;          // counts starts, so a handler that starts a clip ends the step in progress

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null; }
    }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
    public int CurrentFrame { get { return frame; } }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        return library != null ? library.GetClipByName(name) : null;
    }

    void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    public void Play()
    {
        if (currentClip == null) currentClip = DefaultClip;
        Play(currentClip);
    }

    public void Play(string name) { Play(GetClipByName(name)); }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip != null && !(playing && clip == currentClip)) Begin(clip, 0);
    }

    public void PlayFromFrame(string name, int frame)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip != null) Begin(clip, frame);
    }

    public void StopAndResetFrame()
    {
        if (currentClip != null)
        {
            clipTime = lastTick = 0;
            Show(0);
        }
        playing = false;
    }

    public void SetFrame(int currFrame)
    {
        if (currentClip == null) currentClip = DefaultClip;
        if (currentClip == null) return;
        int f = currFrame % currentClip.frames.Length;
        clipTime = lastTick = f;
        Show(f);
        if (currentClip.frames[f].triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, currentClip, f);
    }

    void Update()
    {
        if (!playing) return;
        clipTime += Time.deltaTime * currentClip.fps;
        Step();
    }

    void Begin(tk2dSpriteAnimationClip clip, int startFrame)
    {
        plays++;
        currentClip = clip;
        playing = clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.RandomFrame;
        if (!playing) startFrame = UnityEngine.Random.Range(0, clip.frames.Length);
        clipTime = startFrame;
        lastTick = startFrame - 1;
        Step();
    }

    // Shows the frame clipTime has reached, raises the events of the frames passed on the way, and completes Once/Single.
    void Step()
    {
        tk2dSpriteAnimationClip clip = currentClip;
        int id = plays, tick = (int)clipTime, last = tick;
        bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
        if (once) last = Math.Min(tick, clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single ? 0 : clip.frames.Length - 1);
        if (last > lastTick) Show(FrameAt(clip, last));
        while (lastTick < last)
        {
            int f = FrameAt(clip, ++lastTick);
            if (clip.frames[f].triggerEvent && AnimationEventTriggered != null)
            {
                AnimationEventTriggered(this, clip, f);
                if (id != plays || !playing) return;
            }
        }
        if (once && tick > last)
        {
            playing = false;
            if (AnimationCompleted != null) AnimationCompleted(this, clip);
        }
    }

    static int FrameAt(tk2dSpriteAnimationClip clip, int t)
    {
        int n = clip.frames.Length;
        switch (clip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Loop: return t % n;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                if (n < 2) return 0;
                t %= 2 * n - 2;
                return t < n ? t : 2 * n - 2 - t;
            case tk2dSpriteAnimationClip.WrapMode.Single: return 0;
            default: return Math.Min(t, n - 1);
        }
    }

    void Show(int f)
    {
        frame = f;
        tk2dSpriteAnimationFrame fr = currentClip.frames[f];
        tk2dBaseSprite sprite = Sprite;
        if (sprite == null) return;
        if (fr.spriteCollection != null) sprite.SetSprite(fr.spriteCollection, fr.spriteId);
        else sprite.SetSprite(fr.spriteId);
    }
}
