// Stand-in for the Unity engine's UI controls (UnityEngine.UI Button, Scrollbar): state and click events, no input system.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A push button; tapping it invokes onClick.</summary>
    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private bool m_Interactable = true;
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// True when the button itself is interactable and no enabled CanvasGroup above it switches
        /// interaction off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            Transform t = transform;
            while (t != null)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                        continue;
                    if (!group.interactable)
                        return false;
                }
                t = t.parent;
            }
            return true;
        }

        protected internal override string EngineState()
        {
            return (IsInteractable() ? "interactable" : "noninteractable") + " listeners=" + m_OnClick.ListenerCount;
        }
    }

    /// <summary>A scroll bar: size is the handle's share of the bar (0..1).</summary>
    public class Scrollbar : Behaviour
    {
        private float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        protected internal override string EngineState()
        {
            return "size=" + MathText.F(m_Size);
        }
    }
}
