/*
 * Saves a list of local notification infos and later loads the stored list back.
 */
using System.Collections.Generic;

namespace NorleTia.BetterNotifications
{
    public interface ILocalNotificationStorage
    {
        List<LocalNotificationInfo> LoadNotifications();
        void SaveNotifications(IList<LocalNotificationInfo> list);
    }
}
