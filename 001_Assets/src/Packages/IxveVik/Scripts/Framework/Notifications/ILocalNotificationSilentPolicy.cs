/*
 * Decides whether a notification that fires at the given time should be silent.
 */
using System;

namespace NorleTia.Notifications
{
    public interface ILocalNotificationSilentPolicy
    {
        bool IsNotificationShouldBeSilent(DateTime when);
    }
}
