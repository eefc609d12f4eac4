// Stand-in for the Unity engine's UI graphics (UnityEngine.UI Graphic, Image, Text): plain state, no drawing.
namespace UnityEngine.UI
{
    /// <summary>Base of all UI visuals: a tint colour and whether it catches pointer rays.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The graphic's RectTransform (added with the graphic).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        protected internal override string EngineState()
        {
            return UiStateText.Join(GraphicState(), UiStateText.Tint(m_Color), m_RaycastTarget ? "" : "noraycast");
        }

        /// <summary>The subclass's own part of the state dump (text, sprite...).</summary>
        internal virtual string GraphicState()
        {
            return "";
        }
    }

    /// <summary>Shows a sprite; fillAmount is the filled share (0..1) of a filled image.</summary>
    public class Image : Graphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        internal override string GraphicState()
        {
            string s = "sprite=" + UiStateText.Name(m_Sprite);
            if (m_FillAmount != 1f)
                s += " fill=" + MathText.F(m_FillAmount);
            return s;
        }
    }

    /// <summary>A UI label.</summary>
    public class Text : Graphic
    {
        private string m_Text = "";
        private Font m_Font;
        private int m_FontSize = 14;

        public Text()
        {
            // The engine's default label colour is a dark grey.
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        internal override string GraphicState()
        {
            return UiStateText.Label(m_Text, m_Font, m_FontSize);
        }
    }
}
