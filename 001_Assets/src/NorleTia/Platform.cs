using System;
using System.Collections;
using System.IO;
using System.Threading;
using NorleTia;
using NorleTia.Statictics;
using UnityEngine;

namespace NorleTia
{
	/// <summary>
	/// Методы класса могут обеспечивать доступ к свойствам среды, в которой работает приложение.
	/// Также класс может маркировать определенные операции как операции недоступные для текущего состояния.
	/// </summary>
	public static class Platform
	{
		private static bool? _isDevicePhone;
		private static Timer _internetNotReachableTime;

		/// <summary>
		/// Whether the application is running in the editor.
		/// </summary>
		public static bool isEditor
		{
			get { return Application.isEditor; }
		}

		/// <summary>
		/// Current framerate.
		/// </summary>
		public static float fps
		{
			get { return FPSInfo.median; }
		}

		public static NetworkReachability internetReachability
		{
			get
			{
				// While the flag timer runs, reachability is forced to NotReachable whatever the
				// real network state, which also holds WaitForInternetConnection.
				if (_internetNotReachableTime != null && !_internetNotReachableTime.timeIsUp)
					return NetworkReachability.NotReachable;

				return Application.internetReachability;
			}
		}

		/// <summary>
		/// Возвращает <c>True</c>, если устройство является телефоном или <c>False</c>, если устройство относится к типу таблеток.
		/// <para />
		/// Для не мобильных платформ всегда возвращает <c>False</c>.
		/// </summary>
		public static bool isDevicePhone
		{
			get
			{
				// An assigned value overrides detection. The detected value is not cached, so it
				// is recomputed on every read.
				if (_isDevicePhone != null)
					return _isDevicePhone.Value;

				switch (Application.platform)
				{
					default:
						return false;
					case RuntimePlatform.WebGLPlayer:
						return false;
					case RuntimePlatform.Android:
					case RuntimePlatform.IPhonePlayer:
						// The value computed is the screen diagonal in inches: 1080x1920 at 480
						// dpi gives about 2203 px, 4.6 in, a phone. Up to 6 inches counts as a
						// phone; dpi 0 falls back to 160.
						const float screenWidthInInches	= 6f;
						var screenWidthPx = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
						var densityDPI = Screen.dpi == 0 ? 160f : Screen.dpi;
						var screenWidthInch = screenWidthPx / densityDPI;
						return screenWidthInch <= screenWidthInInches;
				}
			}
			set
			{
				_isDevicePhone = value;
			}
		}

		/// <summary>
		/// Моделируемая платформа ОС.
		/// </summary>
		public static string os
		{
			get
			{
				return Application.platform.ToString();
			}
		}

		/// <summary>
		/// Версия операционной системы, в которой работает приложение.
		/// </summary>
		/// <value>The osversion.</value>
		public static string osVersion
		{
			get
			{
				return SystemInfo.operatingSystem;
			}
		}

		/// <summary>
		/// Возвращает доступность интернета.
		/// </summary>
		public static bool hasInternetConnection
		{
			get
			{
				return internetReachability != NetworkReachability.NotReachable;
			}
		}

		/// <summary>
		/// Gets the the persistent data directory.
		/// </summary>
		/// <value>The persistent data.</value>
		public static string persistentDataPath
		{
			get
			{
				return Application.persistentDataPath;
			}
		}

		public static int currentManagedThreadId
		{
			get { return Thread.CurrentThread.ManagedThreadId; }
		}

		/// <summary>
		/// Flags that we cannot reach the internet (will be auto cleared in X seconds).
		/// </summary>
		public static void FlagInternetNotReachable(float seconds)
		{
			// Zero or negative clears the flag at once. Otherwise the one timer restarts with the
			// new duration, so a shorter call replaces a longer pending one.
			if (seconds <= 0)
			{
				_internetNotReachableTime = null;
				return;
			}

			if (_internetNotReachableTime == null)
				_internetNotReachableTime = new Timer(seconds);
			else
				_internetNotReachableTime.Reset(seconds);

			_internetNotReachableTime.Start();
		}

		/// <summary>
		/// Yield-курутина дожидается реестрации соединения с интернетом.
		/// </summary>
		public static IEnumerator WaitForInternetConnection()
		{
			// Rechecks every frame when run as a coroutine; never ends while the flag is set or
			// the device is offline.
			while (internetReachability == NetworkReachability.NotReachable)
				yield return null;
		}

		public static bool IsInternetReachable()
		{
			return internetReachability != NetworkReachability.NotReachable;
		}

		/// <summary>
		/// Try get path in persistent data path. If not available, return null.
		/// </summary>
		/// <returns>The path in persistent data path.</returns>
		/// <param name="name">Path in persistent data path.</param>
		public static string TryGetPathInPersistentDataPath(string name)
		{
			// Throws for a null or empty name; returns null only when persistentDataPath is empty.
			if (name.IsNullOrEmpty())
				throw new ArgumentNullException("name");

			var path = persistentDataPath;
			return !path.IsNullOrEmpty() ? Path.Combine(path, name) : null;
		}
	}
}
