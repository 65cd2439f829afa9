// Stand-in for the Unity engine's math types, as far as the game's scripts use them; the arithmetic
// is System.Numerics'. Angles are in degrees, and Euler angles turn about Z, then X, then Y.
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal Num.Vector3 N { get { return new Num.Vector3(x, y, z); } }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public float magnitude { get { return N.Length(); } }
        public float sqrMagnitude { get { return N.LengthSquared(); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.N + b.N); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.N - b.N); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.N); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.N * d); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.N * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.N / d); }

        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(Num.Vector3.Cross(a.N, b.N)); }
        public static float Distance(Vector3 a, Vector3 b) { return Num.Vector3.Distance(a.N, b.N); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Num.Vector3.Lerp(a.N, b.N, Mathf.Clamp01(t))); }

        /// <summary>Turns the direction and eases the length from a toward b.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            Vector3 axis = Cross(a, b);
            if (axis.sqrMagnitude < 1e-12f) return Lerp(a, b, t);
            float angle = System.MathF.Acos(System.Math.Clamp(Num.Vector3.Dot(a.N, b.N) / (a.magnitude * b.magnitude), -1f, 1f));
            return Quaternion.AngleAxis(angle * t * 180f / System.MathF.PI, axis) * a / a.magnitude * Mathf.Lerp(a.magnitude, b.magnitude, t);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        internal Quaternion(Num.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
        internal Num.Quaternion N { get { return new Num.Quaternion(x, y, z, w); } }
        const float Rad = System.MathF.PI / 180f;

        public static Quaternion identity { get { return new Quaternion(Num.Quaternion.Identity); } }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return new Vector3(Num.Vector3.Transform(v.N, q.N)); }

        public static Quaternion Euler(float x, float y, float z) { return new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad)); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.N), angle * Rad));
        }

        /// <summary>Turns forward onto the view direction, with up toward the given up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Num.Vector3 f = Num.Vector3.Normalize(forward.N);
            Num.Vector3 r = Num.Vector3.Normalize(Num.Vector3.Cross(upwards.N, f));
            Num.Vector3 u = Num.Vector3.Cross(f, r);
            return new Quaternion(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(Num.Quaternion.Inverse(q.N)); }
        internal static Quaternion Normalize(Quaternion q) { return new Quaternion(Num.Quaternion.Normalize(q.N)); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return new Quaternion(Num.Quaternion.Slerp(a.N, b.N, Mathf.Clamp01(t))); }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float dot = System.Math.Min(System.Math.Abs(Num.Quaternion.Dot(from.N, to.N)), 1f);
            float angle = dot > 1f - 1e-6f ? 0f : System.MathF.Acos(dot) * 2f / Rad;
            return angle == 0f ? to : new Quaternion(Num.Quaternion.Slerp(from.N, to.N, System.Math.Min(1f, maxDegreesDelta / angle)));
        }

        /// <summary>Degrees in 0..360 about X, Y and Z, taken apart in the order Euler puts them together.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float ax = System.MathF.Asin(System.Math.Clamp(-2f * (y * z - w * x), -1f, 1f));
                float ay = System.MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                float az = System.MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
            set { this = Euler(value.x, value.y, value.z); }
        }

        static float Degrees(float radians) { return (radians / Rad % 360f + 360f) % 360f; }
    }

    public struct Matrix4x4
    {
        readonly Num.Matrix4x4 m;
        internal Matrix4x4(Num.Matrix4x4 m) { this.m = m; }
        public Vector3 MultiplyPoint(Vector3 point) { return new Vector3(Num.Vector3.Transform(point.N, m)); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Clamp01(float value) { return System.Math.Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence here, not the one Unity gives for the same seed.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>From min up to but not including max.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Next(), Next(), Next());
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        static float Next() { return (float)random.NextDouble() * 2f - 1f; }
    }
}
