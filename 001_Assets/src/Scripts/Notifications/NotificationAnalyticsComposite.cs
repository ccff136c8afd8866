/*
 * Forwards each report to every given analytics object in the order passed to the constructor.
 */
using System.Collections.Generic;

namespace NorleTia.Notifications
{
	public sealed class NotificationAnalyticsComposite : INotificationAnalytics
	{
		private readonly INotificationAnalytics[] _analytics;

		public NotificationAnalyticsComposite(params INotificationAnalytics[] analytics)
		{
			// The array is kept as given. An explicit null makes each report throw, while no
			// arguments gives an empty array and reports do nothing.
			_analytics = analytics;
		}
		
		public void ReportNotificationsStatiscics(IList<INotificationInfo> allNotifs, int? startReasonNotificationId)
		{
			foreach(var analytics in _analytics)
				analytics.ReportNotificationsStatiscics(allNotifs, startReasonNotificationId);
		}
	}
}
