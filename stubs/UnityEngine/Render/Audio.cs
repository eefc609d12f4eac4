// Stand-in for the Unity engine's AudioSource and AudioClip (UnityEngine): no sound; a source records what it played and is "playing" for the clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds (blank placeholder).</summary>
    public class AudioClip : Object
    {
        private float m_Length;

        private AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = Math.Max(0f, length);
        }

        /// <summary>A silent clip of lengthSamples samples at frequency samples per second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0)
                throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0)
                throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0)
                throw new ArgumentException("Frequency in created clip must be greater than 0");
            return new AudioClip(name, (float)lengthSamples / frequency);
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    /// <summary>
    /// Plays clips on a clock driven by the engine's frames, only when a script says so (no play
    /// on awake). Every Play and PlayOneShot appends the clip to Played (for tests and the player).
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Loop;
        // Seconds left of the main clip (Play) and of each one-shot.
        private float m_ClipLeft;
        private bool m_ClipPlaying;
        private List<float> m_OneShotsLeft = new List<float>();

        /// <summary>Every clip this source started, in order (Play and PlayOneShot).</summary>
        public List<AudioClip> Played = new List<AudioClip>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return m_ClipPlaying || m_OneShotsLeft.Count > 0; }
        }

        /// <summary>Starts clip from its beginning (nothing without a clip).</summary>
        public void Play()
        {
            if (m_Clip == null)
                return;
            m_ClipPlaying = true;
            m_ClipLeft = m_Clip.length;
            Played.Add(m_Clip);
        }

        /// <summary>Plays clip once on top of whatever plays.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            m_OneShotsLeft.Add(clip.length);
            Played.Add(clip);
        }

        public void Stop()
        {
            m_ClipPlaying = false;
            m_ClipLeft = 0f;
            m_OneShotsLeft.Clear();
        }

        protected internal override void EngineFrame(float deltaTime)
        {
            if (m_ClipPlaying)
            {
                m_ClipLeft -= deltaTime;
                if (m_ClipLeft <= 0f)
                {
                    if (m_Loop && m_Clip != null && m_Clip.length > 0f)
                        m_ClipLeft += m_Clip.length;
                    else
                        m_ClipPlaying = false;
                }
            }
            for (int i = m_OneShotsLeft.Count - 1; i >= 0; i--)
            {
                m_OneShotsLeft[i] -= deltaTime;
                if (m_OneShotsLeft[i] <= 0f)
                    m_OneShotsLeft.RemoveAt(i);
            }
        }

        protected internal override string EngineState()
        {
            string last = Played.Count > 0 ? UiStateText.Name(Played[Played.Count - 1]) : "none";
            return "clip=" + UiStateText.Name(m_Clip) + (isPlaying ? " playing" : " stopped") + " played=" + Played.Count
                + " last=" + last;
        }
    }
}
