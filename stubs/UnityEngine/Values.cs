// Stand-in for the Unity engine, written for this project so that its code builds and runs as .NET:
// the value types src/ uses.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }

        public Vector3 normalized
        {
            get
            {
                float length = Distance(this, zero);
                return length > 0f ? this * (1f / length) : zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt((double)d.x * d.x + (double)d.y * d.y + (double)d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        /// <summary>
        /// Exact comparison through Equals, unlike Unity, whose == treats nearly equal vectors as
        /// equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.Equals(b); }
        public static bool operator !=(Vector3 a, Vector3 b) { return !a.Equals(b); }

        // Exact, component by component: List<Vector3>.Contains relies on it.
        public override bool Equals(object other)
        {
            return other is Vector3 v && x == v.x && y == v.y && z == v.z;
        }

        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        /// <summary>
        /// Prints plain floats, as in (0, 0.5, 2), unlike Unity, which prints a fixed number of
        /// decimals; the gizmo test matches this text.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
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

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static bool operator ==(Quaternion a, Quaternion b) { return a.Equals(b); }
        public static bool operator !=(Quaternion a, Quaternion b) { return !a.Equals(b); }

        public override bool Equals(object other)
        {
            return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
        }

        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
    }

    public struct Color
    {
        readonly string name;

        Color(string name)
        {
            this.name = name;
        }

        public static Color white { get { return new Color("white"); } }
        public static Color black { get { return new Color("black"); } }
        public static Color green { get { return new Color("green"); } }
        public static Color blue { get { return new Color("blue"); } }

        public static bool operator ==(Color a, Color b) { return a.name == b.name; }
        public static bool operator !=(Color a, Color b) { return a.name != b.name; }

        public override bool Equals(object other) { return other is Color c && c == this; }

        public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }

        /// <summary>
        /// Gives the colour's name, unlike Unity, whose Color prints its RGBA components.
        /// </summary>
        public override string ToString() { return name; }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }
}
