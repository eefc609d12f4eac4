// Part of the Unity engine stand-in's math types: number text as the engine prints it
// (invariant culture, no "-0.0" for values that round to zero), also for the state dump (EngineHost.Dump, EngineState).
using System.Globalization;

namespace UnityEngine
{
    internal static class MathText
    {
        internal static string F(float value, string format = "0.###")
        {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 1 && s[0] == '-')
            {
                bool allZero = true;
                for (int i = 1; i < s.Length; i++)
                {
                    char ch = s[i];
                    if (ch != '0' && ch != '.') { allZero = false; break; }
                }
                if (allZero) s = s.Substring(1);
            }
            return s;
        }
    }
}
