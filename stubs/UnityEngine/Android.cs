// Part of a plain stand-in of the Unity engine: AndroidJavaObject/AndroidJavaClass, dispatched to registered stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, object> s_StandIns = new Dictionary<string, object>();

		internal string m_ClassName;
		internal object m_Target;

		// Stand-in only: calls on the Java class of that name go to target (an object, or a Type for
		// its static members); a name without a package stands for that class in any package.
		public static void RegisterStandIn(string javaClassName, object target)
		{
			s_StandIns[javaClassName] = target;
		}

		// Stand-in only.
		public static void ClearStandIns()
		{
			s_StandIns.Clear();
		}

		internal AndroidJavaObject() {}

		internal AndroidJavaObject(object target) { m_Target = target; }

		object Target()
		{
			object t;
			if (m_Target != null) return m_Target;
			if (m_ClassName != null && s_StandIns.TryGetValue(m_ClassName, out t)) return t;
			if (m_ClassName != null && s_StandIns.TryGetValue(m_ClassName.Substring(m_ClassName.LastIndexOf('.') + 1), out t)) return t;
			return null;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Call(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Convert<T>(Call(methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			return Convert<T>(Read(fieldName));
		}

		public T Get<T>(string fieldName)
		{
			return Convert<T>(Read(fieldName));
		}

		/// <summary>
		/// Dispose does nothing in this stub, while Unity's releases the Java reference the object
		/// holds.
		/// </summary>
		public void Dispose() {}

		object Call(string name, object[] args)
		{
			object target = Target();
			if (target == null) return null;
			if (args == null) args = new object[0];
			Type type = target as Type ?? target.GetType();
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				object[] conv;
				if (m.Name != name || !Fit(m.GetParameters(), args, out conv)) continue;
				try
				{
					return m.Invoke(m.IsStatic ? null : target, conv);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			return null;
		}

		object Read(string name)
		{
			object target = Target();
			if (target == null) return null;
			Type type = target as Type ?? target.GetType();
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
			FieldInfo f = type.GetField(name, flags);
			if (f != null) return f.GetValue(f.IsStatic ? null : target);
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null && p.GetIndexParameters().Length == 0 && p.CanRead)
				return p.GetValue(p.GetGetMethod().IsStatic ? null : target);
			return null;
		}

		static bool Fit(ParameterInfo[] ps, object[] args, out object[] conv)
		{
			conv = null;
			if (ps.Length != args.Length) return false;
			object[] c = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				object a = args[i];
				AndroidJavaObject j = a as AndroidJavaObject;
				if (j != null && !typeof(AndroidJavaObject).IsAssignableFrom(pt)) a = j.Target();
				if (a == null ? pt.IsValueType : !pt.IsInstanceOfType(a)) return false;
				c[i] = a;
			}
			conv = c;
			return true;
		}

		static T Convert<T>(object result)
		{
			if (result == null) return default(T);
			if (result is T) return (T)result;
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(result);
			if (typeof(T) == typeof(string)) return (T)(object)result.ToString();
			try
			{
				return (T)System.Convert.ChangeType(result, typeof(T));
			}
			catch (Exception)
			{
				return default(T);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_ClassName = className;
		}
	}
}
