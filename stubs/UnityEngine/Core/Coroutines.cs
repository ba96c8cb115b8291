// Stand-in for UnityEngine's coroutines and yield instructions (engine; not the real library).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int kind;        // 0 next frame, 1 scaled time, 2 real time, 3 fixed step, 4 end of frame, 5 another coroutine
        internal int stamp;       // frame (or fixed step) it yielded in
        internal double until;
        internal Coroutine waitOn;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unlike Unity's, this is no CustomYieldInstruction; only the scheduler here reads it.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForFixedUpdate { }
    public sealed class WaitForEndOfFrame { }

    // The scheduler behind StartCoroutine and Invoke.
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string name, double due, int stamp)> invokes = new List<(MonoBehaviour, string, double, int)>();
        static bool inEndOfFrame;

        internal static void Reset() { running.Clear(); invokes.Clear(); inEndOfFrame = false; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Resume(c);
            return c;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value)
        {
            object r = Engine.CallMessage(owner, methodName, value, out bool found, false);
            if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return r is IEnumerator e ? Start(owner, e, methodName) : null;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; running.Remove(c); }
        }

        internal static void Forget(MonoBehaviour owner)
        {
            Stop(owner, c => true);
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay) =>
            invokes.Add((owner, name, Engine.timeD + delay, Time.frameCount));

        static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.stamp = Time.frameCount + (inEndOfFrame ? 1 : 0);
            c.kind = 0;
            switch (y)
            {
                case WaitForSeconds w: c.kind = 1; c.until = Engine.timeD + w.seconds; break;
                case WaitForSecondsRealtime r: c.kind = 2; c.until = Engine.unscaledD + r.seconds; break;
                case WaitForFixedUpdate _: c.kind = 3; c.stamp = Engine.fixedCount; break;
                case WaitForEndOfFrame _: c.kind = 4; break;
                case Coroutine other: Wait(c, other); break;
                case IEnumerator nested: Wait(c, Start(c.owner, nested, null)); break;
            }
        }

        static void Wait(Coroutine c, Coroutine other)
        {
            if (other != null && !other.done) { c.kind = 5; c.waitOn = other; }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (var w in running.ToArray())
                if (!w.done && w.kind == 5 && w.waitOn == c) Resume(w);
        }

        static void Run(Predicate<Coroutine> ready)
        {
            foreach (var c in running.ToArray())
                if (!c.done && ready(c)) Resume(c);
        }

        // After Update: yield null, WaitForSeconds, WaitForSecondsRealtime; then due Invokes.
        internal static void RunFrame()
        {
            int f = Time.frameCount;
            Run(c => c.stamp < f && (c.kind == 0 || c.kind == 1 && Engine.timeD >= c.until || c.kind == 2 && Engine.unscaledD >= c.until));
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.stamp >= f || Engine.timeD < i.due) continue;
                invokes.Remove(i);
                if (i.owner) Engine.CallMessage(i.owner, i.name, null, out _, true);
            }
        }

        internal static void RunFixed() => Run(c => c.kind == 3 && c.stamp < Engine.fixedCount);

        internal static void RunEndOfFrame()
        {
            inEndOfFrame = true;
            Run(c => c.kind == 4 && c.stamp <= Time.frameCount);
            inEndOfFrame = false;
        }
    }
}
