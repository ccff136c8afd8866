/*
 * Chooses the local notification service for the running platform. Android, iOS and WebGL each get
 * their own service, while the editor and desktop players share the EditorPlayer one.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.Notifications.Platforms
{
	internal static class LocalNotificationServiceProvider
	{
		[NotNull]
		internal static ILocalNotificationService Provide()
		{
			var platform = Application.platform;
			switch (platform)
			{
			case RuntimePlatform.Android:
				return new Android.LocalNotificationService();

			case RuntimePlatform.IPhonePlayer:
				return new iOS.LocalNotificationService();

			case RuntimePlatform.WebGLPlayer:
				return new WebGL.LocalNotificationService();

			default:
			{
				if (Application.isEditor || isStandAlone(platform))
					return new EditorPlayer.LocalNotificationService();
			}
				break;
			}// switch (platform)

			// Any other platform throws, so Provide never returns null, and
			// LocalNotification.Initialize fails on those platforms.
			throw new InvalidOperationException("Platform not supported:" + platform);
		}

		private static bool
		isStandAlone(
			RuntimePlatform	platform)
		{
			return platform == RuntimePlatform.LinuxPlayer
				|| platform == RuntimePlatform.OSXPlayer
				|| platform == RuntimePlatform.WindowsPlayer;
		}
	}
}
