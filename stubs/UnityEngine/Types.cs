// Stand-in for Unity's engine (UnityEngine): its value types and the inspector's attributes.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    /// <summary>The host sets a collider's size here; Unity computes it from the mesh.</summary>
    public struct Bounds
    {
        public Vector3 size;
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Drops min and max, unlike Unity, whose RangeAttribute keeps them in readonly fields; the
        /// space height and header text below are likewise not kept here.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class HideInInspector : Attribute { }
}
