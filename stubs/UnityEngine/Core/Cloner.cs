// Stand-in for the Unity engine's object cloning behind Object.Instantiate (UnityEngine, internal): deep copy of a hierarchy.
// Project scripts keep their public and [SerializeField] fields; stand-in classes (this assembly) keep all instance fields.
// References to objects inside the copied hierarchy point at the copies; arrays, List<T>, [Serializable] classes and this
// assembly's plain classes are copied deeply; delegates aimed at copied objects are re-aimed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>A copy under parent (local values kept) or at the root; with position it is placed there with rotation,
		/// else at the root it keeps the original's world position and rotation.</summary>
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component comp)
			{
				GameObject go = (GameObject)Instantiate(comp.gameObject, parent, position, rotation);
				int index = comp.gameObject.m_components.IndexOf(comp);
				return go.m_components[index];
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject src))
			{
				var copy = (Object)CopyObject(original, map);
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}

			var objects = Engine.Subtree(src);
			// 1. empty copies of every object and component
			foreach (GameObject g in objects)
			{
				var cg = new GameObject(true);
				map[g] = cg;
				foreach (Component c in g.m_components)
					map[c] = New(c.GetType());
			}
			// 2. fields
			foreach (GameObject g in objects)
			{
				CopyFields(g, map[g], map);
				foreach (Component c in g.m_components)
					CopyFields(c, map[c], map);
			}
			var root = (GameObject)map[src];
			root.m_name = src.m_name + "(Clone)";
			Transform rt = root.m_transform;
			rt.m_parent = null;
			// 3. register (outside of the scene's activation until placed)
			Engine.s_deferDepth++;
			try
			{
				foreach (GameObject g in objects)
				{
					var cg = (GameObject)map[g];
					Engine.Register(cg);
					foreach (Component c in cg.m_components)
						Engine.RegisterComponent(c);
				}
				if (!Object.IsNull(parent))
				{
					Engine.RemoveRoot(rt);
					rt.m_parent = parent;
					parent.m_children.Add(rt);
					if (!position.HasValue)
					{
						// the engine keeps the anchored positions of rect transforms placed under a new parent
						foreach (GameObject g in objects)
						{
							if (g.m_transform is RectTransform sr && map[sr] is RectTransform cr)
								cr.anchoredPosition = sr.anchoredPosition;
						}
					}
				}
				if (position.HasValue)
				{
					rt.position = position.Value;
					rt.rotation = rotation ?? Quaternion.identity;
				}
				else if (Object.IsNull(parent))
				{
					// keeps the original's world position and rotation
					rt.position = src.m_transform.position;
					rt.rotation = src.m_transform.rotation;
				}
			}
			finally
			{
				Engine.s_deferDepth--;
			}
			// 4. Awake / OnEnable
			Engine.RefreshActivation(root);
			return root;
		}

		static object New(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null && !t.IsAbstract)
			{
				try
				{
					return ctor.Invoke(null);
				}
				catch (TargetInvocationException)
				{
				}
			}
			object o = RuntimeHelpers.GetUninitializedObject(t);
			if (o is Object uo)
				uo.m_instanceId = Object.NextInstanceId();
			return o;
		}

		static bool IsStubType(Type t) => t.Assembly == s_stubs;

		/// <summary>The fields Instantiate copies for this type (see the file comment).</summary>
		static FieldInfo[] FieldsOf(Type type)
		{
			if (s_fields.TryGetValue(type, out FieldInfo[] fs))
				return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetCustomAttribute<NoCloneAttribute>() != null)
						continue;
					if (IsStubType(t) || (Serialization.IsSerialized(f) && Serialization.IsSerializable(f.FieldType)))
						list.Add(f);
				}
			}
			fs = list.ToArray();
			s_fields[type] = fs;
			return fs;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in FieldsOf(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyObject(object src, Dictionary<object, object> map)
		{
			object dst = New(src.GetType());
			map[src] = dst;
			CopyFields(src, dst, map);
			return dst;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsPointer)
				return v;
			if (map.TryGetValue(v, out object mapped))
				return mapped;
			if (v is Object)
				return v;
			if (v is Delegate d)
				return CopyDelegate(d, map);
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsValueType)
			{
				if (!HasReferences(t))
					return v;
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in FieldsOf(t))
					f.SetValue(boxed, CopyValue(f.GetValue(v), map));
				return boxed;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (object e in (IList)v)
					list.Add(CopyValue(e, map));
				return list;
			}
			if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in dict)
					nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return nd;
			}
			if (Serialization.IsSerializable(t))
				return CopyObject(v, map);
			return v;
		}

		static readonly Dictionary<Type, bool> s_hasRefs = new Dictionary<Type, bool>();

		static bool HasReferences(Type t)
		{
			if (s_hasRefs.TryGetValue(t, out bool r))
				return r;
			s_hasRefs[t] = false;
			r = false;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type ft = f.FieldType;
				if (!ft.IsValueType || (!ft.IsPrimitive && !ft.IsEnum && ft != t && HasReferences(ft)))
				{
					r = true;
					break;
				}
			}
			s_hasRefs[t] = r;
			return r;
		}

		static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate[] parts = d.GetInvocationList();
			Delegate result = null;
			foreach (Delegate p in parts)
			{
				Delegate np = p;
				if (p.Target != null && map.TryGetValue(p.Target, out object target))
					np = Delegate.CreateDelegate(p.GetType(), target, p.Method);
				result = Delegate.Combine(result, np);
			}
			return result;
		}
	}
}
