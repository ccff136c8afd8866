/*
 * Returns a push-token provider only on Android and iOS.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.Notifications.Platforms
{
	internal static class NotificationTokenProvider
	{
		[CanBeNull]
		internal static INotificationTokenProvider Provide()
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android:
				return new Android.NotificationTokenProvider();

			case RuntimePlatform.IPhonePlayer:
				return new iOS.NotificationTokenProvider();

			default:
#pragma warning disable CS0618 // Type or member is obsolete
				Log.Trace("NotificationToken: Failed to initialize (unsupported platform).");
#pragma warning restore CS0618 // Type or member is obsolete
				break;
			}

			// On other platforms it logs and returns null, which NotificationToken reports as not
			// available.
			return null; 
		}
	}
}
