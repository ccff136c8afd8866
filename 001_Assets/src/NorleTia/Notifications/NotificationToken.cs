using System;
using NorleTia.Notifications.Platforms;
using JetBrains.Annotations;

namespace NorleTia.Notifications
{
	/// <summary>
	/// Токен нотификации на соответствующей платформе.
	/// Каждая платформа устанавливает это свойство в конкретный момент времени. Как правило, это происходит сразу после запуска.
	/// В случае обращения к свойству до того, как токен будет назначен или сброшен, свойство будет возвращать <c>null</c>.
	/// В случае обращения до назначения свойства, свойство availible будет возвращать <c>false</c>.
	/// </summary>
	public static class NotificationToken
	{
		/// <summary>
		/// Chosen once by the static initializer. Null on every platform except Android and iOS,
		/// which keeps isAvailable false and token null for the whole run.
		/// </summary>
		[CanBeNull]
		private static readonly INotificationTokenProvider
			Provider = NotificationTokenProvider.Provide();

		public static bool isAvailable
		{
			get { return Provider != null; }
		}

		public static string token
		{
			get { return Provider == null ? null : Provider.token; }
		}

		/// <summary>
		/// Если токен обновился сразу после входа в приложение, событие будет вызвано сразу, как токен станет доступен.
		/// </summary>
		public static event Action<string>	tokenRefresh;

		public static void
		AskForPermissions()
		{
			if (Provider == null)
				return;

			Provider.AskForPermissions();
		}

		/// <summary>
		/// Called by platform providers once a token is obtained; the raw token is written to the
		/// trace log.
		/// </summary>
		internal static void
		OnTokenRefresh(
			string	newToken)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			Log.Trace("NotificationToken.OnTokenRefresh: {0}", newToken);
#pragma warning restore CS0618 // Type or member is obsolete
			tokenRefresh.Fire(newToken);
		}
	}
}
