/*
 * Schedules one local notification; the info argument is marked NotNull.
 */
using JetBrains.Annotations;

namespace NorleTia.Notifications
{
    interface ILocalNotificationService : IBaseLocalNotificationService
    {
        void Schedule([NotNull] BetterNotifications.LocalNotificationInfo info);
    }
}
