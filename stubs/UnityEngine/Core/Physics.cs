// Stand-in for the Unity engine's Physics, RaycastHit, Collider, BoxCollider, MeshCollider, Rigidbody, ForceMode and LayerMask
// (UnityEngine): ray casts against box colliders (oriented, in the object's space) and mesh colliders (the object's bounds box);
// layer names come from EngineHost.SetLayers. Rigidbody turns with its angular velocity in the fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		internal static readonly string[] s_names = new string[32];

		/// <summary>The built-in layers 0..5 and the host's user layers from 8 on.</summary>
		internal static void SetUserLayers(string[] names)
		{
			Array.Clear(s_names, 0, s_names.Length);
			Array.Copy(s_builtin, s_names, s_builtin.Length);
			for (int i = 0; i < names.Length && 8 + i < 32; i++)
				s_names[8 + i] = names[i];
		}

		static LayerMask()
		{
			if (s_names[0] == null)
				Array.Copy(s_builtin, s_names, s_builtin.Length);
		}

		/// <summary>The layer index of the name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
			{
				if (s_names[i] != null && s_names[i] == layerName)
					return i;
			}
			return -1;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider => m_Collider;
		public Vector3 point => m_Point;
	}

	public class Collider : Component
	{
		internal bool m_enabled = true;

		/// <summary>Distance along the (unit) ray to the first hit, or false.</summary>
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		/// <summary>World-space axis-aligned box of the collider.</summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		protected internal override string EngineState() => m_enabled ? null : "disabled";
	}

	/// <summary>A box in the object's local space (center, size), turned and scaled with the object.</summary>
	public class BoxCollider : Collider
	{
		internal Vector3 m_center = Vector3.zero;
		internal Vector3 m_size = Vector3.one;

		public Vector3 size
		{
			get => m_size;
			set => m_size = value;
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(ray.origin);
			Vector3 ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
			var box = new Bounds(m_center, m_size);
			distance = 0f;
			if (ld.sqrMagnitude <= 0f || !box.IntersectRay(new Ray(lo, ld), out float ldist))
				return false;
			Vector3 localHit = lo + ld.normalized * ldist;
			Vector3 worldHit = t.TransformPoint(localHit);
			distance = (worldHit - ray.origin).magnitude;
			return true;
		}
	}

	/// <summary>Treated as the object's bounds box: its Renderer's bounds, else a unit box scaled by the object.</summary>
	public class MeshCollider : Collider
	{
		public override Bounds bounds
		{
			get
			{
				Renderer r = GetComponent<Renderer>();
				if (r != null)
					return r.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			return bounds.IntersectRay(ray, out distance);
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	/// <summary>Only rotation: torque changes the angular velocity (clamped to maxAngularVelocity, rad/s), which turns the
	/// object in each fixed step; no forces, gravity or collisions.</summary>
	public class Rigidbody : Component
	{
		const float Mass = 1f;
		const float AngularDrag = 0.05f;

		public float maxAngularVelocity { get; set; } = 7f;
		public Vector3 angularVelocity { get; set; }

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			Vector3 t = transform.rotation * torque;
			Vector3 dv;
			switch (mode)
			{
				case ForceMode.Force: dv = t * (Time.fixedDeltaTime / Mass); break;
				case ForceMode.Acceleration: dv = t * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: dv = t / Mass; break;
				default: dv = t; break;
			}
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + dv, maxAngularVelocity);
		}

		internal void FixedStep(float dt)
		{
			angularVelocity = Vector3.ClampMagnitude(angularVelocity * Math.Max(0f, 1f - AngularDrag * dt), maxAngularVelocity);
			float w = angularVelocity.magnitude;
			if (w > 0f)
				transform.rotation = Quaternion.AngleAxis(w * dt * 180f / (float)Math.PI, angularVelocity / w) * transform.rotation;
		}

		protected internal override string EngineState() => "angularVelocity=" + angularVelocity;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		/// <summary>The nearest enabled collider on an active object in the layer mask within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Object o in Engine.FindObjects(typeof(Collider), false))
			{
				var c = (Collider)o;
				if (!c.m_enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (!c.Intersect(ray, out float d) || d > maxDistance)
					continue;
				if (!found || d < hitInfo.m_Distance)
				{
					found = true;
					hitInfo = new RaycastHit { m_Collider = c, m_Distance = d, m_Point = ray.origin + ray.direction * d };
				}
			}
			return found;
		}

		internal static void FixedStep(float dt)
		{
			foreach (Object o in Engine.FindObjects(typeof(Rigidbody), false))
				((Rigidbody)o).FixedStep(dt);
		}
	}
}
