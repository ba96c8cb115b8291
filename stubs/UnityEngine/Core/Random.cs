// Stand-in for UnityEngine's Random (engine; not the real library).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value => (float)rng.NextDouble();

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        // max is exclusive; with min > max the range is (max, min].
        public static int Range(int min, int max) =>
            min < max ? min + rng.Next(max - min) : min > max ? min - rng.Next(min - max) : min;

        public static Vector2 insideUnitCircle
        {
            get { while (true) { var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }

        public static Vector3 insideUnitSphere
        {
            get { while (true) { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
    }
}
