// Stand-in for UnityEngine's Application (engine; not the real library).
namespace UnityEngine
{
    public static class Application
    {
        // Host side: where the game's files go, and whether the game asked to quit.
        public static string persistentDataPath = System.IO.Path.GetTempPath();
        public static bool quitRequested;

        public static void Quit() { quitRequested = true; }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }
}
