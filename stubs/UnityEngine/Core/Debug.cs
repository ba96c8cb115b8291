// Stand-in for UnityEngine's Debug (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        // Host side: Log/LogWarning/print go nowhere; errors go to stderr and are kept in Errors
        // (cleared by Engine.Reset).
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message)
        {
            Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
        public static void LogException(Exception e) => LogError(e.ToString());
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
