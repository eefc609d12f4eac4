// Stand-in for the Unity engine's Object (UnityEngine): identity, destroyed == null semantics, Destroy/DestroyImmediate,
// Instantiate (deep copy, see Cloner.cs), DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, DontSave = 52,
	}

	public class Object
	{
		static int s_nextId = 1;

		[NoClone] internal int m_instanceId;
		[NoClone] internal bool m_destroyed;
		/// <summary>Set while OnDisable/OnDestroy run for this object's destruction.</summary>
		[NoClone] internal bool m_destroying;
		internal string m_name;

		public Object()
		{
			m_instanceId = NextInstanceId();
		}

		internal static int NextInstanceId() => s_nextId++;

		/// <summary>The object's name; a component shares its GameObject's name.</summary>
		public string name
		{
			get
			{
				if (this is Component c)
					return c.m_gameObject != null ? c.m_gameObject.m_name : m_name;
				return m_name;
			}
			set
			{
				if (this is Component c && c.m_gameObject != null)
					c.m_gameObject.m_name = value;
				else
					m_name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => m_instanceId;

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			if (other is Object o)
				return this == o;
			return false;
		}

		public override int GetHashCode() => m_instanceId;

		public override string ToString() => (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")";

		// ---- destruction ----

		/// <summary>Destroys the object at the end of the current frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj) => Destroy(obj, 0f);

		/// <summary>Destroys the object after t seconds of scaled time, at the end of that frame.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		/// <summary>Destroys the object at once, running OnDisable and OnDestroy now.</summary>
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		/// <summary>Keeps a root GameObject (or the root object of a component) alive across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
				return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_dontDestroyOnLoad = true;
		}

		// ---- instantiation ----

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null, null);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, null, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Cloner.Instantiate(original, null, position, rotation);

		// ---- search ----

		/// <summary>First live component (or object) of the type on an active GameObject in the scene.</summary>
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindObjects(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in Engine.FindObjects(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}
	}

	/// <summary>Marks engine bookkeeping fields that Instantiate must not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NoCloneAttribute : Attribute { }
}
