// Stand-in for UnityEngine.Random (Unity engine): Range, with the float maximum included and the int maximum left out.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static readonly System.Random Rng = new System.Random();

        private static float Value
        {
            get { return Rng.Next(0, Steps + 1) / (float)Steps; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * Value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : Rng.Next(minInclusive, maxExclusive);
        }
    }
}
