// Stand-in for UnityEngine's Time (engine; not the real library).
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDelta, unscaledDelta;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            inFixedStep = false; frameDelta = unscaledDelta = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f; time = 0f; frameCount = 0;
        }
    }
}
