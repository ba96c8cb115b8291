// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Holds only a name in this stub, unlike Unity's Scene, which also has path, buildIndex,
    /// isLoaded and IsValid.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene active = new Scene { name = "" };

        // Host side: what LoadScene(name) builds.
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        internal static void Reset() { builders.Clear(); active = new Scene { name = "" }; }
    }
}
