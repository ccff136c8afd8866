/*
 * Assembly-internal local notification service that schedules a whole list of notification infos
 * in one call.
 */
using System.Collections.Generic;
using NorleTia.Notifications;

namespace NorleTia.BetterNotifications
{
    interface IBatchLocalNotifService : IBaseLocalNotificationService
    {
        void ScheduleAll(IList<LocalNotificationInfo> infos);
    }
}
