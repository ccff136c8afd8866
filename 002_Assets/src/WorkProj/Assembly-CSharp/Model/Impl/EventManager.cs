/*
 * Keeps the client's list of server-side events in sync with JSON-RPC notifications and raises
 * OnEventsChanged when the list changes. Notifications for the whole list, for a single event and
 * for a deletion are parsed into DeserializedEvent, wrapped by any factory registered through
 * AppendEventFactory, and then added, updated in place or removed from _events, which activeEvents
 * exposes directly. After each change FireMessages notifies listeners and restarts one coroutine
 * timer aimed at the event with the shortest positive remaining time. When that timer elapses, the
 * event may get a completion callback, and the cycle repeats. Dispose stops the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using Networking;
using Model.Events;
using UnityEngine;

namespace Model.Impl.Events
{
    public class EventManager : IEventManager, IDisposable
    {
        public event Action OnEventsChanged;
        /// <summary>
        /// Set while a full list is being applied, so per-event changes do not raise
        /// OnEventsChanged. The timer is still refreshed for each event.
        /// </summary>
        private bool _suppresEvents;
        private readonly List<IEvent> _events = new List<IEvent>();

        private readonly IGameModel _model;
        private readonly Dictionary<string, CreateEventFunc> _eventsFactory = new Dictionary<string, CreateEventFunc>();
        private readonly JsonRpcNotificationsHandler _handler = new JsonRpcNotificationsHandler();

        #region IEventManager implementation

        public ICommunicator communicator { get; private set; }
        public IList<IEvent> activeEvents { get; private set; }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same event name is registered twice.
        /// </summary>
        public void AppendEventFactory(string eventName, CreateEventFunc produser)
        {
            _eventsFactory.Add(eventName, produser);
        }

        /// <summary>
        /// Handle to the single pending timer coroutine, kept so that it can be stopped before a
        /// new one starts.
        /// </summary>
        private Coroutine _timerCoroutine;

        /// <summary>
        /// Returns the send enumerator for a coroutine to run. The events themselves come back
        /// through the notification handlers.
        /// </summary>
        public IEnumerator UpdateEvents()
        {
            return communicator.SendMessage(_model.userInfo, "user.events");
        }

        #endregion

        public EventManager(IGameModel model)
        {
            _model = model;
            communicator = model.communicator;
            communicator.Subscribe(_handler);
            // This is the same list instance as _events, so callers see every change as it
            // happens.
            activeEvents = _events;
            _handler.On("client.user.events", OnUserEvents);
            _handler.On("client.user.event", OnUserEvent);
            _handler.On("client.user.event.deleted", OnUserEventDeleted);
        }

        /// <summary>
        /// The generic parsed form of an event. Relative seconds from the server are turned into
        /// absolute UTC times when the event is parsed, so the timing properties count down
        /// afterwards. After Update, every delegating property answers from the newer data.
        /// </summary>
        private sealed class DeserializedEvent : IEvent
        {
            public DeserializedEvent(IObject obj)
            {
                id = obj.GetInt("id", 0);
                name = obj.GetString("type");
                _relatedUserId = obj.GetInt("relatedUserId", 0);
                _parameters = obj.GetObjectOrArray("params");
                int startThroughSec = obj.GetInt("startThrough", 0);
                // With startThrough 30 parsed at 12:00:00 UTC, the start time becomes 12:00:30. A
                // value of zero or less gives null, which startThrough reads as TimeSpan.Zero.
                _whenStarts = startThroughSec > 0 ? DateTime.UtcNow.AddSeconds(startThroughSec) : (DateTime?) null;
                int remainingSec = obj.GetInt("remaining", 0);
                _whenCompletes = remainingSec > 0 ? DateTime.UtcNow.AddSeconds(remainingSec) : (DateTime?) null;
            }

            private readonly ObjectOrArray _parameters;
            private readonly int _relatedUserId;
            private IEvent _eventData;
            private DateTime? _whenCompletes;
            private DateTime? _whenStarts;

            #region IEvent

            public int id { get; private set; }
            public string name { get; private set; }

            public int relatedUserId
            {
                get { return _eventData != null ? _eventData.relatedUserId : _relatedUserId; }
            }

            public ObjectOrArray parameters
            {
                get { return _eventData != null ? _eventData.parameters : _parameters; }
            }

            #endregion

            /// <summary>
            /// Refuses data whose id or type name differs. Each call replaces the stored newer data
            /// rather than chaining to it.
            /// </summary>
            public void Update(IEvent eventData)
            {
                if (id != eventData.id)
                    throw new InvalidOperationException("Wrong id.");
                if (name != eventData.name)
                    throw new InvalidOperationException("Wrong name.");
                _eventData = eventData;
            }

            #region Event extensions

            public TimeSpan startThrough
            {
                get
                {
                    if (_eventData != null)
                        return _eventData.startThrough;
                    // The result is not clamped, so 5 seconds past the start time it reads as -5
                    // seconds.
                    return _whenStarts.HasValue ? _whenStarts.Value - DateTime.UtcNow : TimeSpan.Zero;
                }
            }

            public TimeSpan remaining
            {
                get
                {
                    if (_eventData != null)
                        return _eventData.remaining;
                    return _whenCompletes.HasValue ? _whenCompletes.Value - DateTime.UtcNow : TimeSpan.Zero;
                }
            }

            #endregion
        }

        /// <summary>
        /// Names with no registered factory keep the DeserializedEvent itself.
        /// </summary>
        private IEvent TryCreateSpecificEvent(DeserializedEvent deserialized)
        {
            CreateEventFunc cef;
            return _eventsFactory.TryGetValue(deserialized.name, out cef)
                ? cef.Invoke(_model, deserialized)
                : deserialized;
        }

        private void OnUserEventDeleted(ObjectOrArray obj)
        {
            int idOfDeletedEvent = obj.GetInt("id", 0);
            // Every entry with that id is removed. An unknown id removes nothing, but listeners
            // are still notified.
            _events.RemoveAll(x => x.id == idOfDeletedEvent);
            FireMessages();
        }

        /// <summary>
        /// When the id and type match, the existing object, which may be a specialized wrapper, is
        /// updated in place, so references held elsewhere stay current. When the id matches but the
        /// type differs, the old entry is replaced by a newly built one. The finally block notifies
        /// listeners even after the early return or if a factory throws.
        /// </summary>
        private void OnUserEvent(ObjectOrArray obj)
        {
            var parsedEvent = new DeserializedEvent(obj);
            try
            {
                IEvent eventInList = _events.FirstOrDefault(x => x.id == parsedEvent.id);
                if (eventInList != null)
                {
                    if (eventInList.name == parsedEvent.name)
                    {
                        eventInList.Update(parsedEvent);
                        return;
                    }
                    _events.Remove(eventInList);
                }
                _events.Add(TryCreateSpecificEvent(parsedEvent));
            }
            finally
            {
                FireMessages();
            }
        }

        private void FireMessages()
        {
            if (!_suppresEvents && OnEventsChanged != null)
                OnEventsChanged();
            UpdateRemainingTimer();
        }

        /// <summary>
        /// Events with zero or negative remaining time are skipped, and ties keep the first one
        /// found. With events at 10 s and 4 s remaining, the 4 s event is chosen.
        /// </summary>
        private IEvent GetNearestEvent()
        {
            IEvent result = null;
            foreach (IEvent eventData in _events.Where(x => x.remaining > TimeSpan.Zero))
            {
                if (result == null || result.remaining > eventData.remaining)
                    result = eventData;
            }
            return result;
        }

        private void UpdateRemainingTimer()
        {
            // The old timer is stopped first, so at most one timer is pending at a time.
            StopTimerCoroutine();

            IEvent nearestEvent = GetNearestEvent();
            if (nearestEvent == null)
                return;


            _timerCoroutine =
                CoroutineHelper.Start(FireMessagesAfter(nearestEvent));
        }

        private IEnumerator FireMessagesAfter(IEvent nearestEvent)
        {
            // The delay is fixed from remaining at the moment the timer starts. WaitForSeconds
            // runs on Unity's scaled time.
            yield return new WaitForSeconds((float) nearestEvent.remaining.TotalSeconds);

            // Only events that implement IEventWithCompletion get the callback. The others just
            // trigger a refresh.
            var onCompleteHandler = nearestEvent as IEventWithCompletion;
            if (onCompleteHandler != null)
            {
                onCompleteHandler.OnCompleted();
            }

            // This re-raises the change and re-arms the timer for the next nearest event.
            FireMessages();
        }

        private void OnUserEvents(ObjectOrArray obj)
        {
            try
            {
                _suppresEvents = true;
                IArray array = obj.GetArray("list");
                for (int i = 0; i < array.Count; i++)
                    OnUserEvent(array.GetObjectOrArray(i));
            }
            finally
            {
                // Reset in finally so that an exception partway through the list cannot leave
                // notifications suppressed. A single notification then covers the whole batch.
                _suppresEvents = false;
                FireMessages();
            }
        }

        public void Dispose()
        {
            StopTimerCoroutine();
        }

        /// <summary>
        /// Does nothing when no timer is running.
        /// </summary>
        private void StopTimerCoroutine()
        {
            if (_timerCoroutine == null)
                return;
            CoroutineHelper.Stop(_timerCoroutine);
            _timerCoroutine = null;
        }
    }
}
