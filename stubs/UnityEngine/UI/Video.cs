// Stand-in for the Unity engine's video playback (UnityEngine.Video VideoPlayer, VideoClip, VideoAspectRatio): no decoding, a clock that ends after the clip's length.

namespace UnityEngine.Video
{
    public enum VideoAspectRatio
    {
        FitVertically = 1,
        FitHorizontally = 2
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
    /// Plays its clip on a clock driven by the engine's frames: it starts in its first frame; at the
    /// clip's end it raises loopPointReached and stops.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        private VideoClip m_Clip;
        private VideoAspectRatio m_AspectRatio = VideoAspectRatio.FitHorizontally;
        private bool m_IsPlaying;
        private double m_Time;
        // Set once the first frame has run.
        private bool m_AwakeHandled;

        public VideoClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public VideoAspectRatio aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }

        protected internal override void EngineFrame(float deltaTime)
        {
            if (!m_AwakeHandled)
            {
                m_AwakeHandled = true;
                m_IsPlaying = m_Clip != null;
                // The clip starts in this frame; time runs from the next one.
                return;
            }
            if (!m_IsPlaying || m_Clip == null)
                return;
            m_Time += deltaTime;
            if (m_Time >= m_Clip.length)
            {
                m_IsPlaying = false;
                m_Time = 0.0;
                if (loopPointReached != null)
                    loopPointReached(this);
            }
        }

        protected internal override string EngineState()
        {
            return "clip=" + UiStateText.Name(m_Clip) + (m_IsPlaying ? " playing" : " stopped") + " time=" + MathText.F((float)m_Time)
                + " aspect=" + m_AspectRatio;
        }
    }
}
