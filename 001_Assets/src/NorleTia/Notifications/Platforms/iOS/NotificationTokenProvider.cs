/*
 * Provides the iOS push token. On creation it spawns a single hidden listener object that waits
 * until the persisted permission flag is set, then polls once a second for a non-empty token and
 * forwards it to NotificationToken.OnTokenRefresh once.
 */
using System;
using UnityEngine;

namespace NorleTia.Notifications.Platforms.iOS
{
	internal class NotificationTokenProvider : INotificationTokenProvider
	{
		const string PERMISSION_ASKED = "NorleTia.Notifications.iOS.NotificationTokenProvider.PermissionAsked";
		const string UNITY_OBJECT = "[CM.Instance]";

		static NotificationTokenProviderListener
			_listener;

		public NotificationTokenProvider()
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer)
				throw new System.InvalidOperationException("[NotificationTokenProvider] ctor");

			InitializeIfNeeded();
		}

		static string GetToken()
		{
			if (!permissionAsked)
			{
				return null;
			}
			else
			{
				return null;
			}
		}

		static void Register()
		{
		}

		static bool permissionAsked
		{
			get
			{
				// Stored in PlayerPrefs, so the flag persists across launches.
				return PlayerPrefs
					.GetInt(PERMISSION_ASKED, 0) != 0;
			}

			set
			{
				PlayerPrefs.SetInt(PERMISSION_ASKED, value ? 1 : 0);
			}
		}

		static void InitializeIfNeeded()
		{
			// The static listener ensures that several provider instances share one host object.
			if (_listener != null)
				return;

			var go = new GameObject(UNITY_OBJECT);

			_listener = go
				.DontDestroyOnLoad()
				.AddComponent<NotificationTokenProviderListener>();
		}

		public string token
		{
			get { return GetToken(); }
		}

		public void AskForPermissions()
		{
			Register();
		}

		class NotificationTokenProviderListener : MonoBehaviour
		{
			static readonly YieldInstruction
				Wait = new WaitForSeconds(1f);

			System.Collections.IEnumerator Start()
			{
				while (!permissionAsked)
				{
					yield return Wait;
				}

				while (true)
				{
					yield return Wait;

					var token = GetToken();
					// An empty token means keep polling; after the first non-empty one the
					// coroutine ends.
					if (token.IsNullOrEmpty())
						continue;

					NotificationToken.OnTokenRefresh(token);
					break;
				}
			}
		}
	}
}
