// Stand-in for the Unity engine: UnityEngine.Random, the members the game calls. Seeded, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        // 0..1, both ends included.
        public static float value => rng.Next(0, 0x1000001) / 16777216f;

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Max excluded; min == max gives min; min > max gives (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
