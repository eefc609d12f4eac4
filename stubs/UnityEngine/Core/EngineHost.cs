// Stand-in for the Unity engine's host side (UnityEngine): what the engine itself does around the scripts, for the player and
// the tests. Members:
//   Configuration (kept by Reset)
//     DataPath                 string  Application.persistentDataPath; PlayerPrefs.json lives here (default: <temp>/unity-stand-in/data)
//     ResourcesRoot            string  folder Resources.Load reads files from (default: the nearest src/Resources above the
//                                      current or the program's directory; null if none)
//     Identifier               string  Application.identifier
//     SetScreen(w, h, dpi)     screen size in pixels (Screen.width/height/currentResolution) and Screen.dpi
//     SetLayers(names...)      user layers from index 8 on (0..5 are the engine's: Default, TransparentFX, Ignore Raycast, -, Water, UI)
//     RegisterScene(name, build)        a scene builder. SceneManager.LoadScene runs it
//                                       at the end of the frame, after destroying the old scene's objects
//     RegisterPrefab(path, build)       a prefab builder for Resources.Load(path): built once into a template (not in the
//                                       scene, no Awake); Instantiate of it makes live copies
//   Running
//     Reset()                  destroys every object (OnDisable/OnDestroy run), stops coroutines/invokes, kills tweens,
//                              resets time, input, scene, resource cache, log, OpenedUrls, QuitRequested; PlayerPrefs re-read
//                              from the file on next use
//     LoadScene(name)          switches to a registered scene now (as at the end of a frame)
//     Build(action)            runs action with Awake/OnEnable held back until it returns (like loading a scene's objects)
//     Step(dt = 1/60)          one frame: Start, FixedUpdate (0.02 s steps as time accrues) + fixed tweens, Update, coroutines,
//                              Invoke, component EngineFrame hooks, DOTween, LateUpdate, end-of-frame coroutines, destroy queue,
//                              scene switch
//     RunSeconds(s, dt = 1/60) Step until s seconds have passed
//     Pause(bool) / Focus(bool) send OnApplicationPause / OnApplicationFocus to every MonoBehaviour
//   Input for the next frame (Step)
//     AddTouch(fingerId, phase, x, y)   one touch in the next frame (screen pixels, origin bottom left)
//     Tap(x, y)                         steps 2 frames: finger 0 Began, then Ended
//     Drag(x1, y1, x2, y2, frames=10)   steps frames+2 frames: Began, Moved along the line, Ended at (x2, y2)
//     KeyDown(key)                      key pressed in the next frame (GetKeyDown, GetKey), released the frame after
//   Output
//     Logged (List<LogEntry>)   every Debug.Log/LogWarning/LogError/LogException: LogEntry { Type, Message }; exceptions
//                               thrown by scripts (Update, coroutines, Invoke, messages) are caught and logged as LogType.Exception
//     Console                   bool, default true: also write each entry to the console
//     OpenedUrls                the URLs passed to Application.OpenURL
//     QuitRequested             set by Application.Quit, which also sends OnApplicationQuit to every MonoBehaviour
//     Dump()                    the scene's active hierarchy: name, position, scale, components (+ each one's EngineState)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class EngineHost
	{
		public struct LogEntry
		{
			public LogType Type;
			public string Message;

			public override string ToString() => "[" + Type + "] " + Message;
		}

		static string s_dataPath;
		static string s_resourcesRoot;
		static bool s_resourcesRootSet;

		public static readonly List<LogEntry> Logged = new List<LogEntry>();
		public static bool Console { get; set; } = true;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; internal set; }
		public static string Identifier { get; set; } = "de.ralrenix.puzzle";

		public static string DataPath
		{
			get
			{
				if (s_dataPath == null)
					s_dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in", "data");
				Directory.CreateDirectory(s_dataPath);
				return s_dataPath;
			}
			set
			{
				s_dataPath = value;
				PlayerPrefs.Unload();
			}
		}

		public static string ResourcesRoot
		{
			get
			{
				if (!s_resourcesRootSet)
				{
					s_resourcesRoot = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory);
					s_resourcesRootSet = true;
				}
				return s_resourcesRoot;
			}
			set
			{
				s_resourcesRoot = value;
				s_resourcesRootSet = true;
				Resources.Reset();
			}
		}

		static string FindResources(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "src", "Resources");
				if (Directory.Exists(p))
					return p;
			}
			return null;
		}

		public static void SetScreen(int width, int height, float dpi = 420f)
		{
			Screen.s_width = width;
			Screen.s_height = height;
			Screen.s_dpi = dpi;
		}

		public static void SetLayers(params string[] names) => LayerMask.SetUserLayers(names);

		public static void RegisterScene(string name, Action build) => UnityEngine.SceneManagement.SceneManager.Register(name, build);

		public static void RegisterPrefab(string path, Func<GameObject> build) => Resources.RegisterPrefab(path, build);

		// ---- running ----

		public static void Reset()
		{
			// tweens go before their targets, and again after, with those that OnDisable/OnDestroy started
			Engine.Guarded(() => DG.Tweening.DOTween.KillAll());
			Engine.Reset();
			Engine.Guarded(() => DG.Tweening.DOTween.KillAll());
			Time.Reset();
			Input.Reset();
			UnityEngine.SceneManagement.SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Unload();
			Logged.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
		}

		public static void LoadScene(string name)
		{
			if (!UnityEngine.SceneManagement.SceneManager.s_builders.ContainsKey(name))
				throw new ArgumentException("No scene registered as '" + name + "'");
			UnityEngine.SceneManagement.SceneManager.SwitchTo(name);
		}

		public static void Build(Action build) => Engine.Deferred(build);

		public static void Step(float dt = 1f / 60f) => Engine.Step(dt);

		public static void RunSeconds(float seconds, float dt = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < frames; i++)
				Engine.Step(dt);
		}

		public static void Pause(bool paused) => Engine.SendToAll("OnApplicationPause", paused);

		public static void Focus(bool focused) => Engine.SendToAll("OnApplicationFocus", focused);

		// ---- input ----

		public static void AddTouch(int fingerId, TouchPhase phase, float x, float y) => Input.InjectTouch(fingerId, phase, new Vector2(x, y));

		public static void Tap(float x, float y)
		{
			AddTouch(0, TouchPhase.Began, x, y);
			Step();
			AddTouch(0, TouchPhase.Ended, x, y);
			Step();
		}

		public static void Drag(float x1, float y1, float x2, float y2, int frames = 10)
		{
			AddTouch(0, TouchPhase.Began, x1, y1);
			Step();
			for (int i = 1; i <= frames; i++)
			{
				float t = (float)i / frames;
				AddTouch(0, TouchPhase.Moved, x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
				Step();
			}
			AddTouch(0, TouchPhase.Ended, x2, y2);
			Step();
		}

		public static void KeyDown(KeyCode key) => Input.InjectKey(key);

		// ---- output ----

		internal static void Write(LogType type, object message)
		{
			string text = message is Exception e ? e.ToString() : message?.ToString() ?? "Null";
			var entry = new LogEntry { Type = type, Message = text };
			Logged.Add(entry);
			if (Console)
			{
				if (type == LogType.Log)
					System.Console.WriteLine(text);
				else
					System.Console.WriteLine(type + ": " + text);
			}
		}

		/// <summary>The active hierarchy of the scene, one object a line, indented by depth.</summary>
		public static string Dump()
		{
			var sb = new StringBuilder();
			sb.Append("scene ").Append(UnityEngine.SceneManagement.SceneManager.s_active ?? "(none)")
				.Append(" frame ").Append(Time.s_frameCount).Append(" time ").Append(MathText.F(Time.s_time)).AppendLine();
			foreach (Transform root in Engine.Roots.ToArray())
			{
				if (!root.m_destroyed && !root.m_gameObject.m_isTemplate)
					DumpObject(root, 0, sb);
			}
			return sb.ToString();
		}

		static void DumpObject(Transform t, int depth, StringBuilder sb)
		{
			GameObject g = t.m_gameObject;
			if (!g.m_activeSelf)
				return;
			sb.Append(' ', depth * 2).Append(g.m_name);
			sb.Append(" pos=").Append(t.position.ToString("0.##"));
			if (t.m_localScale != Vector3.one)
				sb.Append(" scale=").Append(t.m_localScale.ToString("0.##"));
			if (g.m_tag != "Untagged")
				sb.Append(" tag=").Append(g.m_tag);
			if (t is RectTransform rt)
				sb.Append(" anchored=").Append(rt.anchoredPosition.ToString("0.##")).Append(" size=").Append(rt.sizeDelta.ToString("0.##"));
			foreach (Component c in g.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				sb.Append(" [").Append(c.GetType().Name);
				if (c is Behaviour b && !b.m_enabled)
					sb.Append(" disabled");
				string state = null;
				try
				{
					state = c.EngineState();
				}
				catch (Exception e)
				{
					state = "state error: " + e.Message;
				}
				if (!string.IsNullOrEmpty(state))
					sb.Append(' ').Append(state);
				sb.Append(']');
			}
			sb.AppendLine();
			foreach (Transform c in t.m_children.ToArray())
				DumpObject(c, depth + 1, sb);
		}
	}
}
