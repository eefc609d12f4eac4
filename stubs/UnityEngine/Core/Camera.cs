// Stand-in for the Unity engine's Camera (UnityEngine): perspective and orthographic projection from the camera's transform
// (looking along its forward axis) over the whole screen (Screen.width x Screen.height).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal float m_fieldOfView = 60f;
		internal bool m_orthographic;
		internal float m_orthographicSize = 5f;
		internal float m_nearClipPlane = 0.3f;
		internal float m_aspect = -1f;

		/// <summary>The enabled cameras on active objects.</summary>
		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (Object o in Engine.FindObjects(typeof(Camera), false))
				{
					var c = (Camera)o;
					if (c.enabled)
						list.Add(c);
				}
				return list.ToArray();
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get => m_fieldOfView;
			set => m_fieldOfView = value;
		}

		public bool orthographic
		{
			get => m_orthographic;
			set => m_orthographic = value;
		}

		/// <summary>Half the vertical size of the view in world units.</summary>
		public float orthographicSize
		{
			get => m_orthographicSize;
			set => m_orthographicSize = value;
		}

		/// <summary>Width / height: the screen's unless set.</summary>
		public float aspect
		{
			get => m_aspect > 0f ? m_aspect : (float)Screen.width / Math.Max(1, Screen.height);
			set => m_aspect = value;
		}

		/// <summary>Half extents of the view at distance 1 (perspective) or in world units (orthographic).</summary>
		Vector2 HalfExtents()
		{
			if (m_orthographic)
				return new Vector2(m_orthographicSize * aspect, m_orthographicSize);
			float h = (float)Math.Tan(m_fieldOfView * 0.5 * Math.PI / 180.0);
			return new Vector2(h * aspect, h);
		}

		/// <summary>Camera-space point (x right, y up, z forward) of a viewport point (0..1, z = distance along forward).</summary>
		Vector3 ViewportToCamera(Vector3 v)
		{
			Vector2 he = HalfExtents();
			float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
			if (m_orthographic)
				return new Vector3(nx * he.x, ny * he.y, v.z);
			return new Vector3(nx * he.x * v.z, ny * he.y * v.z, v.z);
		}

		Vector3 CameraToViewport(Vector3 c)
		{
			Vector2 he = HalfExtents();
			if (m_orthographic)
				return new Vector3((c.x / he.x + 1f) * 0.5f, (c.y / he.y + 1f) * 0.5f, c.z);
			if (c.z == 0f)
				return new Vector3(0.5f, 0.5f, 0f);
			return new Vector3((c.x / (he.x * c.z) + 1f) * 0.5f, (c.y / (he.y * c.z) + 1f) * 0.5f, c.z);
		}

		Vector3 CameraToWorld(Vector3 c)
		{
			Transform t = transform;
			return t.position + t.rotation * c;
		}

		Vector3 WorldToCamera(Vector3 w)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (w - t.position);
		}

		static Vector3 ScreenToViewport(Vector3 s) => new Vector3(s.x / Math.Max(1, Screen.width), s.y / Math.Max(1, Screen.height), s.z);

		static Vector3 ViewportToScreen(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);

		public Vector3 ViewportToWorldPoint(Vector3 position) => CameraToWorld(ViewportToCamera(position));

		Vector3 WorldToViewportPoint(Vector3 position) => CameraToViewport(WorldToCamera(position));

		/// <summary>The world point at screen pixel (x, y) and distance z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

		/// <summary>Screen pixel of a world point; z is its distance along the camera's forward axis.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreen(WorldToViewportPoint(position));

		/// <summary>A ray from the near plane through the viewport point.</summary>
		Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 v = new Vector3(position.x, position.y, m_nearClipPlane);
			Vector3 origin = ViewportToWorldPoint(v);
			Vector3 dir = m_orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		/// <summary>A ray from the near plane through the screen pixel (x, y).</summary>
		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewport(position));

		protected internal override string EngineState()
			=> m_orthographic ? "orthographic size=" + m_orthographicSize : "perspective fov=" + m_fieldOfView;
	}
}
