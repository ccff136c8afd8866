/*
 * Supplies the push-notification token on Amazon devices by reading the static "registrationId"
 * field of a Java class each time token is read. Building a provider also ensures that one
 * persistent GameObject exists with a listener component. The listener's OnTokenRefresh passes new
 * tokens on to NotificationToken.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.Notifications.Platforms.Amazon
{
	internal class NotificationTokenProvider : INotificationTokenProvider
	{
		private const string CLASS_NAME = "com.ixvevik.adm.AdmIntentService";
		private const string UNITY_OBJECT = "[CM.Instance]";

		private static NotificationTokenProviderListener _listener;
		private readonly AndroidJavaClass _notificationsClass = new AndroidJavaClass(CLASS_NAME);
		public NotificationTokenProvider()
		{
			InitializeIfNeeded();
		}

		public string token {
			get { return _notificationsClass.GetStatic<string>("registrationId"); }
		}

		public void AskForPermissions()
		{
		}

		[UsedImplicitly]
		private class NotificationTokenProviderListener : MonoBehaviour
		{
			[UsedImplicitly]
			public void OnTokenRefresh(string token)
			{
				NotificationToken.OnTokenRefresh(token);
			}
		}

		private static void InitializeIfNeeded()
		{
			// Unity's bool conversion is false for a destroyed object, so the listener is
			// recreated if destroyed. Because the field is static, all providers share one
			// listener.
			if(_listener)
				return;
			
			_listener = new GameObject(UNITY_OBJECT).DontDestroyOnLoad().AddComponent<NotificationTokenProviderListener>();
		}
	}
}
