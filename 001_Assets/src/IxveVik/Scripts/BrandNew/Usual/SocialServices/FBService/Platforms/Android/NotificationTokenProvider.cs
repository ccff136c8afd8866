/*
 * Supplies the Firebase-based push token on Android by calling a static Java method on each read
 * of token. Each construction ensures that one persistent GameObject carries a listener. The
 * listener's OnTokenRefresh forwards new tokens to NotificationToken.
 */
using UnityEngine;

namespace NorleTia.Notifications.Platforms.Android
{
	internal class NotificationTokenProvider : INotificationTokenProvider
	{
		private const string CLASS = "com.ixvevik.firebase.cloud.messaging.IDListenerService";
		private const string METHOD = "getToken";

		private class NotificationTokenProviderListener : MonoBehaviour
		{
			public void OnTokenRefresh(string token)
			{
				NotificationToken.OnTokenRefresh(token);
			}
		}

		private const string UNITY_OBJECT = "[CM.Instance]";


		private static NotificationTokenProviderListener _listener;
		private readonly AndroidJavaClass _notificationsClass = new AndroidJavaClass(CLASS);
		public NotificationTokenProvider()
		{
			InitializeIfNeeded();
		}

		private static void InitializeIfNeeded()
		{
			// Static field and Unity's destroyed-object check: every instance shares one listener,
			// which is rebuilt only if missing or destroyed.
			if(_listener)
				return;
			
			_listener = new GameObject(UNITY_OBJECT).DontDestroyOnLoad().AddComponent<NotificationTokenProviderListener>();
		}

		public string token {
			get { return _notificationsClass.CallStatic<string>(METHOD); }
		}

		public void AskForPermissions()
		{
		}
	}
}
