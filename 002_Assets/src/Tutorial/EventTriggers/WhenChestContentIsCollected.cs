/*
 * Fires once the active events change from containing a ChestContentEvent, as seen when listening
 * started, to containing none. If no such event was present at start, it never fires.
 */
using System.Linq;
using Main;
using Model.Events;
using Model.Impl.EventSystemEvents;

namespace Tutorial.EventTriggers
{
    public class WhenChestContentIsCollected : WhenEventSystemEventOccured
    {
        private bool _hasChestContentAtTheBegining;

        public override void StartListenGameEvents()
        {
            // Recorded before base.StartListenGameEvents, so the flag is set before any
            // OnEventsChanged call that starting may cause.
            _hasChestContentAtTheBegining = Game.GetModel().eventManager.activeEvents.Any(x => x is ChestContentEvent);
            base.StartListenGameEvents();
        }

        protected override void OnEventsChanged(IEventManager modelEventManager)
        {
            if (_hasChestContentAtTheBegining)
            {
                // All returns true for an empty list, so an empty event list counts as the content
                // having been collected.
                if (modelEventManager.activeEvents.All(x => !(x is ChestContentEvent)))
                {
                    FireTriggerOnce();
                }
            }
        }
    }
}
