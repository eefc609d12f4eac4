// Stand-in for the Unity engine's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>): listener lists kept in plain fields.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Event without arguments; listeners are called in the order they were added.</summary>
    [Serializable]
    public class UnityEvent
    {
        // Plain list so the engine's Instantiate copies it and re-targets the delegates.
        private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call == null)
                throw new ArgumentNullException(nameof(call));
            m_Listeners.Add(call);
        }

        public void Invoke()
        {
            // A copy, so listeners may add or remove listeners while the event runs.
            foreach (UnityAction listener in m_Listeners.ToArray())
                listener();
        }

        /// <summary>Number of runtime listeners (the state dump reads it).</summary>
        public int ListenerCount => m_Listeners.Count;
    }

    /// <summary>Event with one argument; derive to use it as a serialized field type.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            if (call == null)
                throw new ArgumentNullException(nameof(call));
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            if (call == null)
                return;
            m_Listeners.RemoveAll(l => l.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_Listeners.ToArray())
                listener(arg0);
        }
    }
}
