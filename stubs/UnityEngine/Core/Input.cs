// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (UnityEngine): the state of the current frame, fed by
// EngineHost's injection (touches, mouse, keys). As on a device, the first touch is mirrored to mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	public static class Input
	{
		// state of the current frame
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mousePosition;
		static readonly bool[] s_mouseHeld = new bool[3];
		static readonly bool[] s_mouseDown = new bool[3];
		static readonly bool[] s_mouseUp = new bool[3];
		static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

		// injected for the next frame
		static readonly List<Touch> s_nextTouches = new List<Touch>();
		static readonly List<(int button, bool down, Vector2 pos)> s_nextMouse = new List<(int, bool, Vector2)>();
		static Vector2? s_nextMousePosition;
		static readonly List<KeyCode> s_nextKeys = new List<KeyCode>();
		static readonly HashSet<KeyCode> s_releaseNext = new HashSet<KeyCode>();
		static readonly Dictionary<int, Vector2> s_lastTouchPos = new Dictionary<int, Vector2>();

		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static int touchCount => s_touches.Length;
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length)
				throw new UnityException("Index out of bounds.");
			return s_touches[index];
		}

		public static Vector3 mousePosition => s_mousePosition;

		public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_mouseHeld[button];
		public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_mouseDown[button];
		public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_mouseUp[button];

		public static bool GetKey(KeyCode key) => s_keysHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key) && !(key == KeyCode.Escape && s_backKeyTaken);

		// A shown native view (the web view) takes the back key, as on a device: the scripts don't see that Escape.
		internal static readonly HashSet<Object> s_backKeyTakers = new HashSet<Object>();
		static bool s_backKeyTaken;
		internal static bool BackKeyDown => s_keysDown.Contains(KeyCode.Escape);
		public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);

		// ---- host side ----

		internal static void InjectTouch(int fingerId, TouchPhase phase, Vector2 position)
		{
			s_nextTouches.RemoveAll(t => t.fingerId == fingerId);
			s_nextTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
		}

		internal static void InjectMouse(int button, bool down, Vector2 position) => s_nextMouse.Add((button, down, position));

		internal static void InjectMousePosition(Vector2 position) => s_nextMousePosition = position;

		internal static void InjectKey(KeyCode key) => s_nextKeys.Add(key);

		internal static void BeginFrame()
		{
			var touches = new List<Touch>();
			foreach (Touch t in s_nextTouches)
			{
				Touch x = t;
				if (t.phase != TouchPhase.Began && s_lastTouchPos.TryGetValue(t.fingerId, out Vector2 last))
					x.deltaPosition = t.position - last;
				s_lastTouchPos[t.fingerId] = t.position;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					s_lastTouchPos.Remove(t.fingerId);
				touches.Add(x);
			}
			s_nextTouches.Clear();
			s_touches = touches.ToArray();

			for (int i = 0; i < 3; i++)
				s_mouseDown[i] = s_mouseUp[i] = false;
			if (s_nextMousePosition.HasValue)
				s_mousePosition = s_nextMousePosition.Value;
			s_nextMousePosition = null;
			if (s_nextMouse.Count > 0)
			{
				foreach (var m in s_nextMouse)
				{
					s_mousePosition = m.pos;
					if (m.button < 0 || m.button > 2)
						continue;
					if (m.down)
					{
						s_mouseDown[m.button] = true;
						s_mouseHeld[m.button] = true;
					}
					else
					{
						s_mouseUp[m.button] = true;
						s_mouseHeld[m.button] = false;
					}
				}
				s_nextMouse.Clear();
			}
			else if (s_touches.Length > 0)
			{
				// Touches drive mouse button 0 like a device does.
				Touch first = s_touches[0];
				s_mousePosition = first.position;
				if (first.phase == TouchPhase.Began)
				{
					s_mouseDown[0] = true;
					s_mouseHeld[0] = true;
				}
				else if (first.phase == TouchPhase.Ended || first.phase == TouchPhase.Canceled)
				{
					s_mouseUp[0] = true;
					s_mouseHeld[0] = false;
				}
			}

			s_keysDown.Clear();
			s_keysUp.Clear();
			s_backKeyTakers.RemoveWhere(v => v == null);
			s_backKeyTaken = s_backKeyTakers.Count > 0;
			foreach (KeyCode k in s_releaseNext)
			{
				if (!s_nextKeys.Contains(k))
				{
					s_keysHeld.Remove(k);
					s_keysUp.Add(k);
				}
			}
			s_releaseNext.Clear();
			foreach (KeyCode k in s_nextKeys)
			{
				s_keysDown.Add(k);
				s_keysHeld.Add(k);
				s_releaseNext.Add(k);
			}
			s_nextKeys.Clear();
		}

		internal static void Reset()
		{
			s_touches = new Touch[0];
			s_mousePosition = Vector3.zero;
			for (int i = 0; i < 3; i++)
				s_mouseHeld[i] = s_mouseDown[i] = s_mouseUp[i] = false;
			s_keysHeld.Clear();
			s_backKeyTakers.Clear();
			s_keysDown.Clear();
			s_keysUp.Clear();
			s_nextTouches.Clear();
			s_nextMouse.Clear();
			s_nextMousePosition = null;
			s_nextKeys.Clear();
			s_releaseNext.Clear();
			s_lastTouchPos.Clear();
		}
	}
}
