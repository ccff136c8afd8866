/*
 * Static logging front end over Unity's Debug.Log, LogWarning and LogError. Each message is also
 * added to LogBuffer, which keeps the latest entries for GetBuffer. Methods marked
 * Conditional("LOG") are removed at any call site that doesn't define LOG, so both this file and
 * its callers need that symbol for those calls to run. The WitoutStack variants turn off Unity's
 * stack trace for their log type and restore it afterwards. Exceptions are passed to
 * ExceptionLogger, and those calls don't depend on LOG.
 */
#define LOG
using System;
using System.Diagnostics;
using NorleTia.ErrorHandling;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace NorleTia
{
	public static class Log
	{
		/// <summary>
		/// Returns the buffered entries, each followed by a newline; when reverse is true the
		/// newest entry comes first.
		/// </summary>
		public static string GetBuffer(bool reverse = false)
		{
			return LogBuffer.GetLog(reverse);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Write(string group, string format, params object[] args)
		{
			string message = string.Format(format, args);
			var log = GetHandler(group);
			// The thread tag goes between the group and the colon. For example, "[Net] #5:  text"
			// comes from thread 5, and "[Net]:  text" from thread 1.
			var res = string.Format("[{0}]{2}:  {1}", group, message, GetThreadTag());
			log(res);
			LogBuffer.AddStringLog(res);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Write(string group, string message)
		{
			var log = GetHandler(group);
			string s;
			// The formatted line is assigned to s inline, so the buffer stores exactly the text
			// that was logged.
			log(s = string.Format("[{0}]{2}:  {1}", group, message, GetThreadTag()));
			LogBuffer.AddStringLog(s);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Error(string message)
		{
			_error(message);
			// Unlike Write, this stores the raw message with no group or thread tag; the Warning
			// and Trace methods do the same.
			LogBuffer.AddStringLog(message);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void ErrorWitoutStack(string message)
		{
			// The current setting is saved first so the finally block can restore it even if
			// logging throws.
			var stackTrace = Application.GetStackTraceLogType(LogType.Error);
			try
			{
				Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.None);
				_error(message);
				LogBuffer.AddStringLog(message);
			}
			finally
			{
				Application.SetStackTraceLogType(LogType.Error, stackTrace);
			}
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Error(string format, params object[] args)
		{
			Error(string.Format(format, args));
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void ErrorWitoutStack(string format, params object[] args)
		{
			ErrorWitoutStack(string.Format(format, args));
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void WarningWitoutStack(string message)
		{
			// Same save, disable and restore pattern as ErrorWitoutStack, applied to warnings.
			var stackTrace = Application.GetStackTraceLogType(LogType.Warning);
			try
			{
				Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);
				_warning(message);
				LogBuffer.AddStringLog(message);
			}
			finally
			{
				Application.SetStackTraceLogType(LogType.Warning, stackTrace);
			}
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Warning(string message)
		{
			_warning(message);
			LogBuffer.AddStringLog(message);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void WarningIfFail(System.Func<bool> test, string format, params object[] args)
		{
			// The message is formatted before test runs, so formatting happens, and any format
			// error is thrown, even when the test passes.
			WarningIfFail(test, string.Format(format, args));
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void WarningIfFail(System.Func<bool> test, string message)
		{
			// A warning is logged only when test returns false.
			if (test())
				return;
			_warning(message);
			LogBuffer.AddStringLog(message);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Warning(string format, params object[] args)
		{
			Warning(string.Format(format, args));
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void WarningWitoutStack(string format, params object[] args)
		{
			WarningWitoutStack(string.Format(format, args));
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Trace(string message)
		{
			_trace(message);
			LogBuffer.AddStringLog(message);
		}

		[Conditional("LOG"), DebuggerHidden, DebuggerStepThrough]
		public static void Trace(string format, params object[] args)
		{
			Trace(string.Format(format, args));
		}

		[DebuggerHidden, DebuggerStepThrough]
		public static void WriteException(Exception e, bool sendLocalState = false)
		{
			// Not conditional on LOG, so exceptions reach ExceptionLogger in every build.
			ExceptionLogger.Log(e, sendLocalState);
		}

		[DebuggerHidden, DebuggerStepThrough]
		public static void InitExceptionLogger(Action<Exception, bool> logger)
		{
			// Passes the callback to ExceptionLogger.Initialize; the bool it receives is the
			// sendLocalState flag from WriteException.
			ExceptionLogger.Initialize(logger);
		}

		/// <summary>
		/// _trace and _log both point to Debug.Log; they differ only in which group names select
		/// them in GetHandler.
		/// </summary>
		private static readonly Action<string> _trace = Debug.Log,
			_log = Debug.Log,
			_warning = Debug.LogWarning,
			_error = Debug.LogError;

		/// <summary>
		/// Runs before the first use of Log. It turns off stack traces for plain Log-type messages
		/// for the whole application, then records two startup lines.
		/// </summary>
		static Log()
		{
			Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
			Trace("NorleTia log started.");
			Trace("Application.persistentDataPath: '{0}'", Application.persistentDataPath);
		}

		/// <summary>
		/// Matching is exact and case-sensitive. "Warning", "Error" and "Trace" select their
		/// handlers, and any other group, such as "warning", falls back to Debug.Log.
		/// </summary>
		private static Action<string> GetHandler([NotNull] string group)
		{
			switch (group)
			{
				case "Warning":
					return _warning;
				case "Error":
					return _error;
				case "Trace":
					return _trace;
				default:
					return _log;
			}
		}

		private static string GetThreadTag()
		{
			int threadId = Platform.currentManagedThreadId;
			// Only thread id 1 gets an empty tag; any other id becomes " #" plus the id, for
			// example " #7".
			if (threadId != 1)
			{
				return " #" + threadId;
			}
			else
				return string.Empty;
		}

	}
}
