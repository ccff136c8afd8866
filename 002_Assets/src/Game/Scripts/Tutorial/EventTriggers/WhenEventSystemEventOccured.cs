/*
 * Base for triggers that re-check the model's event manager. Starting to listen clears the fired
 * flag, subscribes to the change notification and runs one check straight away. Each change passes
 * the event manager to the subclass's OnEventsChanged, and FireTriggerOnce lets the trigger fire
 * at most once per listening period.
 */
using System;
using Model;
using Model.Events;

namespace Tutorial.EventTriggers
{
    public abstract class WhenEventSystemEventOccured : TriggerWithModel
    {
        private bool _isTriggerFired;

        protected abstract void OnEventsChanged(IEventManager modelEventManager);

        public override void StartListenGameEvents()
        {
            this._isTriggerFired = false;
            this.model.eventManager.OnEventsChanged += new Action(this.OnEventsChanged);
            // Checks right away, so events already present before subscribing can still fire the
            // trigger.
            this.OnEventsChanged();
        }

        protected void FireTriggerOnce()
        {
            if (this._isTriggerFired)
                return;
            this._isTriggerFired = true;
            this.OnTrigger.Fire();
        }

        private void OnEventsChanged()
        {
            this.OnEventsChanged(this.model.eventManager);
        }

        public override void StopListenGameEvents()
        {
            this.model.eventManager.OnEventsChanged -= new Action(this.OnEventsChanged);
        }
    }
}
