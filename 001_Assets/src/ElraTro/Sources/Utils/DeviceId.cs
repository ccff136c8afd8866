/*
 * Computes a device identifier once, on first use of the class. The platform's unique identifier
 * is kept unless it is null, empty or on a fixed list of rejected values. Otherwise a substitute
 * is built from platform, screen and hardware properties, hashed with Digest.MD5 and prefixed
 * "G-".
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace NorleTia
{
	public static class DeviceId
	{
		static readonly string[] invalidDeviceId =
		{
			"cd9e459ea708a948d5c2f5a6ca8838cf",
			"21371d265b5711b289344b479f583909",
			"a739e25e1b02fac2c9d8f5d10fbc8856",
			"5284047f4ffb4e04824a2fd1d1f0cd62",
			"n/a"
		};

		public static readonly string id = GetDeviceId();

		private static bool IsValidDeviceId(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}

			if (invalidDeviceId.Contains(id))
			{
				return false;
			}

			return true;
		}

		static string GetDeviceId()
		{
			string id = SystemInfo.deviceUniqueIdentifier;

			if (IsValidDeviceId(id))
			{
				return id;
			}

			return MakeDeviceId();
		}

		static string MakeDeviceId()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Application.platform);

			// The raw identifier, screen values and model are added only on mobile platforms.
			if (Application.isMobilePlatform)
			{
				stringBuilder.Append(SystemInfo.deviceUniqueIdentifier);
				// Larger side first, then smaller, so portrait and landscape give the same string.
				stringBuilder.Append(Math.Max(Screen.width, Screen.height));
				stringBuilder.Append(Math.Min(Screen.width, Screen.height));
				stringBuilder.Append(Screen.dpi);
				stringBuilder.Append(SystemInfo.deviceModel);
			}

			stringBuilder.Append(SystemInfo.graphicsDeviceName);
			stringBuilder.Append(SystemInfo.graphicsDeviceVendor);
			stringBuilder.Append(SystemInfo.graphicsMemorySize);
			stringBuilder.Append(SystemInfo.processorCount);
			stringBuilder.Append(SystemInfo.processorType);
			stringBuilder.Append(SystemInfo.systemMemorySize);

			return "G-" + Digest.MD5(stringBuilder.ToString());
		}
	}
}
