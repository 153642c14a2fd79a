// Stand-in for UnityEngine's Random: a seedable pseudo-random source (System.Random underneath).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>
        /// NextDouble stays below 1, so this never returns 1.0, while Unity's Random.value can
        /// return 1.0.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0);
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? max + 1 + rng.Next(0, min - max) : min;
        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * 2f * MathF.PI, r = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(a) * r, MathF.Sin(a) * r);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = value * 2f - 1f, a = value * 2f * MathF.PI, r = MathF.Sqrt(1 - z * z);
                return new Vector3(MathF.Cos(a) * r, MathF.Sin(a) * r, z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Pow(value, 1f / 3f);
    }
}
