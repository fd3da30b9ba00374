// Stand-in for the Unity engine: vectors, quaternions, Mathf, Rect, Bounds and Random, with Unity's
// formulas.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float aX, float aY) { x = aX; y = aY; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float aX, float aY, float aZ = 0) { x = aX; y = aY; z = aZ; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return MathF.Sqrt(sqrMagnitude); } }

        public Vector3 normalized
        {
            get {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity throws IndexOutOfRangeException for
        /// indexes outside 0 to 2.
        /// </summary>
        public float this[int aIndex] { get { return aIndex == 0 ? x : aIndex == 1 ? y : z; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        private static Quaternion axis(Vector3 aAxis, float aDegrees)
        {
            float half = aDegrees * Mathf.Deg2Rad * 0.5f;
            Vector3 v = aAxis * MathF.Sin(half);
            return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
        }

        /// <summary>
        /// Unity's order: z first, then x, then y.
        /// </summary>
        public static Quaternion Euler(float aX, float aY, float aZ)
        {
            return axis(Vector3.up, aY) * axis(Vector3.right, aX) * axis(Vector3.forward, aZ);
        }

        public static Quaternion Euler(Vector3 aEuler) { return Euler(aEuler.x, aEuler.y, aEuler.z); }

        public Vector3 eulerAngles
        {
            get {
                float r12 = 2 * (y * z - w * x);
                float ax = MathF.Asin(Mathf.Clamp(-r12, -1, 1));
                float ay;
                float az;
                if (MathF.Abs(r12) < 0.9999f) {
                    ay = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                    az = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                }
                else {
                    ay = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                    az = 0;
                }
                return new Vector3(degrees(ax), degrees(ay), degrees(az));
            }
        }

        private static float degrees(float aRadians)
        {
            float d = aRadians * Mathf.Rad2Deg;
            return d < 0 ? d + 360 : d;
        }

        /// <summary>
        /// A zero forward gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 aForward)
        {
            if (aForward.sqrMagnitude < 1e-10f) {
                return identity;
            }
            Vector3 f = aForward.normalized;
            Vector3 r = Vector3.Cross(Vector3.up, f).normalized;
            if (r.sqrMagnitude < 0.5f) {
                r = Vector3.right;
            }
            Vector3 u = Vector3.Cross(f, r);

            float trace = r.x + u.y + f.z;
            if (trace > 0) {
                float s = MathF.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z) {
                float s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z) {
                float s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float s2 = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, 0.25f * s2, (r.y - u.x) / s2);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1 - t;
            float wb = t;
            if (dot < 0.9995f) {
                float theta = MathF.Acos(dot);
                float sin = MathF.Sin(theta);
                wa = MathF.Sin((1 - t) * theta) / sin;
                wb = MathF.Sin(t * theta) / sin;
            }
            Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) { return MathF.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Floor(float f) { return MathF.Floor(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        public static float PingPong(float t, float length)
        {
            float r = t - MathF.Floor(t / (length * 2)) * length * 2;
            return length - MathF.Abs(r - length);
        }

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float aX, float aY, float aWidth, float aHeight) { x = aX; y = aY; width = aWidth; height = aHeight; }

        public bool Contains(Vector2 aPoint)
        {
            return aPoint.x >= x && aPoint.x < x + width && aPoint.y >= y && aPoint.y < y + height;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 aCenter, Vector3 aSize) { center = aCenter; extents = aSize * 0.5f; }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 aPoint)
        {
            return ClosestPoint(aPoint).Equals(aPoint);
        }

        public bool Intersects(Bounds aOther)
        {
            return min.x <= aOther.max.x && max.x >= aOther.min.x && min.y <= aOther.max.y &&
                max.y >= aOther.min.y && min.z <= aOther.max.z && max.z >= aOther.min.z;
        }

        public Vector3 ClosestPoint(Vector3 aPoint)
        {
            return Vector3.Min(Vector3.Max(aPoint, min), max);
        }
    }

    /// <summary>
    /// Xorshift128, seeded as Unity seeds it.
    /// </summary>
    public static class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int aSeed)
        {
            s0 = (uint)aSeed;
            s1 = s0 * 1812433253u + 1;
            s2 = s1 * 1812433253u + 1;
            s3 = s2 * 1812433253u + 1;
        }

        private static uint next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>
        /// From 0 to 1, both taken in.
        /// </summary>
        public static float value { get { return (next() & 0x7FFFFF) / 8388607f; } }

        public static float Range(float aMin, float aMax) { return aMin + (aMax - aMin) * value; }

        /// <summary>
        /// The top is left out; an empty range gives aMin.
        /// </summary>
        public static int Range(int aMin, int aMax)
        {
            if (aMax <= aMin) {
                return aMin;
            }
            return aMin + (int)(next() % (uint)(aMax - aMin));
        }

        public static Vector3 insideUnitSphere
        {
            get {
                while (true) {
                    Vector3 v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
                    if (v.sqrMagnitude <= 1) {
                        return v;
                    }
                }
            }
        }
    }
}
