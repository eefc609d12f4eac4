// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): component access, enabled state,
// coroutines and Invoke by name. The engine hooks EngineFrame/EngineState are for components defined in the stand-ins.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;

		public string tag
		{
			get => m_gameObject.tag;
			set => m_gameObject.tag = value;
		}

		/// <summary>Engine hook: called once a frame after Update for components on active objects (Behaviours only when enabled).</summary>
		protected internal virtual void EngineFrame(float deltaTime) { }

		/// <summary>Engine hook: extra text for EngineHost.Dump (text, alpha, enabled...), or null.</summary>
		protected internal virtual string EngineState() => null;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		[NoClone] internal bool m_awoken;
		[NoClone] internal bool m_started;
		/// <summary>True between OnEnable and OnDisable (the component counts as active and enabled).</summary>
		[NoClone] internal bool m_onEnabled;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (!m_destroyed && m_gameObject != null)
					Engine.RefreshBehaviour(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// ---- coroutines ----

		/// <summary>Starts a coroutine; runs it at once to its first yield. Fails (logs, returns null) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);

		// ---- invoke ----

		/// <summary>Calls the named method (any visibility) after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
	}
}
