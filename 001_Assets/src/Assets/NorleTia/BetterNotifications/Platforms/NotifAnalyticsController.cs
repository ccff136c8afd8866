/*
 * Carries the batch of scheduled notifications across a pause so it can be reported to analytics.
 * SaveNotifications records the batch that was just scheduled. SendAnalytics later loads that
 * batch, clears the storage if it held anything, and reports the batch together with the id of the
 * notification that started the app.
 */
using System.Collections.Generic;
using NorleTia.Notifications;
using JetBrains.Annotations;

namespace NorleTia.BetterNotifications {
    internal class NotifAnalyticsController {

        [NotNull]
        private readonly ILocalNotificationStorage _storage;

        [NotNull]
        private readonly INotifAnalytics _analytics;

        public NotifAnalyticsController(
            [NotNull] INotifAnalytics analytics,
            [NotNull] ILocalNotificationStorage storage) {
            _analytics = analytics;
            _storage = storage;
        }

        public void SaveNotifications(IList<LocalNotificationInfo> notifs) {
            _storage.SaveNotifications(notifs);
        }

        public void SendAnalytics(int startReasonNotificationId) {

            List<LocalNotificationInfo> prevNotifList = _storage.LoadNotifications();
            if (prevNotifList.Count > 0) {
                _storage.ClearSavedNotifs();
            }

            // The report is sent even when nothing was stored, with an empty list.
            _analytics.ReportNotificationsStatiscics(prevNotifList, startReasonNotificationId);
        }
    }
}
