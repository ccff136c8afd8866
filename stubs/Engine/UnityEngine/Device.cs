// Stand-in for Unity's SystemInfo, Screen and Input (engine not available here): the device this machine is, no screen,
// no input but a key a test presses.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public enum NPOTSupport
	{
		None,
		Restricted,
		Full
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Here this is an MD5 hex of the machine and user names, so it stays the same for
				// each machine and user; Unity reads an identifier from the device.
				using (var md5 = MD5.Create())
					return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).Replace("-", "").ToLowerInvariant();
			}
		}

		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int supportedRenderTargetCount { get { return 1; } }
		public static bool supports3DTextures { get { return false; } }

		/// <summary>No graphics device: no texture format is supported.</summary>
		public static bool SupportsTextureFormat(TextureFormat format) { return false; }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size and density are fixed portrait values, where Unity reports the real
		/// screen.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		BackQuote = 96,
		E = 101,
		Q = 113,
		W = 119,
		F1 = 282
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>No keyboard, mouse or touch: nothing is ever pressed.</summary>
	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static bool GetKey(KeyCode key) { return false; }
		/// <summary>
		/// This is true only for the key given to testOnlyPressKey, and only in the frame after
		/// that call: a press during frame 10 reads true during frame 11. Unity reports real input.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key == s_testKey && Time.frameCount == s_testKeyFrame; }

		static KeyCode s_testKey;
		static int s_testKeyFrame = -1;

		/// <summary>
		/// For tests only (the game and the host never call it): <paramref name="key"/> goes down during the next frame, as
		/// a device's key does (Android's back button is KeyCode.Escape).
		/// </summary>
		public static void testOnlyPressKey(KeyCode key)
		{
			s_testKey = key;
			s_testKeyFrame = Time.frameCount + 1;
		}

		internal static void Reset() { s_testKeyFrame = -1; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
	}
}
