/*
 * Static front that sends Get, Post and asset-bundle requests to whichever transport factory is
 * current. UnityWebRequest is the default. Switch toggles between the two factories, and
 * SwitchToWWWAndLock pins WWW so that later Switch calls leave it in place. secondsTimeout is read
 * by the UnityWebRequest factory when building asset-bundle requests.
 */
using System.Collections.Generic;
using NorleTia.Network.Web.Types;
using UnityEngine;
using NorleTia;

namespace NorleTia.Network.Web
{
	public sealed class WebRequest
	{
		private static readonly IWebRequestFactory _unityWebRequest = new UnityWebRequestFactory();
		private static readonly IWebRequestFactory _wwwWebRequest = new NorleTia.Network.Web.Types.WWWRequestFactory();
		/// <summary>
		/// Static, so one transport choice is shared by every caller.
		/// </summary>
		private static IWebRequestFactory _currentSystem = _unityWebRequest;
		/// <summary>
		/// Blocks only Switch. The explicit SwitchTo methods still change the transport, and
		/// nothing here clears the lock.
		/// </summary>
		private static bool lockSwitcher = false;

		/// <summary>
		/// Defaults to 0, which means asset-bundle requests get no watchdog.
		/// </summary>
		public static int secondsTimeout { get; set; }

		/// <summary>
		/// Returns the factory now in use, whether it toggled or stayed put because of the lock.
		/// </summary>
		public static IWebRequestFactory Switch() {
			if (lockSwitcher) {
				Log.Trace("try switch transport, but switcher is locked, current:" + _currentSystem);
				return _currentSystem;
			}
			
			if (_currentSystem == _wwwWebRequest) {
				_currentSystem = _unityWebRequest;
			} else if (_currentSystem == _unityWebRequest) {
				_currentSystem = _wwwWebRequest;
			}
			return _currentSystem;
		}

		public static void SwitchToWWW() {
			_currentSystem = _wwwWebRequest;
		}

		public static void SwitchToWWWAndLock() {
			_currentSystem = _wwwWebRequest;
			lockSwitcher = true;
		}

		public static void SwitchToUnityWebRequest() {
			_currentSystem = _unityWebRequest;
		}

		public static IWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return _currentSystem.GetAssetBundle(uri, hash, crc);
		}

		public static IWebRequest Get(string url)
		{
			return _currentSystem.Get(url);
		}

		public static IWebRequest Post(string address, byte[] postData, Dictionary<string, string> headers)
		{
			return _currentSystem.Post(address, postData, headers);
		}
	}
}
