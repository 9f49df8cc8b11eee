// Stand-in for the Unity engine: UnityEngine.Random, a deterministic seeded generator (xorshift64*).
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static ulong state = Seed(DefaultSeed);

        static ulong Seed(int seed)
        {
            // Spread the seed's bits (splitmix64 step); the state must never be zero.
            ulong z = (ulong)(uint)seed + 0x9E3779B97F4A7C15UL;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            z ^= z >> 31;
            return z == 0 ? 0x2545F4914F6CDD1DUL : z;
        }

        static ulong Next()
        {
            state ^= state >> 12;
            state ^= state << 25;
            state ^= state >> 27;
            return state * 0x2545F4914F6CDD1DUL;
        }

        // Uniform in [0, 1], both ends included (as Unity).
        public static float value => (Next() >> 40) / (float)((1 << 24) - 1);

        public static float Range(float min, float max) => min + (max - min) * value;

        // max excluded; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            ulong span = (ulong)((long)max - min);
            return (int)(min + (long)(Next() % span));
        }
    }
}
