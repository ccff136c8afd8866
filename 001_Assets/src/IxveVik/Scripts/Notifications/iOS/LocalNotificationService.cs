/*
 * Local-notification service for iOS: all calls are no-ops, and startReasonNotificationId always
 * returns -1.
 */
using NorleTia.BetterNotifications;

namespace NorleTia.Notifications.Platforms.iOS
{
	internal class LocalNotificationService : ILocalNotificationService
	{
		public int startReasonNotificationId {
			get 
			{ 
				return -1;
			}
		}

		public void ClearStartReason()
		{
		}

		public void UnscheduleAll()
		{
		}

		public void Schedule(LocalNotificationInfo info)
		{
		}
	}
}
