// Stand-in for the Unity engine (UnityEngine): Random, the engine's random numbers, here from a System.Random seeded
// afresh at each start.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // An integer in [min, max) (min when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                // A uniform direction: height z uniform in [-1, 1] and an angle around the axis.
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }
    }
}
