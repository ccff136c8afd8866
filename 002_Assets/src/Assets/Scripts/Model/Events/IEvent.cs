/*
 * An event with an id, a name, a related user and parameters, timing through startThrough and
 * remaining, and Update taking another event.
 */
using System;
using NorleTia;

namespace Model.Events
{
    public interface IEvent
    {
        int id { get; }

        string name { get; }

        int relatedUserId { get; }

        ObjectOrArray parameters { get; }

        void Update(IEvent evt);

        TimeSpan startThrough { get; }

        TimeSpan remaining { get; }
    }
}
