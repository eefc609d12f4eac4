// Stand-in for the Unity engine's Random (UnityEngine): a seedable xorshift128 generator;
// Range(int, int) excludes max, Range(float, float) and value include both ends.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private struct State
        {
            internal uint s0;
            internal uint s1;
            internal uint s2;
            internal uint s3;
        }

        private static State s_State = Seeded((int)(DateTime.UtcNow.Ticks ^ Environment.ProcessId));

        private static State Seeded(int seed)
        {
            State st;
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            if ((st.s0 | st.s1 | st.s2 | st.s3) == 0) st.s3 = 1u;
            return st;
        }

        // Makes the sequence repeatable.
        public static void InitState(int seed)
        {
            s_State = Seeded(seed);
        }

        private static uint NextUInt()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // Between min and max, both included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }

        // From min up to max, max excluded; a reversed range gives (max, min]; equal bounds give min.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min)
            {
                uint span = (uint)((long)max - min);
                return (int)(min + (long)(NextUInt() % span));
            }
            uint back = (uint)((long)min - max);
            return (int)(min - (long)(NextUInt() % back));
        }
    }
}
