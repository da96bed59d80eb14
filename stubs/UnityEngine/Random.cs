// Stand-in for UnityEngine.Random: a seedable random source.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Seeded with 0 from the start, so every run draws the same sequence until InitState;
        /// Unity seeds from an arbitrary value such as the clock.
        /// </summary>
        private static System.Random s_random = new System.Random(0);

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        public static float value { get { return (float)s_random.NextDouble(); } }

        // Maximum inclusive for floats.
        public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }

        // Maximum exclusive for ints (returns min when max <= min).
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
