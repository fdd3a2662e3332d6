// Stand-in for UnityEngine.Random (Unity's global random source, backed by System.Random).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// This is unseeded, so its sequence differs from Unity's own generator and no seed can
        /// reproduce it.
        /// </summary>
        static System.Random rng = new System.Random();

        // [0, 1] both inclusive, as Unity.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
