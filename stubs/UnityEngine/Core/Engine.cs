// Stand-in for the Unity engine's player loop (UnityEngine, internal): object registry, activation (Awake/OnEnable/OnDisable),
// Start/Update/FixedUpdate/LateUpdate, coroutines, Invoke, destroy queue, scene switch. Driven by EngineHost.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Emulates the engine's per-frame loop using reflection and shared static lists of live
	/// objects, root transforms and components. Messages such as Awake, Start and Update are looked
	/// up by name on the most derived class that declares them, and any exception they throw is
	/// logged instead of stopping the frame. Each object's m_activated flag and each behaviour's
	/// m_awoken and m_onEnabled flags make sure Awake runs once and OnEnable or OnDisable runs only
	/// when the state really changes. While s_deferDepth is above zero, this activation waits. Step
	/// drives a frame in this order: Start, fixed steps, Update, coroutines, Invoke, LateUpdate,
	/// end-of-frame coroutines, the destroy queue and a pending scene load.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Transform> Roots = new List<Transform>();
		internal static readonly List<Component> Components = new List<Component>();

		/// <summary>While > 0, new objects are prefab templates (no Awake, outside the scene).</summary>
		internal static int s_templateDepth;
		/// <summary>While > 0, activation (Awake/OnEnable) waits until the scene or prefab build is done.</summary>
		internal static int s_deferDepth;

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject go)
		{
			go.m_isTemplate = s_templateDepth > 0;
			Objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			Components.Add(c);
			if (c is Transform t && t.m_parent == null)
				AddRoot(t);
		}

		internal static void UnregisterComponent(Component c) => Components.Remove(c);

		internal static void AddRoot(Transform t)
		{
			if (!t.m_destroyed && !Roots.Contains(t))
				Roots.Add(t);
		}

		internal static void RemoveRoot(Transform t) => Roots.Remove(t);

		internal static void ReplaceRoot(Transform old, Transform t)
		{
			int i = Roots.IndexOf(old);
			if (i >= 0)
				Roots[i] = t;
		}

		/// <summary>Pre-order list of the object and its descendants.</summary>
		internal static List<GameObject> Subtree(GameObject go)
		{
			var list = new List<GameObject>();
			AddSubtree(go.m_transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_gameObject);
			foreach (Transform c in t.m_children.ToArray())
				AddSubtree(c, list);
		}

		// ---------------------------------------------------------------- messages

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Methods of that name declared on the most derived class that has one (any visibility).</summary>
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition)
						list.Add(m);
				}
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			s_methods[(type, name)] = found;
			return found;
		}

		static MethodInfo FindNoArg(Type type, string name)
		{
			foreach (MethodInfo m in FindMethods(type, name))
			{
				if (m.GetParameters().Length == 0)
					return m;
			}
			return null;
		}

		/// <summary>Calls a parameterless engine message if the behaviour declares it; exceptions are logged.</summary>
		internal static object CallMessage(Behaviour b, string name)
		{
			MethodInfo m = FindNoArg(b.GetType(), name);
			if (m == null)
				return null;
			return Invoke(b, m, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>SendMessage: a one-argument method gets the value, a parameterless one is called without it.</summary>
		internal static bool CallMessageWithValue(Behaviour b, string name, object value)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in FindMethods(b.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					zero = m;
				else if (ps.Length == 1 && Accepts(ps[0].ParameterType, value))
					one = m;
			}
			if (value != null && one != null)
				Invoke(b, one, new[] { value });
			else if (zero != null)
				Invoke(b, zero, null);
			else if (one != null)
				Invoke(b, one, new object[] { null });
			else
				return false;
			return true;
		}

		static bool Accepts(Type parameter, object value)
			=> value == null ? !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null : parameter.IsInstanceOfType(value);

		/// <summary>OnDisable for a behaviour that counted as enabled.</summary>
		static void Disable(Behaviour b)
		{
			if (!b.m_onEnabled)
				return;
			b.m_onEnabled = false;
			CallMessage(b, "OnDisable");
		}

		// ---------------------------------------------------------------- activation

		/// <summary>Brings the object's subtree in line with its active state: Awake and OnEnable on objects that became active,
		/// OnDisable (and coroutines stopped) on objects that became inactive.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (s_deferDepth > 0 || go.m_destroyed || go.m_isTemplate)
				return;
			foreach (GameObject g in Subtree(go))
			{
				if (g.m_destroyed)
					continue;
				bool act = g.activeInHierarchy;
				if (act && !g.m_activated)
				{
					g.m_activated = true;
					foreach (Component c in g.m_components.ToArray())
					{
						if (!g.activeInHierarchy)
							break;
						if (c is Behaviour b)
							ActivateBehaviour(b);
					}
				}
				else if (!act && g.m_activated)
				{
					g.m_activated = false;
					foreach (Component c in g.m_components.ToArray())
					{
						if (c is Behaviour b && !b.m_destroyed)
						{
							Disable(b);
							if (b is MonoBehaviour mb)
								StopAllCoroutines(mb);
						}
					}
				}
			}
		}

		/// <summary>Awake (once) and OnEnable (if enabled) for a behaviour on an active object.</summary>
		static void ActivateBehaviour(Behaviour b)
		{
			if (b.m_destroyed)
				return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				CallMessage(b, "Awake");
			}
			if (!b.m_destroyed && b.m_enabled && !b.m_onEnabled && b.m_gameObject.activeInHierarchy)
			{
				b.m_onEnabled = true;
				CallMessage(b, "OnEnable");
			}
		}

		internal static void OnComponentAdded(Component c)
		{
			GameObject g = c.m_gameObject;
			if (s_deferDepth > 0 || !g.activeInHierarchy)
				return;
			if (!g.m_activated)
			{
				RefreshActivation(g);
				return;
			}
			if (c is Behaviour b)
				ActivateBehaviour(b);
		}

		/// <summary>enabled changed: OnEnable or OnDisable when the object is active.</summary>
		internal static void RefreshBehaviour(Behaviour b)
		{
			if (s_deferDepth > 0 || !b.m_gameObject.activeInHierarchy || !b.m_gameObject.m_activated)
				return;
			if (b.m_enabled)
				ActivateBehaviour(b);
			else
				Disable(b);
		}

		/// <summary>Runs build with activation held back, then activates every object (Awake and OnEnable for all, after all exist).</summary>
		internal static void Deferred(Action build)
		{
			s_deferDepth++;
			try
			{
				build();
			}
			finally
			{
				s_deferDepth--;
			}
			if (s_deferDepth == 0)
			{
				foreach (Transform root in Roots.ToArray())
				{
					if (!root.m_destroyed)
						RefreshActivation(root.m_gameObject);
				}
			}
		}

		// ---------------------------------------------------------------- destruction

		struct PendingDestroy
		{
			public Object obj;
			public float due;
		}

		static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();

		internal static void ScheduleDestroy(Object obj, float t) => s_destroyQueue.Add(new PendingDestroy { obj = obj, due = Time.s_time + Math.Max(0f, t) });

		/// <summary>Destroys what is due; what OnDestroy destroys in turn goes in the same frame (a few rounds at most).</summary>
		static void ProcessDestroyQueue()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				float now = Time.s_time + 1e-5f;
				List<PendingDestroy> due = s_destroyQueue.FindAll(p => p.due <= now);
				if (due.Count == 0)
					return;
				s_destroyQueue.RemoveAll(p => p.due <= now);
				foreach (PendingDestroy p in due)
					DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj) || obj.m_destroying)
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
				DestroyComponent(c);
			else
				obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = Subtree(go);
			foreach (GameObject g in all)
			{
				g.m_destroying = true;
				foreach (Component c in g.m_components)
					c.m_destroying = true;
			}
			// OnDisable for everything that is enabled, then OnDestroy for everything that woke up.
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is Behaviour b)
						Disable(b);
				}
				g.m_activated = false;
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is Behaviour b && b.m_awoken)
						CallMessage(b, "OnDestroy");
				}
			}
			go.m_transform?.Detach();
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components)
					Release(c);
				g.m_destroyed = true;
				Objects.Remove(g);
				Roots.Remove(g.m_transform);
			}
		}

		static void DestroyComponent(Component c)
		{
			c.m_destroying = true;
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.m_awoken)
					CallMessage(b, "OnDestroy");
			}
			Release(c);
			c.m_gameObject?.m_components.Remove(c);
		}

		/// <summary>The end of a destroyed component: its coroutines and invokes stop, it counts as null.</summary>
		static void Release(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
			}
			c.m_destroyed = true;
			Components.Remove(c);
		}

		// ---------------------------------------------------------------- search

		static bool InScene(GameObject g) => !g.m_destroyed && !g.m_isTemplate;

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (type == typeof(GameObject))
			{
				foreach (GameObject g in Objects.ToArray())
				{
					if (InScene(g) && (includeInactive || g.activeInHierarchy))
						yield return g;
				}
				yield break;
			}
			foreach (Component c in Components.ToArray())
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c) && InScene(c.m_gameObject) && (includeInactive || c.m_gameObject.activeInHierarchy))
					yield return c;
			}
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name == null)
				return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Objects)
			{
				if (!g.activeInHierarchy)
					continue;
				Transform t = g.m_transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.m_gameObject.m_name == parts[i])
				{
					t = t.m_parent;
					i--;
				}
				if (i < 0 && (!rooted || t == null))
					return g;
			}
			return null;
		}

		/// <summary>
		/// No tag is checked against a list of defined tags here, so an unknown tag just gives an
		/// empty list, unlike Unity, where FindGameObjectsWithTag throws for a tag that is not
		/// defined.
		/// </summary>
		internal static List<GameObject> FindWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Objects)
			{
				if (g.m_tag == tag && g.activeInHierarchy)
					list.Add(g);
			}
			return list;
		}

		/// <summary>Adds the live components of type T on the object to list; with firstOnly, only while list is empty.</summary>
		internal static void AddComponents<T>(GameObject g, bool firstOnly, List<T> list)
		{
			foreach (Component c in g.m_components)
			{
				if (firstOnly && list.Count > 0)
					return;
				if (!c.m_destroyed && c is T x)
					list.Add(x);
			}
		}

		/// <summary>Components of type T on the object and its descendants (depth first); inactive objects skipped unless includeInactive.</summary>
		internal static T[] CollectInChildren<T>(GameObject go, bool includeInactive, bool firstOnly)
		{
			var list = new List<T>();
			if (!go.m_destroyed && (includeInactive || go.ActiveChain))
				CollectInChildren(go.m_transform, includeInactive, firstOnly, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, bool firstOnly, List<T> list)
		{
			AddComponents(t.m_gameObject, firstOnly, list);
			foreach (Transform child in t.m_children)
			{
				if (firstOnly && list.Count > 0)
					return;
				if (includeInactive || child.m_gameObject.m_activeSelf)
					CollectInChildren(child, includeInactive, firstOnly, list);
			}
		}

		internal static T[] CollectInParent<T>(GameObject go, bool includeInactive, bool firstOnly)
		{
			var list = new List<T>();
			for (Transform t = go.m_transform; t != null; t = t.m_parent)
			{
				if (includeInactive || t.m_gameObject.ActiveChain)
					AddComponents(t.m_gameObject, firstOnly, list);
			}
			return list.ToArray();
		}

		// ---------------------------------------------------------------- coroutines

		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (owner.m_destroying || owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Advance(Coroutine co)
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				if (co.m_done)
					return;
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done)
					return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				co.m_yieldFrame = Time.s_frameCount;
				co.m_waitOn = y;
				switch (y)
				{
					case null:
						co.m_kind = WaitKind.NextFrame;
						return;
					case WaitForSeconds w:
						co.m_kind = WaitKind.Seconds;
						co.m_resumeAt = Time.s_time + w.m_seconds;
						return;
					case WaitForEndOfFrame _:
						co.m_kind = WaitKind.EndOfFrame;
						return;
					case CustomYieldInstruction _:
						co.m_kind = WaitKind.Custom;
						return;
					case Coroutine c:
						if (c.m_done)
						{
							co.m_kind = WaitKind.NextFrame;
							return;
						}
						co.m_kind = WaitKind.Coroutine;
						c.m_waiters.Add(co);
						return;
					case IEnumerator nested:
						co.m_stack.Push(nested);
						continue;
					default:
						co.m_kind = WaitKind.NextFrame;
						return;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine w in co.m_waiters.ToArray())
			{
				if (!w.m_done && w.m_kind == WaitKind.Coroutine && w.m_waitOn == co)
					Advance(w);
			}
			co.m_waiters.Clear();
		}

		static void Stop(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
		}

		/// <summary>Resumes the coroutines whose wait is over (endOfFrame: the WaitForEndOfFrame ones).</summary>
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
					continue;
				if (Object.IsNull(co.m_owner) || !co.m_owner.m_gameObject.activeInHierarchy)
				{
					Stop(co);
					continue;
				}
				bool resume;
				if (endOfFrame)
					resume = co.m_kind == WaitKind.EndOfFrame;
				else
				{
					switch (co.m_kind)
					{
						case WaitKind.NextFrame:
							resume = co.m_yieldFrame < Time.s_frameCount;
							break;
						case WaitKind.Seconds:
							resume = co.m_yieldFrame < Time.s_frameCount && Time.s_time >= co.m_resumeAt - 1e-5f;
							break;
						case WaitKind.Custom:
							resume = false;
							if (co.m_yieldFrame < Time.s_frameCount)
							{
								try
								{
									resume = !((CustomYieldInstruction)co.m_waitOn).keepWaiting;
								}
								catch (Exception e)
								{
									Debug.LogException(e);
									Stop(co);
									continue;
								}
							}
							break;
						default:
							resume = false;
							break;
					}
				}
				if (resume)
					Advance(co);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_owner == owner)
				Stop(routine);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (ReferenceEquals(co.m_owner, owner))
					Stop(co);
			}
		}

		// ---------------------------------------------------------------- invoke

		sealed class PendingInvoke
		{
			public MonoBehaviour owner;
			public string name;
			public float due;
			public float rate;
		}

		static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			if (FindNoArg(owner.GetType(), name) == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			s_invokes.Add(new PendingInvoke { owner = owner, name = name, due = Time.s_time + Math.Max(0f, time), rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			s_invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke inv in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(inv))
					continue;
				if (Object.IsNull(inv.owner))
				{
					s_invokes.Remove(inv);
					continue;
				}
				if (inv.due > Time.s_time + 1e-5f)
					continue;
				if (inv.rate > 0f)
					inv.due += inv.rate;
				else
					s_invokes.Remove(inv);
				CallMessage(inv.owner, inv.name);
			}
		}

		// ---------------------------------------------------------------- the frame

		static bool Live(Behaviour b) => !b.m_destroyed && b.m_onEnabled && b.m_gameObject.activeInHierarchy;

		static void RunStarts()
		{
			foreach (Component c in Components.ToArray())
			{
				if (c is MonoBehaviour b && !b.m_started && b.m_awoken && Live(b))
				{
					b.m_started = true;
					object r = CallMessage(b, "Start");
					if (r is IEnumerator e)
						StartCoroutine(b, e);
				}
			}
		}

		static void RunLoop(string message)
		{
			foreach (Component c in Components.ToArray())
			{
				if (c is MonoBehaviour b && b.m_started && Live(b))
					CallMessage(b, message);
			}
		}

		static void RunEngineFrame(float dt)
		{
			foreach (Component c in Components.ToArray())
			{
				if (c.m_destroyed || !c.m_gameObject.activeInHierarchy)
					continue;
				if (c is Behaviour b && !b.m_enabled)
					continue;
				Guarded(() => c.EngineFrame(dt));
			}
		}

		/// <summary>Runs a part of the frame that calls into the game; an exception is logged and the frame goes on.</summary>
		internal static void Guarded(Action part)
		{
			try
			{
				part();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static float s_fixedTime;

		/// <summary>One frame of dt seconds (unscaled).</summary>
		internal static void Step(float dt)
		{
			Time.s_frameCount++;
			Time.s_deltaTime = dt * Time.s_timeScale;
			Time.s_time += Time.s_deltaTime;
			Input.BeginFrame();

			RunStarts();
			float fixedStep = Time.fixedDeltaTime;
			// Fixed steps catch up with scaled time however far it has moved, with no upper limit,
			// unlike Unity, which caps each frame's catch-up with Time.maximumDeltaTime.
			while (fixedStep > 0f && s_fixedTime + fixedStep <= Time.s_time + 1e-5f)
			{
				s_fixedTime += fixedStep;
				Time.s_inFixedStep = true;
				try
				{
					RunLoop("FixedUpdate");
					Physics.FixedStep(fixedStep);
					Guarded(() => DG.Tweening.DOTween.EngineFixedUpdate(fixedStep));
				}
				finally
				{
					Time.s_inFixedStep = false;
				}
			}
			RunStarts();
			RunLoop("Update");
			ResumeCoroutines(false);
			RunInvokes();
			RunEngineFrame(Time.s_deltaTime);
			Guarded(() => DG.Tweening.DOTween.EngineUpdate(Time.s_deltaTime, dt));
			RunLoop("LateUpdate");
			ResumeCoroutines(true);
			ProcessDestroyQueue();
			UnityEngine.SceneManagement.SceneManager.ProcessPendingLoad();
		}

		/// <summary>Destroys every object (scene, DontDestroyOnLoad and templates) and clears all loop state.</summary>
		internal static void Reset()
		{
			s_deferDepth = 0;
			s_templateDepth = 0;
			for (int pass = 0; pass < 5 && Objects.Count > 0; pass++)
			{
				foreach (Transform root in Roots.ToArray())
					DestroyNow(root.m_gameObject);
			}
			foreach (GameObject g in Objects)
				g.m_destroyed = true;
			foreach (Component c in Components)
				c.m_destroyed = true;
			Objects.Clear();
			Components.Clear();
			Roots.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_fixedTime = 0f;
		}

		/// <summary>Destroys the root objects of the scene (not DontDestroyOnLoad ones, not templates).</summary>
		internal static void UnloadScene()
		{
			foreach (Transform root in Roots.ToArray())
			{
				GameObject g = root.m_gameObject;
				if (!g.m_destroyed && !g.m_isTemplate && !g.m_dontDestroyOnLoad)
					DestroyNow(g);
			}
		}

		internal static void SendToAll(string message, object value)
		{
			foreach (Component c in Components.ToArray())
			{
				if (c is MonoBehaviour b && !b.m_destroyed && InScene(b.m_gameObject))
					CallMessageWithValue(b, message, value);
			}
		}
	}
}
