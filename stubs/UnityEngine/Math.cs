// Stand-in for the game engine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random), with the
// engine's semantics: left-handed axes, degrees, approximate ==. Written from the game's calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public override string ToString()
        {
            return "(" + Mathf.Format(x, "F2") + ", " + Mathf.Format(y, "F2") + ")";
        }
    }

    public struct Vector3
    {
        private const float kEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        // The indexer, Min and Max serve the engine's physics.
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public Vector3 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > kEpsilon ? this / mag : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < kEpsilon * kEpsilon;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));

        public override string ToString()
        {
            return "(" + Mathf.Format(x, "F2") + ", " + Mathf.Format(y, "F2") + ", " + Mathf.Format(z, "F2") + ")";
        }
    }

    public struct Quaternion
    {
        private const float kEpsilon = 1e-6f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion l, Quaternion r)
        {
            return new Quaternion(
                l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
                l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
                l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
                l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            return new Vector3(
                (1f - 2f * (yy + zz)) * v.x + 2f * (xy - wz) * v.y + 2f * (xz + wy) * v.z,
                2f * (xy + wz) * v.x + (1f - 2f * (xx + zz)) * v.y + 2f * (yz - wx) * v.z,
                2f * (xz - wy) * v.x + 2f * (yz + wx) * v.y + (1f - 2f * (xx + yy)) * v.z);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 1f - kEpsilon;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < 1e-6f)
            {
                return identity;
            }
            double half = angle * (Math.PI / 360.0);
            float s = (float)Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Rotates about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                // Entries m[row, column] of the rotation matrix Ry * Rx * Rz.
                double qx = x, qy = y, qz = z, qw = w;
                double m00 = 1 - 2 * (qy * qy + qz * qz), m01 = 2 * (qx * qy - qw * qz), m02 = 2 * (qx * qz + qw * qy);
                double m12 = 2 * (qy * qz - qw * qx);
                double m20 = 2 * (qx * qz - qw * qy), m21 = 2 * (qy * qz + qw * qx), m22 = 1 - 2 * (qx * qx + qy * qy);
                double cosPitch = Math.Sqrt(m02 * m02 + m22 * m22);
                double pitch = Math.Atan2(-m12, cosPitch);
                double yaw, roll;
                if (cosPitch > 1e-6)
                {
                    // Roll from the first row of Ry(-yaw) * m, which stays exact near pitch +-90 where yaw is noisy.
                    yaw = Math.Atan2(m02, m22);
                    double cy = Math.Cos(yaw), sy = Math.Sin(yaw);
                    roll = Math.Atan2(sy * m21 - cy * m01, cy * m00 - sy * m20);
                }
                else
                {
                    // Pitch at +-90 degrees: yaw and roll turn about the same axis, so all of it goes to yaw.
                    yaw = Math.Atan2(-m20, m00);
                    roll = 0;
                }
                return new Vector3(Positive(pitch), Positive(yaw), Positive(roll));
            }
            set
            {
                this = Euler(value);
            }
        }

        // Radians to degrees in [0, 360); rounding noise just under 360 (and -0) reads as 0.
        private static float Positive(double radians)
        {
            double degrees = radians * (180.0 / Math.PI) % 360.0;
            if (degrees < 0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            return result > 360f - 1e-3f || result == 0f ? 0f : result;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        // Compared as a 4-vector, approximately.
        public static bool operator ==(Color l, Color r)
        {
            float dr = l.r - r.r, dg = l.g - r.g, db = l.b - r.b, da = l.a - r.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Color l, Color r) => !(l == r);

        public override string ToString()
        {
            return "RGBA(" + Mathf.Format(r, "F3") + ", " + Mathf.Format(g, "F3") + ", " + Mathf.Format(b, "F3") + ", " + Mathf.Format(a, "F3") + ")";
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Round(float f) => (float)Math.Round(f);

        // As the engine's runtime prints: invariant culture, and no sign on a value that rounds to zero.
        internal static string Format(float f, string format)
        {
            string text = f.ToString(format, CultureInfo.InvariantCulture);
            return text.StartsWith("-") && text.Trim('-', '0', '.').Length == 0 ? text.Substring(1) : text;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// The seed drives System.Random, so a seed here gives a different sequence of numbers than
        /// the same seed gives in the engine.
        /// </summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
