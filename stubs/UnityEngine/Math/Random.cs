// Stand-in for Unity's Random: ranges drawn from one process-wide System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // min inclusive, max exclusive; returns min when max == min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive + (int)(Generator.NextDouble() * (maxExclusive - (long)minInclusive));
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)Generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
