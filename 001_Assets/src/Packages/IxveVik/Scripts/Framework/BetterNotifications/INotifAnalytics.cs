/*
 * Reports statistics for all notifications, plus the nullable id of the notification that started
 * the app.
 */
using System.Collections.Generic;

namespace NorleTia.BetterNotifications
{
    public interface INotifAnalytics
    {
        void ReportNotificationsStatiscics(IList<LocalNotificationInfo> allNotifs,
                                           int? startReasonNotificationId);
    }
}
