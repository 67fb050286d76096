// Stand-in for the Unity engine's Random: a seeded System.Random underneath.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>Restarts the sequence, so the same seed gives the same values.</summary>
        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>0 to 1, both included.</summary>
        public static float value => (float)(_random.Next() / (double)(int.MaxValue - 1));

        /// <summary>min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>min up to max, max excluded; equal bounds give min; reversed bounds give (max, min].</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(_random.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(_random.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        /// <summary>A point inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _random.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
