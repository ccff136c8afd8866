/*
 * Holds the active events, registers a factory per event name, refreshes through an enumerator and
 * has an OnEventsChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Model.Events
{
    public interface IEventManager
    {
        event Action OnEventsChanged;

        IList<IEvent> activeEvents { get; }

        void AppendEventFactory(string eventName, CreateEventFunc produser);

        IEnumerator UpdateEvents();
    }
}
