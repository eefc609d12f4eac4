// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): hierarchy, local and world position/rotation/scale,
// point and direction conversions, Find by name or path; RectTransform anchors, pivot, size and rect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		// ---- hierarchy ----

		public Transform parent
		{
			get => m_parent;
			set => SetParent(value, true);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount => m_children.Count;

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}

		public void SetParent(Transform p) => SetParent(p, true);

		/// <summary>Re-parents; with worldPositionStays the world position, rotation and (approximately) scale are kept.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent))
				return;
			if (!ReferenceEquals(p, null) && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a transform a child of itself or of its own children.");
				return;
			}
			void Attach()
			{
				Detach();
				if (!ReferenceEquals(p, null) && !p.m_destroyed)
				{
					m_parent = p;
					p.m_children.Add(this);
				}
				else
					Engine.AddRoot(this);
			}
			if (worldPositionStays)
			{
				Vector3 wp = position;
				Quaternion wr = rotation;
				Vector3 ws = lossyScale;
				Attach();
				rotation = wr;
				position = wp;
				Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			else
				RectTransform.KeepAnchored(this, Attach);
			if (m_gameObject != null)
				Engine.RefreshActivation(m_gameObject);
		}

		internal void Detach()
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			else
				Engine.RemoveRoot(this);
			m_parent = null;
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		internal bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (ReferenceEquals(t, parent))
					return true;
			}
			return false;
		}

		/// <summary>A child by name, or a descendant by path "a/b" (inactive ones included).</summary>
		public Transform Find(string n)
		{
			if (n == null)
				return null;
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in cur.m_children)
				{
					if (!c.m_destroyed && c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				cur = next;
			}
			return cur;
		}

		public void SetAsLastSibling()
		{
			List<Transform> siblings = m_parent != null ? m_parent.m_children : Engine.Roots;
			siblings.Remove(this);
			siblings.Add(this);
		}

		/// <summary>
		/// Enumerates a snapshot of the children, so re-parenting or removing children inside the
		/// loop skips none; Unity's enumerator reads the live child list by index, so it can.
		/// </summary>
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		// ---- local values ----

		public Vector3 localPosition
		{
			get => m_localPosition;
			set => m_localPosition = value;
		}

		public Quaternion localRotation
		{
			get => m_localRotation;
			set => m_localRotation = value;
		}

		public Vector3 localScale
		{
			get => m_localScale;
			set => m_localScale = value;
		}

		public Vector3 localEulerAngles
		{
			get => m_localRotation.eulerAngles;
			set => m_localRotation = Quaternion.Euler(value);
		}

		// ---- world values ----

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		/// <summary>World scale as the product of the local scales up the hierarchy.</summary>
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 forward => rotation * Vector3.forward;

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null)
				p = m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		// ---- movement ----

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * q;
			else
				rotation = q * rotation;
		}
	}

	/// <summary>Position and size of a rectangle relative to its parent RectTransform's rect, by anchors and pivot.</summary>
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

		/// <summary>The parent's rect; an empty one at the origin when the parent is no RectTransform.</summary>
		Rect ParentRect => m_parent is RectTransform p ? p.rect : default(Rect);

		/// <summary>The point in the parent's local space that anchoredPosition is measured from.</summary>
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				float x0 = pr.xMin + pr.width * m_anchorMin.x, x1 = pr.xMin + pr.width * m_anchorMax.x;
				float y0 = pr.yMin + pr.height * m_anchorMin.y, y1 = pr.yMin + pr.height * m_anchorMax.y;
				return new Vector2(x0 + (x1 - x0) * m_pivot.x, y0 + (y1 - y0) * m_pivot.y);
			}
		}

		public Vector2 anchorMin
		{
			get => m_anchorMin;
			set => KeepAnchored(this, () => m_anchorMin = value);
		}

		public Vector2 anchorMax
		{
			get => m_anchorMax;
			set => KeepAnchored(this, () => m_anchorMax = value);
		}

		public Vector2 sizeDelta
		{
			get => m_sizeDelta;
			set => KeepAnchored(this, () => m_sizeDelta = value);
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 r = AnchorReference;
				return new Vector2(m_localPosition.x - r.x, m_localPosition.y - r.y);
			}
			set
			{
				Vector2 r = AnchorReference;
				m_localPosition = new Vector3(value.x + r.x, value.y + r.y, m_localPosition.z);
			}
		}

		/// <summary>The rectangle in this object's local space (pivot at the origin).</summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = pr.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
				float h = pr.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
				return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get
			{
				Vector2 a = anchoredPosition;
				return new Vector2(a.x - m_sizeDelta.x * m_pivot.x, a.y - m_sizeDelta.y * m_pivot.y);
			}
			set
			{
				Vector2 d = value - offsetMin;
				Vector2 a = anchoredPosition;
				sizeDelta = m_sizeDelta - d;
				anchoredPosition = new Vector2(a.x + d.x * (1f - m_pivot.x), a.y + d.y * (1f - m_pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				Vector2 a = anchoredPosition;
				return new Vector2(a.x + m_sizeDelta.x * (1f - m_pivot.x), a.y + m_sizeDelta.y * (1f - m_pivot.y));
			}
			set
			{
				Vector2 d = value - offsetMax;
				Vector2 a = anchoredPosition;
				sizeDelta = m_sizeDelta + d;
				anchoredPosition = new Vector2(a.x + d.x * m_pivot.x, a.y + d.y * m_pivot.y);
			}
		}

		/// <summary>Runs a change of this rect (size, anchors, pivot, parent) keeping the anchoredPosition of this and of every
		/// RectTransform below it, as the engine (which stores anchored positions) does.</summary>
		internal static void KeepAnchored(Transform top, Action change)
		{
			var saved = new List<(RectTransform, Vector2)>();
			Collect(top, saved);
			change();
			foreach ((RectTransform r, Vector2 a) in saved)
				r.anchoredPosition = a;
		}

		static void Collect(Transform t, List<(RectTransform, Vector2)> saved)
		{
			if (t is RectTransform r)
				saved.Add((r, r.anchoredPosition));
			foreach (Transform c in t.m_children)
				Collect(c, saved);
		}
	}

	/// <summary>
	/// Only a message constructor here, while Unity's UnityException also offers parameterless and
	/// inner-exception constructors.
	/// </summary>
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
