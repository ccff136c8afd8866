// Stand-in for Unity's Application (engine not available here): an Android player whose data folder the run chooses.
// Its StreamingAssets are the game's folder named "StreamingAssets", if there is one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		English = 10,
		Russian = 30,
		Unknown = 42
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum StackTraceLogType
	{
		None,
		ScriptOnly,
		Full
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly Dictionary<LogType, StackTraceLogType> s_stackTraceTypes = new Dictionary<LogType, StackTraceLogType>();

		public static event LogCallback logMessageReceived;
		public static event Action quitting;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string unityVersion { get { return "2019.4.40f1"; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get { return "com.standin.game"; } }
		public static string persistentDataPath { get; private set; } = "";
		/// <summary>
		/// Unity gives a separate cache folder here; this stub returns the persistent data folder
		/// itself.
		/// </summary>
		public static string temporaryCachePath { get { return persistentDataPath; } }

		/// <summary>The game's folder named "StreamingAssets"; empty when there is none.</summary>
		public static string streamingAssetsPath { get; private set; } = "";

		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		/// <summary>
		/// In Unity this is read-only and reports the device's connection; here it can be set, and
		/// Reset puts it back to local area network.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The language of the machine's culture: English or Russian, else Unknown.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				// The invariant culture, whose two-letter name is "iv", counts as English; Unity
				// reads the device's language instead.
				return lang == "ru" ? SystemLanguage.Russian : lang == "en" || lang == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}

		/// <summary>Every URL the game asked to open, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();

		/// <summary>
		/// Unity opens the URL; this stub only records it.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); }

		public static void Quit()
		{
			if (EngineLoop.quitRequested) return;
			EngineLoop.quitRequested = true;
			EngineLoop.SendQuit();
			quitting?.Invoke();
			PlayerPrefs.Save();
		}

		public static StackTraceLogType GetStackTraceLogType(LogType type)
		{
			return s_stackTraceTypes.TryGetValue(type, out StackTraceLogType t) ? t : StackTraceLogType.ScriptOnly;
		}

		public static void SetStackTraceLogType(LogType type, StackTraceLogType stackTraceType) { s_stackTraceTypes[type] = stackTraceType; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset(string dataFolder, string gameRoot)
		{
			persistentDataPath = dataFolder;
			string[] found = gameRoot == null || !Directory.Exists(gameRoot) ? new string[0]
				: Directory.GetDirectories(gameRoot, "StreamingAssets", SearchOption.AllDirectories);
			streamingAssetsPath = found.FirstOrDefault(d => !d.Contains("/bin/") && !d.Contains("/obj/")) ?? "";
			openedUrls.Clear();
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
