// Stand-in for Unity's Debug (engine not available here): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>The stand-in plays a development build.</summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored in this stub; in Unity it ties the message to that object
		/// in the editor's Console.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogAssertion(object message) { Write(LogType.Assert, message); }
		public static void LogException(Exception exception) { LogException(exception, null); }

		public static void LogException(Exception exception, Object context)
		{
			Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

		static void Write(LogType type, object message)
		{
			bool withStack = Application.GetStackTraceLogType(type) != StackTraceLogType.None;
			Emit(type, message == null ? "Null" : message.ToString(), withStack ? new System.Diagnostics.StackTrace(2, false).ToString() : "");
		}

		static void Emit(LogType type, string condition, string stackTrace)
		{
			Console.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.RaiseLog(condition, stackTrace, type);
		}
	}
}
