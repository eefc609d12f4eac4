// Stand-in for the Unity engine's Color (UnityEngine): RGBA floats 0..1 with the engine's named colours,
// an implicit Vector4 conversion and "RGBA(1.000, 0.000, 0.000, 1.000)" text.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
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

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

        /// <summary>
        /// Exact per channel. This stub has no == operator, unlike Unity, whose Color == compares
        /// the two colours as Vector4 with a 1e-5 tolerance.
        /// </summary>
        public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
        public override bool Equals(object other) { return other is Color c && Equals(c); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }

        public override string ToString() { return ToString("F3"); }

        public string ToString(string format)
        {
            return "RGBA(" + MathText.F(r, format) + ", " + MathText.F(g, format) + ", " + MathText.F(b, format) + ", " + MathText.F(a, format) + ")";
        }
    }
}
