/*
 * Stores a list of local notifications and restores the stored list.
 */
using System.Collections.Generic;

namespace NorleTia.Notifications
{
    public interface ILocalNotificationStorage
    {
        List<LocalNotification> Restore();
        void Store(List<LocalNotification> list);
    }
}
