// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJNIHelper; there is
// no Android and no Java here): every call into Java is recorded in AndroidJavaObject.calls and answers the default value
// of the asked type (null for objects and strings, 0, false), but for an object-typed static field, which gives a reference
// to that Java object whose calls are recorded too. No Java code runs, so a runnable handed to Java never runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>
		/// Every call into Java, in order: the Java class, the bridge call ("new", "Call", "CallStatic", "GetStatic"),
		/// the Java member ("&lt;init&gt;" for a constructor) and the arguments.
		/// </summary>
		public static readonly List<(string className, string call, string member, object[] args)> calls =
			new List<(string className, string call, string member, object[] args)>();

		readonly string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			Record("new", "<init>", args);
		}

		private protected AndroidJavaObject(bool isClass, string className)
		{
			_className = className;
		}

		public void Call(string methodName, params object[] args) { Record("Call", methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			Record("Call", methodName, args);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) { Record("CallStatic", methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Record("CallStatic", methodName, args);
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			Record("GetStatic", fieldName, new object[0]);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(false, _className + "." + fieldName);
			return default(T);
		}

		/// <summary>Releases the Java reference; there is none here.</summary>
		public void Dispose()
		{
		}

		void Record(string call, string member, object[] args)
		{
			lock (calls) calls.Add((_className, call, member, args == null ? new object[0] : (object[])args.Clone()));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>A reference to a Java class: finding it is no call, so nothing is recorded.</summary>
		public AndroidJavaClass(string className) : base(true, className)
		{
		}
	}
}
