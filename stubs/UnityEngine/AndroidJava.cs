// Stand-in for the Unity engine's Java bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass): a Java class name
// maps to the C# class under stubs/Android whose full name is the Java name (package = namespace, '$' = nested class);
// methods and fields are reached by reflection. A missing class, method or field throws, as a failed JNI lookup does.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		const BindingFlags StaticMembers = BindingFlags.Public | BindingFlags.Static;

		readonly Type javaClass;

		/// <summary>new ClassName(args): runs the matching constructor of the mapped class (the instance is not kept:
		/// the scripts call only static members).</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			javaClass = FindClass(className);
			args = args ?? new object[0];
			foreach (ConstructorInfo ctor in javaClass.GetConstructors())
			{
				if (Matches(ctor.GetParameters(), args))
				{
					ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
			throw new Exception("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + args.Length + " argument(s)");
		}

		// For AndroidJavaClass: the class itself, no instance.
		protected AndroidJavaObject(Type javaClass)
		{
			this.javaClass = javaClass;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			InvokeStatic(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)Convert(InvokeStatic(methodName, args), typeof(T));
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo field = javaClass.GetField(fieldName, StaticMembers);
			if (field != null)
			{
				return (T)Convert(field.GetValue(null), typeof(T));
			}
			throw new Exception("java.lang.NoSuchFieldError: " + JavaName(javaClass) + "." + fieldName);
		}

		object InvokeStatic(string methodName, object[] args)
		{
			args = args ?? new object[0];
			foreach (MethodInfo method in javaClass.GetMethods(StaticMembers))
			{
				if (method.Name == methodName && Matches(method.GetParameters(), args))
				{
					return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " of " + JavaName(javaClass) + " takes " + args.Length + " argument(s) of these types");
		}

		protected static Type FindClass(string className)
		{
			Type type = string.IsNullOrEmpty(className) ? null : typeof(AndroidJavaObject).Assembly.GetType(className.Replace('/', '.').Replace('$', '+'));
			if (type == null)
			{
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
			return type;
		}

		static string JavaName(Type type)
		{
			return type.FullName.Replace('+', '$');
		}

		static bool Matches(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length)
			{
				return false;
			}
			for (int i = 0; i < args.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i]))
				{
					return false;
				}
			}
			return true;
		}

		static object Convert(object value, Type target)
		{
			if (value == null || target.IsInstanceOfType(value))
			{
				return value;
			}
			return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className))
		{
		}
	}
}
