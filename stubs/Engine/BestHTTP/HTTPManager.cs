// Stand-in for BestHTTP's HTTPManager and its logger (BestHTTP not available here). Setup has nothing to set up: the
// engine loop (EngineLoop.Post) plays the part of BestHTTP's HTTPUpdateDelegator, which delivers results on Unity's main
// thread. The logger only has its level: the stand-in writes what BestHTTP would log (an error nobody handles, a message
// sent on a closed WebSocket) to Debug when its level is at or above Logger.Level.
using BestHTTP.Logger;
using UnityEngine;

namespace BestHTTP
{
	public static class HTTPManager
	{
		static readonly ILogger s_logger = new DefaultLogger();

		public static ILogger Logger { get { return s_logger; } }

		/// <summary>BestHTTP's one-time setup; nothing to do here, and calling it again is harmless.</summary>
		public static void Setup()
		{
		}

		internal static void Log(Loglevels level, string division, string text)
		{
			if (level < s_logger.Level) return;
			string line = "[BestHTTP] " + division + ": " + text;
			if (level >= Loglevels.Error) Debug.LogError(line);
			else if (level == Loglevels.Warning) Debug.LogWarning(line);
			else Debug.Log(line);
		}
	}
}

namespace BestHTTP.Logger
{
	public enum Loglevels : byte
	{
		All,
		Information,
		Warning,
		Error,
		Exception,
		None
	}

	public interface ILogger
	{
		Loglevels Level { get; set; }
	}

	sealed class DefaultLogger : ILogger
	{
		/// <summary>BestHTTP's default: Warning in a debug build (which the stand-in always is), else Error.</summary>
		public Loglevels Level { get; set; } = Debug.isDebugBuild ? Loglevels.Warning : Loglevels.Error;
	}
}
