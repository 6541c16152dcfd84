// Stand-in for Unity's math types (UnityEngine): plain vectors, colours and Mathf.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2 (float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2 (0, 0);
        public float magnitude => (float) Math.Sqrt (x * x + y * y);
        public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
        public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
        public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
        public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
        public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3 (0, 0, 0);
        public static Vector3 one => new Vector3 (1, 1, 1);
        public static Vector3 up => new Vector3 (0, 1, 0);
        public float magnitude => (float) Math.Sqrt (x * x + y * y + z * z);
        public Vector3 normalized {
            get { float m = magnitude; return m > 1e-5f ? this / m : zero; }
        }
        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
        public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
        public static Vector3 operator * (float d, Vector3 a) => a * d;
        public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
        // As in Unity: equal when closer than 1e-5.
        public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals (object o) => o is Vector3 v && this == v;
        public override int GetHashCode () => HashCode.Combine (x, y, z);
        public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDelta) {
            Vector3 d = target - current;
            float m = d.magnitude;
            if (m <= maxDelta || m == 0) return target;
            return current + d / m * maxDelta;
        }
        internal static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public struct Quaternion {
        /// <summary>
        /// All four components are zero here; Unity's identity has w 1.
        /// </summary>
        public static Quaternion identity => new Quaternion ();
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color (1, 1, 1);
        public static Color grey => new Color (0.5f, 0.5f, 0.5f);
    }

    public static class Mathf {
        public const float PI = (float) Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Sin (float f) => (float) Math.Sin (f);
        public static float Cos (float f) => (float) Math.Cos (f);
        public static float Atan2 (float y, float x) => (float) Math.Atan2 (y, x);
        public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float MoveTowards (float current, float target, float maxDelta) =>
            Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
    }
}
