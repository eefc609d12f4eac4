// Stand-in for the Unity engine's ParticleSystem (UnityEngine): play state, modules and an emission clock that counts particles, no simulation of their motion.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Emits particles while playing: rateOverTime per second and bursts at their times within
    /// each cycle of main.duration (repeating when main.loop). Particles live 5
    /// seconds; EmittedCount counts every particle ever emitted (for tests). Starts playing in its
    /// first frame when main.playOnAwake.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            private float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
                set { m_Constant = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>A number of particles emitted at once, time seconds into each cycle.</summary>
        public struct Burst
        {
            private float m_Time;
            private short m_MinCount;

            public Burst(float time, short count)
            {
                m_Time = time;
                m_MinCount = count;
            }

            public float time
            {
                get { return m_Time; }
                set { m_Time = value; }
            }

            public short minCount
            {
                get { return m_MinCount; }
                set { m_MinCount = value; }
            }
        }

        /// <summary>View of the system's main settings; writes go straight to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = Math.Max(0.05f, value); }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }
        }

        /// <summary>View of the system's emission settings; writes go straight to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.m_RateOverTime; }
                set { m_System.m_RateOverTime = value; }
            }

            public int burstCount
            {
                get { return m_System.m_Bursts.Count; }
            }

            /// <summary>Copies the bursts into the array (as many as fit); returns how many were copied.</summary>
            public int GetBursts(Burst[] bursts)
            {
                if (bursts == null)
                    throw new ArgumentNullException(nameof(bursts));
                int n = Math.Min(bursts.Length, m_System.m_Bursts.Count);
                for (int i = 0; i < n; i++)
                    bursts[i] = m_System.m_Bursts[i];
                return n;
            }

            public void SetBursts(Burst[] bursts)
            {
                m_System.m_Bursts.Clear();
                if (bursts != null)
                    m_System.m_Bursts.AddRange(bursts);
            }
        }

        /// <summary>View of the system's collision switch.</summary>
        public struct CollisionModule
        {
            private readonly ParticleSystem m_System;

            internal CollisionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_CollisionEnabled; }
                set { m_System.m_CollisionEnabled = value; }
            }
        }

        // Fixed settings: every particle lives this long; at most this many live at once.
        private const float StartLifetime = 5f;
        private const int MaxParticles = 1000;

        // Settings (copied by Instantiate like every field).
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private bool m_PlayOnAwake = true;
        private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        private List<Burst> m_Bursts = new List<Burst>();
        private bool m_CollisionEnabled;

        // Run state.
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private bool m_AwakeHandled;
        private float m_Time;
        private float m_EmitRemainder;
        // Remaining lifetime of each live particle.
        private List<float> m_Particles = new List<float>();

        /// <summary>Every particle emitted since the system was made (by rate, bursts and Emit).</summary>
        public int EmittedCount;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public CollisionModule collision
        {
            get { return new CollisionModule(this); }
        }

        /// <summary>True from Play until it stopped and its particles died; false while paused.</summary>
        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isPaused
        {
            get { return m_Paused; }
        }

        public bool isStopped
        {
            get { return !m_Playing && !m_Paused; }
        }

        public void Play()
        {
            m_AwakeHandled = true;
            if (!m_Playing && !m_Paused)
            {
                m_Time = 0f;
                m_EmitRemainder = 0f;
            }
            m_Playing = true;
            m_Paused = false;
            m_Emitting = true;
        }

        public void Pause()
        {
            m_AwakeHandled = true;
            if (m_Playing || m_Particles.Count > 0)
                m_Paused = true;
        }

        /// <summary>Emits count particles now, whether or not the system plays.</summary>
        public void Emit(int count)
        {
            if (count <= 0)
                return;
            AddParticles(count);
        }

        /// <summary>
        /// Fast-forwards t seconds from the start and leaves the system paused, like the engine.
        /// </summary>
        public void Simulate(float t)
        {
            m_AwakeHandled = true;
            m_Particles.Clear();
            m_Time = 0f;
            m_EmitRemainder = 0f;
            m_Playing = true;
            m_Emitting = true;
            m_Paused = false;
            // Whole steps keep bursts and deaths in order.
            const float step = 1f / 30f;
            float left = Math.Max(0f, t);
            while (left > 0f)
            {
                float dt = Math.Min(step, left);
                Advance(dt);
                left -= dt;
            }
            m_Paused = m_Playing || m_Particles.Count > 0;
        }

        protected internal override void EngineFrame(float deltaTime)
        {
            if (!m_AwakeHandled)
            {
                m_AwakeHandled = true;
                if (m_PlayOnAwake)
                    Play();
            }
            if (m_Paused)
                return;
            if (m_Playing)
                Advance(deltaTime);
            else if (m_Particles.Count > 0)
                AgeParticles(deltaTime);
        }

        private void Advance(float dt)
        {
            AgeParticles(dt);
            if (m_Emitting)
            {
                float start = m_Time;
                float end = m_Time + dt;
                float emitEnd = m_Loop ? end : Math.Min(end, m_Duration);
                if (emitEnd > start)
                {
                    m_EmitRemainder += Math.Max(0f, m_RateOverTime.constant) * (emitEnd - start);
                    int n = (int)m_EmitRemainder;
                    m_EmitRemainder -= n;
                    AddParticles(n);
                }
                foreach (Burst burst in m_Bursts)
                {
                    // A burst fires when its time in a cycle falls in [start, end) of this step.
                    for (float cycle = (float)Math.Floor(start / m_Duration) * m_Duration; cycle < end; cycle += m_Duration)
                    {
                        if (!m_Loop && cycle > 0f)
                            break;
                        float at = cycle + burst.time;
                        if (at >= start && at < end)
                            AddParticles(burst.minCount);
                    }
                }
            }
            m_Time += dt;
            if (m_Time >= m_Duration)
            {
                if (m_Loop)
                {
                    m_Time %= m_Duration;
                }
                else if (m_Emitting)
                {
                    m_Emitting = false;
                }
            }
            if (!m_Emitting && m_Particles.Count == 0)
            {
                m_Playing = false;
                m_Time = 0f;
            }
        }

        private void AgeParticles(float dt)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                float left = m_Particles[i] - dt;
                if (left <= 0f)
                    m_Particles.RemoveAt(i);
                else
                    m_Particles[i] = left;
            }
        }

        private void AddParticles(int count)
        {
            EmittedCount += count;
            int room = Math.Max(0, MaxParticles - m_Particles.Count);
            for (int i = 0; i < Math.Min(count, room); i++)
                m_Particles.Add(StartLifetime);
        }

        protected internal override string EngineState()
        {
            string state = isPlaying ? "playing" : (m_Paused ? "paused" : "stopped");
            return state + (isPlaying && m_Emitting ? " emitting" : "") + " rate=" + MathText.F(m_RateOverTime.constant)
                + " particles=" + m_Particles.Count + " emitted=" + EmittedCount;
        }
    }
}
