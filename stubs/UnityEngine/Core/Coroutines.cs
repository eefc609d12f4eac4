// Stand-in for the Unity engine's coroutine types (UnityEngine): Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction. The scheduling itself is in Engine.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	internal enum WaitKind { NextFrame, Seconds, EndOfFrame, Custom, Coroutine }

	/// <summary>A running coroutine: a stack of iterators (nested IEnumerators) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal WaitKind m_kind;
		internal object m_waitOn;
		internal float m_resumeAt;
		internal int m_yieldFrame;
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>Resumes at the end of the current frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A wait that lasts while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
}
