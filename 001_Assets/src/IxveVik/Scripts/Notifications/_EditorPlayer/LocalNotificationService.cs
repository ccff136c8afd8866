/*
 * Local-notification service for the editor player: scheduling and cancelling do nothing, and the
 * start-reason id is always -1.
 */
using NorleTia.BetterNotifications;

namespace NorleTia.Notifications.Platforms.EditorPlayer
{
	internal class LocalNotificationService : ILocalNotificationService
	{
		public int startReasonNotificationId {
			get { 
				return -1;
			}
		}

		public void ClearStartReason()
		{
		}

		public void UnscheduleAll()
		{
		}

		public void Unschedule(int id)
		{
		}

		public void Schedule(LocalNotificationInfo info)
		{
		}
	}
}
