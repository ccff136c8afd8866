/*
 * Takes every notification object and returns those that pass the filter.
 */
using System.Collections.Generic;

namespace NorleTia.BetterNotifications
{
    public interface INotifFilter
    {
        IEnumerable<NotifObject> Filter(IEnumerable<NotifObject> allNotifs);
    }
}
