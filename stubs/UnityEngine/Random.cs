// Stand-in for Unity's Random: one shared generator; InitState(seed) makes runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Uniform in 0..1, both ends included.
        public static float value => (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24));

        // Both ends included; min may exceed max.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max is excluded; if min exceeds max the range runs max+1..min, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return generator.Next(maxExclusive, minInclusive) + 1;
            }
            return minInclusive;
        }

        private static float SignedUnit()
        {
            return (float)(generator.NextDouble() * 2.0 - 1.0);
        }
    }
}
