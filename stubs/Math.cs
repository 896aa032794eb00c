// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Mathf, Random): plain 2D
// arithmetic with the members that the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector2 pA, Vector2 pB) => (pA - pB).magnitude;

        public static Vector2 operator +(Vector2 pA, Vector2 pB) => new Vector2(pA.x + pB.x, pA.y + pB.y);
        public static Vector2 operator -(Vector2 pA, Vector2 pB) => new Vector2(pA.x - pB.x, pA.y - pB.y);
        public static Vector2 operator *(Vector2 pA, float pF) => new Vector2(pA.x * pF, pA.y * pF);
        public static Vector2 operator /(Vector2 pA, float pF) => new Vector2(pA.x / pF, pA.y / pF);
        public static implicit operator Vector2(Vector3 pV) => new Vector2(pV.x, pV.y);
        public static implicit operator Vector3(Vector2 pV) => new Vector3(pV.x, pV.y, 0);

        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float pX, float pY, float pZ = 0)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 pA, Vector3 pB) => new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        public static Vector3 operator -(Vector3 pA, Vector3 pB) => new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
        public static Vector3 operator *(Vector3 pA, float pF) => new Vector3(pA.x * pF, pA.y * pF, pA.z * pF);

        /// <summary>
        /// Prints only x and y, unlike Unity's Vector3, which prints all three components.
        /// </summary>
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    /// <summary>
    /// A rotation about z only, kept as the quaternion's z and w.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity => Euler(0);

        internal static Quaternion Euler(float pDegrees)
        {
            float half = pDegrees * MathF.PI / 360f;
            return new Quaternion { z = MathF.Sin(half), w = MathF.Cos(half) };
        }

        internal float Degrees => MathF.Atan2(z, w) * 360f / MathF.PI;
    }

    public static class Mathf
    {
        public static int CeilToInt(float pF) => (int) MathF.Ceiling(pF);
        /// <summary>
        /// Only the int overload exists here, while Unity also clamps floats.
        /// </summary>
        public static int Clamp(int pValue, int pMin, int pMax) => Math.Max(pMin, Math.Min(pMax, pValue));
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Seeds a System.Random, so a given seed yields a different sequence than the same seed in
        /// Unity.
        /// </summary>
        public static void InitState(int pSeed) => generator = new System.Random(pSeed);

        /// <summary>
        /// The max is exclusive.
        /// </summary>
        public static int Range(int pMin, int pMax) => generator.Next(pMin, pMax);
    }
}
