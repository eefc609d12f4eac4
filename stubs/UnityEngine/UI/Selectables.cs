// Stand-in for the Unity engine's UI controls (UnityEngine.UI Selectable, Button, Scrollbar): state and click events, no input system.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of the controls: whether the control takes input.</summary>
    public class Selectable : Behaviour
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// True when the control itself is interactable and no CanvasGroup above it (up to one that
        /// ignores its parent groups) switches interaction off.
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
                    if (group.ignoreParentGroups)
                        return true;
                }
                t = t.parent;
            }
            return true;
        }

        protected internal override string EngineState()
        {
            return (IsInteractable() ? "interactable" : "noninteractable") + ControlState();
        }

        internal virtual string ControlState()
        {
            return "";
        }
    }

    /// <summary>A push button; tapping it invokes onClick.</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        internal override string ControlState()
        {
            return " listeners=" + m_OnClick.ListenerCount;
        }
    }

    /// <summary>A scroll bar: size is the handle's share of the bar (0..1).</summary>
    public class Scrollbar : Selectable
    {
        private float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        internal override string ControlState()
        {
            return " size=" + UiStateText.Num(m_Size);
        }
    }
}
