// Stand-in for the Unity engine's video playback (UnityEngine.Video VideoPlayer, VideoClip, VideoAspectRatio): no decoding, a clock that ends after the clip's length.
using System;

namespace UnityEngine.Video
{
    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5
    }

    /// <summary>A video asset; only its name and length matter here.</summary>
    public class VideoClip : Object
    {
        private double m_Length;

        /// <summary>Host side: a clip of the given length in seconds (the engine imports clips from files).</summary>
        public VideoClip(string name, double length)
        {
            this.name = name;
            m_Length = length;
        }

        public double length
        {
            get { return m_Length; }
        }
    }

    /// <summary>
    /// Plays its clip on a clock driven by the engine's frames: with playOnAwake it starts in its
    /// first frame; at the clip's end it raises loopPointReached and stops, or starts over when looping.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        private VideoClip m_Clip;
        private bool m_PlayOnAwake = true;
        private bool m_IsLooping;
        private VideoAspectRatio m_AspectRatio = VideoAspectRatio.FitHorizontally;
        private bool m_IsPlaying;
        private bool m_IsPaused;
        private double m_Time;
        // Set once the first frame has run or a script started/stopped the player itself.
        private bool m_AwakeHandled;

        public VideoClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool isLooping
        {
            get { return m_IsLooping; }
            set { m_IsLooping = value; }
        }

        public VideoAspectRatio aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }

        public bool isPlaying
        {
            get { return m_IsPlaying && !m_IsPaused; }
        }

        public bool isPaused
        {
            get { return m_IsPaused; }
        }

        /// <summary>Playback position in seconds.</summary>
        public double time
        {
            get { return m_Time; }
            set { m_Time = Math.Max(0.0, value); }
        }

        public void Play()
        {
            m_AwakeHandled = true;
            if (m_Clip == null)
                return;
            m_IsPlaying = true;
            m_IsPaused = false;
        }

        public void Pause()
        {
            m_AwakeHandled = true;
            if (m_IsPlaying)
                m_IsPaused = true;
        }

        public void Stop()
        {
            m_AwakeHandled = true;
            m_IsPlaying = false;
            m_IsPaused = false;
            m_Time = 0.0;
        }

        protected internal override void EngineFrame(float deltaTime)
        {
            if (!m_AwakeHandled)
            {
                m_AwakeHandled = true;
                if (m_PlayOnAwake)
                    Play();
                // The clip starts in this frame; time runs from the next one.
                return;
            }
            if (!m_IsPlaying || m_IsPaused || m_Clip == null)
                return;
            m_Time += deltaTime;
            if (m_Time >= m_Clip.length)
            {
                if (m_IsLooping)
                {
                    m_Time = m_Clip.length > 0 ? m_Time % m_Clip.length : 0.0;
                }
                else
                {
                    m_IsPlaying = false;
                    m_Time = 0.0;
                }
                if (loopPointReached != null)
                    loopPointReached(this);
            }
        }

        protected internal override string EngineState()
        {
            string state = isPlaying ? "playing" : (m_IsPaused ? "paused" : "stopped");
            return "clip=" + UiStateText.Name(m_Clip) + " " + state + " time=" + UiStateText.Num(m_Time)
                + " aspect=" + m_AspectRatio;
        }
    }
}
