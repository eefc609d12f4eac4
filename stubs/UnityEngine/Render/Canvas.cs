// Stand-in for the Unity engine's Canvas and CanvasGroup (UnityEngine): settings read back by scripts, no drawing.
namespace UnityEngine
{
    /// <summary>Root of a UI; worldCamera is the camera a camera-space canvas draws with.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        private Camera m_WorldCamera;

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }

        protected internal override string EngineState()
        {
            return "camera=" + UiStateText.Name(m_WorldCamera);
        }
    }

    /// <summary>Group alpha and input switches for a UI subtree (Button.IsInteractable reads them).</summary>
    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_Interactable = true;
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        protected internal override string EngineState()
        {
            return "alpha=" + MathText.F(m_Alpha) + " " + (m_Interactable ? "interactable" : "noninteractable")
                + (m_BlocksRaycasts ? "" : " noraycast");
        }
    }
}
