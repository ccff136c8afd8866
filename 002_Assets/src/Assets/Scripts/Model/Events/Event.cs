/*
 * Wraps an IEvent and exposes its fields by delegation, so replacing the wrapped object through
 * Update changes every property at once. Update then calls the virtual OnUpdate so subclasses can
 * react; the constructor sets the first object without calling it.
 */
using System;
using NorleTia;

namespace Model.Events
{
    public class Event : IEvent
    {
        public Event(IEvent evt)
        {
            _eventObject = evt;
        }

        public int id
        {
            get { return _eventObject.id; }
        }

        public string name
        {
            get { return _eventObject.name; }
        }

        public int relatedUserId
        {
            get { return _eventObject.relatedUserId; }
        }

        public ObjectOrArray parameters
        {
            get { return _eventObject.parameters; }
        }

        public void Update(IEvent evt)
        {
            _eventObject = evt;
            OnUpdate();
        }

        public TimeSpan startThrough
        {
            get { return _eventObject.startThrough; }
        }

        public TimeSpan remaining
        {
            get { return _eventObject.remaining; }
        }

        protected virtual void OnUpdate()
        {
        }

        private IEvent _eventObject;
    }
}
