// Stand-in helper for the Unity engine's render/UI stand-ins: formats values for the state dump (EngineState).
using System;

namespace UnityEngine
{
    internal static class UiStateText
    {
        public static string Quote(string s)
        {
            if (s == null)
                return "null";
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        public static string Rgba(Color c)
        {
            return "(" + MathText.F(c.r) + "," + MathText.F(c.g) + "," + MathText.F(c.b) + "," + MathText.F(c.a) + ")";
        }

        public static string Name(Object o)
        {
            // Destroyed objects compare equal to null.
            if (o == null)
                return "none";
            return Quote(o.name);
        }

        /// <summary>The non-empty parts, separated by spaces.</summary>
        public static string Join(params string[] parts)
        {
            return string.Join(" ", Array.FindAll(parts, p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>A label's text, font and size (UI Text and TextMesh).</summary>
        public static string Label(string text, Font font, int size)
        {
            return "text=" + Quote(text) + " font=" + Name(font) + " size=" + size;
        }

        /// <summary>"alpha=a", preceded by "rgb=(r,g,b)" unless the colour is white.</summary>
        public static string Tint(Color c)
        {
            string s = "alpha=" + MathText.F(c.a);
            if (c.r != 1f || c.g != 1f || c.b != 1f)
                s = "rgb=(" + MathText.F(c.r) + "," + MathText.F(c.g) + "," + MathText.F(c.b) + ") " + s;
            return s;
        }
    }
}
