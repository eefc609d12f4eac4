// Stand-in for the Unity engine's script attributes (UnityEngine): SerializeField (read by Instantiate and JsonUtility),
// RequireComponent (read by AddComponent), and the inspector-only Header, HideInInspector, ExecuteInEditMode; and the engine's
// serialization rules that read them (one place for Instantiate, JsonUtility and AddComponent).
#pragma warning disable SYSLIB0050 // the engine's serialization rules read the [Serializable]/[NonSerialized] flags
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>Which fields and types of the project's scripts the engine serializes.</summary>
	internal static class Serialization
	{
		/// <summary>A public or [SerializeField] field that is neither [NonSerialized] nor readonly.</summary>
		internal static bool IsSerialized(FieldInfo f)
			=> !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

		/// <summary>Primitives, enums, strings, object references, the engine's own types (the stand-ins) and the project's
		/// [Serializable] classes and structs; one-dimensional arrays and List&lt;T&gt; of those.</summary>
		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition)
				return false;
			if (t.Assembly == typeof(Object).Assembly)
				return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.Name.Contains("<") && !(t.Namespace ?? "").StartsWith("System");
		}
	}

	/// <summary>AddComponent adds the required components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
