/*
 * Fires when the tutorial system's tutorialEvents delegate is raised with a name equal to the one
 * given at construction. The handler is attached on start and detached on stop.
 */
using System;

namespace Tutorial.EventTriggers
{
    public class WhenTutorialEvent : TriggerWithModel
    {
        private readonly string _eventName;

        public WhenTutorialEvent(string eventName)
        {
            this._eventName = eventName;
        }

        public override void StartListenGameEvents()
        {
            this.model.tutorialSystem.tutorialEvents += new Action<string>(this.OnTutorialEvents);
        }

        public override void StopListenGameEvents()
        {
            this.model.tutorialSystem.tutorialEvents -= new Action<string>(this.OnTutorialEvents);
        }

        private void OnTutorialEvents(string eventName)
        {
            // String inequality is ordinal and case-sensitive, so "a" does not match "A".
            if (this._eventName != eventName)
                return;
            this.OnTrigger.Fire();
        }
    }
}
