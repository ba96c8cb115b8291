// Stand-in for Steamworks.NET's SteamAPI and Callback<T> (Steam sign-in service; not the real library): an in-memory client the host switches on.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        // Host side: the client as the host sets it up; Reset puts it back (client not running).
        public static bool ClientRunning;
        public static bool LoggedOn;
        public static string PersonaName;
        public static uint AppId;
        public static readonly Dictionary<string, SteamAchievement> Achievements = new Dictionary<string, SteamAchievement>();

        internal static bool initialized, statsLoaded;
        static readonly Queue<object> pending = new Queue<object>();
        static readonly List<(Type type, Action<object> dispatch)> callbacks = new List<(Type, Action<object>)>();

        static SteamAPI() => Reset();

        public static bool Init() => initialized = ClientRunning;

        public static void Shutdown() => initialized = statsLoaded = false;

        // Delivers the results queued before this call to the callbacks registered for their type.
        public static void RunCallbacks()
        {
            for (int n = pending.Count; n > 0 && initialized; n--)
            {
                object result = pending.Dequeue();
                if (result is UserStatsReceived_t) statsLoaded = true;
                foreach (var c in callbacks.ToArray())
                    if (c.type == result.GetType()) c.dispatch(result);
            }
        }

        internal static void Check()
        {
            if (!initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }

        internal static void Post(object result) => pending.Enqueue(result);

        internal static void Register<T>(Callback<T>.DispatchDelegate func) => callbacks.Add((typeof(T), o => func((T)o)));

        public static void Reset()
        {
            ClientRunning = false; LoggedOn = true; PersonaName = "Player"; AppId = 480;
            Achievements.Clear(); pending.Clear(); callbacks.Clear();
            initialized = statsLoaded = false;
            SteamManager.s_instance = null;
        }
    }

    // Host side: one achievement of the app, as Steam keeps it for the user.
    public class SteamAchievement
    {
        public bool Set, Stored;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.Register(func);
            return new Callback<T>();
        }
    }
}
