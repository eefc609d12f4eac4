// Stand-in for the Unity engine's UI layout group (UnityEngine.UI HorizontalLayoutGroup): settings only.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : Behaviour
    {
        private float m_Spacing;

        /// <summary>Gap between neighbouring children.</summary>
        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        protected internal override string EngineState()
        {
            return "spacing=" + MathText.F(m_Spacing);
        }
    }
}
