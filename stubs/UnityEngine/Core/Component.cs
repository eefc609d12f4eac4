// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): component access, enabled state,
// coroutines and Invoke by name. The engine hooks EngineFrame/EngineState are for components defined in the stand-ins.
using System;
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

		public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);

		/// <summary>Engine hook: called once a frame after Update for components on active objects (Behaviours only when enabled).</summary>
		protected internal virtual void EngineFrame(float deltaTime) { }

		/// <summary>Engine hook: extra text for EngineHost.Dump (text, alpha, enabled...), or null.</summary>
		protected internal virtual string EngineState() => null;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => m_gameObject.GetComponentInParent<T>(includeInactive);
		public T[] GetComponentsInParent<T>() => m_gameObject.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive) => m_gameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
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

		public bool isActiveAndEnabled => !m_destroyed && m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// ---- coroutines ----

		/// <summary>Starts a coroutine; runs it at once to its first yield. Fails (logs, returns null) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

		// ---- invoke ----

		/// <summary>Calls the named method (any visibility) after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => Engine.CancelInvoke(this, null);

		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

		public bool IsInvoking() => Engine.IsInvoking(this, null);

		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
	}
}
