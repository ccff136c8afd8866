/*
 * Notification service for WebGL that schedules nothing, so start-reason queries report no
 * notification.
 */
using NorleTia.BetterNotifications;

namespace NorleTia.Notifications.WebGL
{
	/// <summary>
	/// WebGL version of LocalNotificationService does nothing.
	/// </summary>
	internal class LocalNotificationService : ILocalNotificationService
	{
		private int? _startReasonNotificationId;

		public int startReasonNotificationId {
			get {
				// -1 is the value LocalNotification turns into a null start reason.
				if (!_startReasonNotificationId.HasValue)
					 _startReasonNotificationId = (-1);
				return _startReasonNotificationId.Value;
			}
		}

		public void ClearStartReason()
		{
			_startReasonNotificationId = (-1);
		}

		public void Schedule(LocalNotificationInfo info)
		{}

		public void UnscheduleAll()
		{}
	}
}
