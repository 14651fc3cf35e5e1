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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(SignedUnit(), SignedUnit(), SignedUnit());
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(SignedUnit(), SignedUnit());
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(SignedUnit(), SignedUnit(), SignedUnit());
                    float sqrMag = p.sqrMagnitude;
                    if (sqrMag <= 1f && sqrMag > 1e-6f)
                    {
                        return p / (float)System.Math.Sqrt(sqrMag);
                    }
                }
            }
        }

        private static float SignedUnit()
        {
            return (float)(generator.NextDouble() * 2.0 - 1.0);
        }
    }
}
