// Stand-in for UnityEngine's Screen, Resolution and Cursor (engine; not the real library).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at a fixed 1920 by 1080 and changes only through SetResolution, whereas Unity
        /// reports the real window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen = true;

        // Unity's is read-only; the host sets it here.
        public static Resolution[] resolutions = { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }

        internal static void Reset()
        {
            width = 1920; height = 1080; fullScreen = true;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            resolutions = new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
