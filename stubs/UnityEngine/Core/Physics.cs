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
		static string[] s_names = Layers();

		/// <summary>The built-in layers 0..5 and the host's user layers from 8 on.</summary>
		internal static void SetUserLayers(string[] names) => s_names = Layers(names);

		static string[] Layers(params string[] user)
		{
			var names = new string[32];
			Array.Copy(s_builtin, names, s_builtin.Length);
			Array.Copy(user, 0, names, 8, Math.Min(user.Length, 32 - 8));
			return names;
		}

		/// <summary>The layer index of the name, or -1.</summary>
		public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(s_names, layerName);
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider => m_Collider;
		public Vector3 point => m_Point;
	}

	public abstract class Collider : Component
	{
		/// <summary>Distance along the (unit) ray to where it enters the collider, or false; a ray that starts inside
		/// the collider does not hit it, as in the engine.</summary>
		internal abstract bool Intersect(Ray ray, out float distance);
	}

	/// <summary>A box of the given size around the object's origin in its local space, turned and scaled with the object.</summary>
	public class BoxCollider : Collider
	{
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
			var local = new Ray(lo, t.InverseTransformPoint(ray.origin + ray.direction) - lo);
			distance = 0f;
			if (local.direction == Vector3.zero || !new Bounds(Vector3.zero, m_size).IntersectRay(local, out float ldist) || ldist <= 0f)
				return false;
			Vector3 worldHit = t.TransformPoint(lo + local.direction * ldist);
			distance = (worldHit - ray.origin).magnitude;
			return true;
		}
	}

	/// <summary>Treated as the object's bounds box: its Renderer's bounds, else a unit box scaled by the object.</summary>
	public class MeshCollider : Collider
	{
		Bounds Box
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

		internal override bool Intersect(Ray ray, out float distance) => Box.IntersectRay(ray, out distance) && distance > 0f;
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

		/// <summary>The nearest collider on an active object in the layer mask within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Object o in Engine.FindObjects(typeof(Collider), false))
			{
				var c = (Collider)o;
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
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
