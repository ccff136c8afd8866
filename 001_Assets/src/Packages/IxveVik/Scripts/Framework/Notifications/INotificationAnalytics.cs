using System.Collections.Generic;

namespace NorleTia.Notifications
{
    public interface INotificationAnalytics
    {
        /// <summary>
        /// Передает на серер все состоявшиеся уведомления, а так же уведомление, приведшее к запуску игры.
        /// </summary>
        void ReportNotificationsStatiscics(IList<INotificationInfo> allNotifs, int? startReasonNotificationId);
    }
}
