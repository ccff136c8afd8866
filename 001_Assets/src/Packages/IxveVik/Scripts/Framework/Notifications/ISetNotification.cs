/*
 * Sets a named notification for a given time, with an optional expiry and a context dictionary.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Notifications
{
    public interface ISetNotification
    {
        void SetNotification(string name, DateTime when, DateTime? expiresOn, Dictionary<string, object> context);
    }
}
