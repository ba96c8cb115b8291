// Stand-in for UnityEngine's Input and KeyCode (engine; not the real library).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { J = 106, Q = 113 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), frame = new HashSet<KeyCode>();

        // Host side: press or release a key; the game sees it from the next frame.
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }

        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => frame.Contains(key) && !before.Contains(key);
        public static void ResetInputAxes() { before.UnionWith(frame); }

        internal static void NewFrame()
        {
            before.Clear(); before.UnionWith(frame);
            frame.Clear(); frame.UnionWith(held);
        }

        internal static void Reset() { held.Clear(); before.Clear(); frame.Clear(); }
    }
}
