// Stand-in for the Unity engine's UI layout groups (UnityEngine.UI LayoutGroup, HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup): settings only.
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : Behaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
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
            return "spacing=" + UiStateText.Num(m_Spacing);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
