// Stand-in for the Unity engine's Animator and Light (UnityEngine): parameters and values scripts set and read, no animation or lighting.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the triggers scripts set, in order (no state machine runs).</summary>
    public class Animator : Behaviour
    {
        private List<string> m_Triggers = new List<string>();

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        protected internal override string EngineState()
        {
            return "triggers=" + m_Triggers.Count + (m_Triggers.Count > 0 ? " last=" + UiStateText.Quote(m_Triggers[m_Triggers.Count - 1]) : "");
        }
    }

    public class Light : Behaviour
    {
        private float m_Intensity = 1f;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value < 0f ? 0f : value; }
        }

        protected internal override string EngineState()
        {
            return "intensity=" + MathText.F(m_Intensity);
        }
    }
}
