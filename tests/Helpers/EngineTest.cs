using System;
using System.IO;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// Engine state is static: every test class joins this one collection, so none run in parallel.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

[Collection("Engine")]
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath;

    protected EngineTest()
    {
        // A fresh engine and a new temp folder per test, so neither static state nor saved files
        // carry over from an earlier test.
        Engine.Reset();
        dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        // A folder that can't be removed is left behind rather than failing the test.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected static void Step(int frames = 1, float seconds = 1f / 60f)
    {
        for (int i = 0; i < frames; i++) Engine.Step(seconds);
    }

    protected static void StepSeconds(float seconds, float frame = 1f / 60f)
    {
        // The 1e-4 slack keeps float drift from adding a frame. StepSeconds(0.5f) runs 30 frames,
        // and t after thirty 1/60 steps may land just under 0.5, which would run a 31st.
        for (float t = 0; t < seconds - 1e-4f; t += frame) Engine.Step(frame);
    }
}

// Pad states as the host sets them: every button Released unless named.
public static class Pad
{
    public static GamePadState State(bool a = false, bool b = false, bool x = false, bool y = false, bool start = false,
        bool back = false, bool lb = false, bool rb = false, bool ls = false, bool rs = false,
        float lx = 0, float ly = 0, float rx = 0, float ry = 0, float lt = 0, float rt = 0,
        bool up = false, bool down = false, bool left = false, bool right = false)
    {
        // The seventh button has no parameter here and is always Released.
        return new GamePadState(true,
            new GamePadButtons(S(start), S(back), S(ls), S(rs), S(lb), S(rb), ButtonState.Released, S(a), S(b), S(x), S(y)),
            new GamePadDPad(S(up), S(down), S(left), S(right)),
            new GamePadThumbSticks(new GamePadThumbSticks.StickValue(lx, ly), new GamePadThumbSticks.StickValue(rx, ry)),
            new GamePadTriggers(lt, rt));
    }

    static ButtonState S(bool down) => down ? ButtonState.Pressed : ButtonState.Released;

    public static void Set(int pad, GamePadState state) => GamePad.SetState((PlayerIndex)pad, state);

    public static void Release(int pad) => Set(pad, State());

    public static void Disconnect(int pad)
    {
        GamePadState s = State();
        // The same neutral input, but reported as not connected.
        GamePad.SetState((PlayerIndex)pad, new GamePadState(false, s.Buttons, s.DPad, s.ThumbSticks, s.Triggers));
    }
}
