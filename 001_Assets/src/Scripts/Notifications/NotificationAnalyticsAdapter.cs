/*
 * Turns one notification report into calls on the wrapped analytics. It first reports the local
 * notifications that were shown, then exactly one outcome: no response, a response to a known
 * local notification, or a response to a push. The wrapped object is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.Notifications
{
	public sealed class NotificationAnalyticsAdapter : INotificationAnalytics
	{
		private readonly IInteractionWithNotificationsAnalytics _wrapped;

		public NotificationAnalyticsAdapter(IInteractionWithNotificationsAnalytics wrapped)
		{
			if (wrapped == null)
				throw new ArgumentNullException("wrapped");
			_wrapped = wrapped;
		}
		
		public void ReportNotificationsStatiscics(IList<INotificationInfo> allNotifs, int? startReasonNotificationId)
		{
			// Entries with a negative secondsFromNotificationShowed are left out of the shown
			// list.
			var shownLocalNotifications = allNotifs.Where(x => x.secondsFromNotificationShowed >= 0);
			_wrapped.ReportLocalNotificationShowed(shownLocalNotifications.ToList());

			if (!startReasonNotificationId.HasValue)
			{
				_wrapped.DidNotRespondOnNotification();
				return;
			}

			// The start-reason id is matched against local notification ids. For example, id 7
			// absent from allNotifs goes to RespondToPushNotification(7).
			var localNotif = allNotifs.FirstOrDefault(ln => ln.id == startReasonNotificationId.Value);
			if (localNotif != null)
			{
				_wrapped.RespondToLocalNotification(localNotif);
				return;
			}

			// если мы ничего не знаем про этот нотификейшн, значит пуш
			_wrapped.RespondToPushNotification(startReasonNotificationId.Value);
		}
	}
}
