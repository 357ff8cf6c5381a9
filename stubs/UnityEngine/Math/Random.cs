// Stand-in for the Unity engine: Random (maths written from the game's calls).
using System;

namespace UnityEngine
{
    // UnityEngine.Random: one shared generator.
    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        static readonly object gate = new object();

        // Between 0 and 1, both included.
        public static float value
        {
            get
            {
                lock (gate)
                {
                    return (float)(generator.Next(0, 0x1000001) / (double)0x1000000);
                }
            }
        }

        // Between min and max, both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // From min up to but not including max; min when they are equal. With max < min
        // the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (gate)
            {
                if (minInclusive < maxExclusive)
                    return (int)(minInclusive + generator.NextInt64((long)maxExclusive - minInclusive));
                return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
            }
        }
    }
}
