// Stand-in helper for the Unity engine's render/UI stand-ins: formats values for the state dump (EngineState).
using System.Globalization;

namespace UnityEngine
{
    internal static class UiStateText
    {
        public static string Num(float v)
        {
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        public static string Num(double v)
        {
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        public static string Quote(string s)
        {
            if (s == null)
                return "null";
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        public static string Rgba(Color c)
        {
            return "(" + Num(c.r) + "," + Num(c.g) + "," + Num(c.b) + "," + Num(c.a) + ")";
        }

        public static string Name(Object o)
        {
            // Destroyed objects compare equal to null.
            if (o == null)
                return "none";
            return Quote(o.name);
        }

        /// <summary>"alpha=a", preceded by "rgb=(r,g,b)" unless the colour is white.</summary>
        public static string Tint(Color c)
        {
            string s = "alpha=" + Num(c.a);
            if (c.r != 1f || c.g != 1f || c.b != 1f)
                s = "rgb=(" + Num(c.r) + "," + Num(c.g) + "," + Num(c.b) + ") " + s;
            return s;
        }
    }
}
