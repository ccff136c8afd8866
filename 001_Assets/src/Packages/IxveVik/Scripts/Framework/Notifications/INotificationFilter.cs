/*
 * Takes all notifications and returns those that pass the filter.
 */
using System.Collections.Generic;

namespace NorleTia.Notifications
{
    public interface INotificationFilter
    {
        IEnumerable<Notification> Filter(IEnumerable<Notification> allNotifs);
    }
}
