// Stand-in for Unity's Random: static random numbers from a seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int lastSeed;

        // Setting the seed restarts the sequence, so runs and tests can repeat it.
        public static int seed
        {
            get { return lastSeed; }
            set
            {
                lastSeed = value;
                rng = new System.Random(value);
            }
        }

        // In [0, 1], both ends included.
        public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // min included, max excluded; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
