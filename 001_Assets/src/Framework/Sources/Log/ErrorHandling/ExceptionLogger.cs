/*
 * Forwards important Unity log messages to an exception sender, and buffers explicitly logged
 * exceptions until a logger delegate is installed. The constructor subscribes to
 * Application.logMessageReceived, and Dispose unsubscribes. Each received message passes through
 * three steps. IsLogMessageImportant filters by log type and the optional warning filter.
 * CanBeOmmitted rate-limits repeats through an EventThinner keyed by a hash of the stack trace or
 * message. SendError builds a dictionary of device, scene, version and log data for the sender.
 * The static Log and Initialize pair is separate from this path and shares no state with
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using NorleTia;
using NorleTia.ErrorHandling;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorleTia.ErrorHandling
{
	public class ExceptionLogger : IDisposable
	{
		/// <summary>
		/// Holds exceptions logged before a logger exists; they are replayed in order and cleared
		/// once a non-null logger arrives.
		/// </summary>
		private static readonly List<Exception> PendedExceptions = new List<Exception>();
		private static Action<Exception, bool> _logger;

		private readonly string _gameVersion;
		private readonly IExceptionSender _sender;
		private readonly EventThinner<uint> _thinner;
		private ILogFilter _logFilter;

		public ExceptionLogger([NotNull] IExceptionSender sender, string gameVersion, int maxSameExceptionCountInPeriod, int sameExceptionPeriod, ILogFilter logFilter = null)
		{
			if (sender == null)
			{
				throw new ArgumentNullException("sender");
			}

			_sender = sender;
			// The period is taken as seconds by the thinner.
			_thinner = new EventThinner<uint>(maxSameExceptionCountInPeriod, sameExceptionPeriod);
			_gameVersion = gameVersion;
			_logFilter = logFilter;

			Application.logMessageReceived += OnLogMessageReceived;
		}

		public static readonly string SupportedAlphaTextures;

		/// <summary>
		/// Lists the given formats the device supports, comma-separated, such as "RGBA32,
		/// ETC2_RGBA8"; returns an empty string when none are supported.
		/// </summary>
		private static string GetSupportedTextures(params TextureFormat[] interestingFormats)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var format in interestingFormats.Where(SystemInfo.SupportsTextureFormat))
			{
				if (sb.Length != 0)
				{
					sb.Append(", ");
				}

				sb.Append(format);
			}

			return sb.ToString();
		}


		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLogMessageReceived;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static void Initialize(Action<Exception, bool> logger)
		{
			_logger = logger;
			// A null logger only clears the delegate; pending exceptions stay queued for a later
			// call.
			if (_logger == null)
			{
				return;
			}

			// Pending exceptions are replayed with sendLocalState false, whatever the original Log
			// call requested.
			PendedExceptions.ForEach(x => _logger(x, false));
			PendedExceptions.Clear();
		}

		public static void Log(Exception e, bool sendLocalState = false)
		{
			if (_logger != null)
			{
				_logger(e, sendLocalState);
			}
			else
			{
				PendedExceptions.Add(e);
			}
		}

		private static uint CalcThinnerTag(string message, string stackTrace, LogType type)
		{
			// The stack trace is preferred, so the same error from one call site shares a tag even
			// when its message varies. If there is no stack trace, the message is used, and
			// failing that, the log type alone.
			if (!stackTrace.IsNullOrEmpty())
			{
				return JenkinsHash.Generate(stackTrace);
			}

			if (!message.IsNullOrEmpty())
			{
				return JenkinsHash.Generate(message);
			}

			return (uint) type.GetHashCode();
		}

		public void SetLogFilter(ILogFilter lf)
		{
			_logFilter = lf;
		}

		protected virtual void SendError(string message, string stackTrace, LogType type)
		{
			_sender.SendException(CreateErrorData(message, stackTrace, type));
		}

		protected virtual bool CanBeOmmitted(string message, string stackTrace, LogType type)
		{
			var tag = CalcThinnerTag(message, stackTrace, type);
			// Every call counts as an occurrence, so this registers the event as well as testing
			// it.
			return _thinner.IsShouldBeOmitted(tag);
		}

		protected virtual Dictionary<string, object> CreateErrorData(string message, string stackTrace, LogType type)
		{
			Scene activeScene = SceneManager.GetActiveScene();
			string sceneName = activeScene.name;
			var data = new Dictionary<string, object>
			{
				{"clientUtcUnixTime", TimeUtils.GetTimeStampAsLong()},
				{"deviceId", DeviceId.id},
				{"currentSceneName", sceneName},
				{"supportedAlphaTextures", SupportedAlphaTextures},
				{"deviceModel", SystemInfo.deviceModel},
				{"deviceName", SystemInfo.deviceName},
				{"deviceType", SystemInfo.deviceType.ToString()},
				{"graphicsDeviceName", SystemInfo.graphicsDeviceName},
				{"graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor},
				{"graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion},
				{"graphicsMemorySize", SystemInfo.graphicsMemorySize},
				{"operatingSystem", SystemInfo.operatingSystem},
				{"platform", Application.platform.ToString()},
				{"unityVersion", Application.unityVersion},
				{"graphicsShaderLevel", SystemInfo.graphicsShaderLevel},
				{"maxTextureSize", SystemInfo.maxTextureSize},
				{"npotSupport", SystemInfo.npotSupport != NPOTSupport.None},
				{"processorCount", SystemInfo.processorCount},
				{"processorType", SystemInfo.processorType},
				{"supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount},
				{"supports3DTextures", SystemInfo.supports3DTextures},
				{"systemMemorySize", SystemInfo.systemMemorySize},

				{"version_apk", _gameVersion},
				{"version_apk_int", GetVersionInt()},

				{"InternetReachability", Application.internetReachability.ToString()},
				{"LogType", type.ToString()},
				{"Platform", Application.platform.ToString()},
				{"UnityVersion", Application.unityVersion},
				{"Log", NorleTia.Log.GetBuffer(true)},
				{"message", message},
				{"stack", stackTrace},
				{"currentManagedThreadId", Platform.currentManagedThreadId}
			};
			return data;
		}

		private int GetVersionInt()
		{
			// new Version throws when the game version is null or not in dotted numeric form.
			var version = new Version(_gameVersion);
			return version.ToInt32();
		}

		private void OnLogMessageReceived(string message, string stackTrace, LogType type)
		{
			// Importance is checked before thinning, so unimportant messages never count towards
			// the rate limit.
			if (!IsLogMessageImportant(message, stackTrace, type))
			{
				return;
			}

			bool ommit = CanBeOmmitted(message, stackTrace, type);
			if (ommit)
			{
				return;
			}

			SendError(message, stackTrace, type);
		}

		private bool IsLogMessageImportant(string condition, string stackTrace, LogType type)
		{
			switch (type)
			{
				case LogType.Assert:
				case LogType.Error:
				case LogType.Exception:
					return true;

				case LogType.Warning:
					// Warnings are dropped unless a filter is set and accepts them.
					if (_logFilter != null)
					{
						return _logFilter.IsImportantWarning(condition, stackTrace);
					}

					return false;

				case LogType.Log:
					return false;

				default:
					// Any LogType outside the five listed values throws.
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}
	}
}
