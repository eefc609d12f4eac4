// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (UnityEngine): the state of the current frame, fed by
// EngineHost's injection (touches, keys). As on a device, the first touch is mirrored to mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		A = 97,
		UpArrow = 273, DownArrow = 274,
	}

	public static class Input
	{
		// state of the current frame; an injected key is down (and held) for one frame
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mousePosition;
		static bool s_mouseDown;
		static bool s_mouseUp;
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

		// injected for the next frame
		static readonly List<Touch> s_nextTouches = new List<Touch>();
		static readonly List<KeyCode> s_nextKeys = new List<KeyCode>();

		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static int touchCount => s_touches.Length;
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length)
				throw new UnityException("Index out of bounds.");
			return s_touches[index];
		}

		public static Vector3 mousePosition => s_mousePosition;

		public static bool GetMouseButtonDown(int button) => button == 0 && s_mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_mouseUp;

		public static bool GetKey(KeyCode key) => s_keysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key) && !(key == KeyCode.Escape && s_backKeyTaken);

		// A shown native view (the web view) takes the back key, as on a device: the scripts don't see that Escape.
		internal static readonly HashSet<Object> s_backKeyTakers = new HashSet<Object>();
		static bool s_backKeyTaken;
		internal static bool BackKeyDown => s_keysDown.Contains(KeyCode.Escape);

		// ---- host side ----

		internal static void InjectTouch(int fingerId, TouchPhase phase, Vector2 position)
		{
			s_nextTouches.RemoveAll(t => t.fingerId == fingerId);
			s_nextTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
		}

		internal static void InjectKey(KeyCode key) => s_nextKeys.Add(key);

		internal static void BeginFrame()
		{
			s_touches = s_nextTouches.ToArray();
			s_nextTouches.Clear();

			s_mouseDown = s_mouseUp = false;
			if (s_touches.Length > 0)
			{
				// Touches drive mouse button 0 like a device does.
				Touch first = s_touches[0];
				s_mousePosition = first.position;
				s_mouseDown = first.phase == TouchPhase.Began;
				s_mouseUp = first.phase == TouchPhase.Ended || first.phase == TouchPhase.Canceled;
			}

			s_keysDown.Clear();
			s_keysDown.UnionWith(s_nextKeys);
			s_nextKeys.Clear();
			s_backKeyTakers.RemoveWhere(v => v == null);
			s_backKeyTaken = s_backKeyTakers.Count > 0;
		}

		internal static void Reset()
		{
			s_touches = new Touch[0];
			s_mousePosition = Vector3.zero;
			s_mouseDown = s_mouseUp = false;
			s_backKeyTakers.Clear();
			s_keysDown.Clear();
			s_nextTouches.Clear();
			s_nextKeys.Clear();
		}
	}
}
