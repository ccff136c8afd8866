/*
 * Calls FireTriggerOnce on any events change where at least one active event is a
 * ChestContentEvent, whether it existed at start or arrived later.
 */
using System.Linq;
using Main;
using Model.Events;
using Model.Impl.EventSystemEvents;

namespace Tutorial.EventTriggers
{
    public class WhenChestContentIsGot : WhenEventSystemEventOccured
    {
        protected override void OnEventsChanged(IEventManager modelEventManager)
        {
            if (modelEventManager.activeEvents.Any(x => x is ChestContentEvent))
            {
                FireTriggerOnce();
            }
        }

    }
}
