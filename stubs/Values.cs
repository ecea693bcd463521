// Stand-in for the Unity engine (Unity is not rebuilt here): the value types and maths that
// src/ calls.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        // Equal when less than 1e-5 apart, so an easing motion can arrive.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return dx * dx + dy * dy + dz * dz < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        // Turns a's direction toward b's while the length goes linearly, t clamped to 0..1.
        // Parallel, opposite and zero vectors go in a straight line, so no NaN comes out.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            double lengthA = Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z);
            double lengthB = Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
            double angle = Math.Acos(Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (lengthA * lengthB), -1, 1));
            double sin = Math.Sin(angle);
            if (lengthA < 1e-6 || lengthB < 1e-6 || sin < 1e-6)
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            double length = lengthA + (lengthB - lengthA) * t;
            double weightA = Math.Sin((1 - t) * angle) / sin / lengthA * length;
            double weightB = Math.Sin(t * angle) / sin / lengthB * length;
            return new Vector3((float)(weightA * a.x + weightB * b.x), (float)(weightA * a.y + weightB * b.y), (float)(weightA * a.z + weightB * b.z));
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Mathf
    {
        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        // Halves go to the even number.
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // max is left out.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}
