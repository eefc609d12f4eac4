// Stand-in for the Unity engine's GameObject (UnityEngine): components, activation, layer, tag, Find, FindGameObjectsWithTag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine's GameObject. A new object registers with the engine and gets a
	/// Transform as its first component. Components are added by reflection, along with any
	/// RequireComponent types and defaults for serialized fields, while activation, messages and
	/// searches are passed on to the engine. SendMessageOptions here has only RequireReceiver,
	/// unlike Unity, which also offers DontRequireReceiver.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0 }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal int m_layer;
		internal string m_tag = "Untagged";

		/// <summary>Set by DontDestroyOnLoad on a root object.</summary>
		[NoClone] internal bool m_dontDestroyOnLoad;
		/// <summary>A prefab template (built by a registered prefab builder): outside the scene, never updated or found.</summary>
		[NoClone] internal bool m_isTemplate;
		/// <summary>Whether OnEnable-style activation has been applied to this object's components.</summary>
		[NoClone] internal bool m_activated;

		public GameObject(string name)
		{
			m_name = name;
			Engine.Register(this);
			AttachComponent(new Transform());
		}

		/// <summary>Used by Instantiate: a GameObject without a Transform and without registration.</summary>
		internal GameObject(bool bare) { }

		public Transform transform => m_transform;
		public GameObject gameObject => this;

		public int layer
		{
			get => m_layer;
			// Any value is stored in this stub, unlike Unity, which logs an error for a layer
			// outside 0..31.
			set => m_layer = value;
		}

		public string tag
		{
			get => m_tag;
			// Any tag is accepted in this stub, unlike Unity, which throws for a tag that is not
			// defined in the tag manager.
			set => m_tag = value ?? "Untagged";
		}

		public bool activeSelf => m_activeSelf;

		/// <summary>True when this object and all its parents are active (and it is not a prefab template).</summary>
		public bool activeInHierarchy => !m_destroyed && !m_isTemplate && ActiveChain;

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value)
				return;
			m_activeSelf = value;
			Engine.RefreshActivation(this);
		}

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.m_gameObject = this;
			if (c is Transform t)
			{
				m_transform = t;
				m_components.Insert(0, t);
			}
			else
				m_components.Add(c);
			Engine.RegisterComponent(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed)
				throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
				return null;
			if (componentType == typeof(RectTransform))
			{
				if (m_transform is RectTransform existing)
					return existing;
				return ReplaceTransform((RectTransform)Activator.CreateInstance(componentType, true));
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null)
					AddComponent(rc.m_Type0);
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			if (c is MonoBehaviour)
				FillSerializedDefaults(c);
			AttachComponent(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		// The engine's serializer leaves no serialized string, array, list or serializable class field of a script null.
		static void FillSerializedDefaults(object o)
		{
			for (Type t = o.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (!Serialization.IsSerialized(f) || !Serialization.IsSerializable(ft) || f.GetValue(o) != null)
						continue;
					if (ft == typeof(string))
						f.SetValue(o, "");
					else if (ft.IsArray)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(o, Activator.CreateInstance(ft));
				}
			}
		}

		RectTransform ReplaceTransform(RectTransform rt)
		{
			Transform old = m_transform;
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			rt.m_children = old.m_children;
			foreach (Transform child in rt.m_children)
				child.m_parent = rt;
			if (old.m_parent != null)
			{
				int i = old.m_parent.m_children.IndexOf(old);
				old.m_parent.m_children[i] = rt;
			}
			else
				Engine.ReplaceRoot(old, rt);
			m_components.Remove(old);
			Engine.UnregisterComponent(old);
			old.m_children = new List<Transform>();
			old.m_parent = null;
			old.m_destroyed = true;
			AttachComponent(rt);
			return rt;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			Engine.AddComponents(this, false, list);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = Engine.CollectInChildren<T>(this, includeInactive, true);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => Engine.CollectInChildren<T>(this, false, false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.CollectInChildren<T>(this, includeInactive, false);

		public T[] GetComponentsInParent<T>() => Engine.CollectInParent<T>(this, false, false);

		// ---- messages ----

		/// <summary>Calls the named method (any visibility) on every Behaviour of this object, if the object is active.</summary>
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (m_destroyed || !activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is Behaviour b && !b.m_destroyed)
					received |= Engine.CallMessageWithValue(b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- search ----

		/// <summary>An active GameObject by name, or by path "a/b/c" from a root.</summary>
		public static GameObject Find(string name) => Engine.FindGameObject(name);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.FindWithTag(tag).ToArray();
	}
}
