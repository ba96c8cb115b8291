// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> names = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene active = new Scene { name = "", buildIndex = -1 };

        // Host side: what LoadScene(name) builds; the order of registration gives the build index.
        public static void RegisterScene(string name, Action build)
        {
            if (!names.Contains(name)) names.Add(name);
            builders[name] = build;
        }

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(names[sceneBuildIndex]);

        internal static void Reset() { names.Clear(); builders.Clear(); active = new Scene { name = "", buildIndex = -1 }; }
    }
}
