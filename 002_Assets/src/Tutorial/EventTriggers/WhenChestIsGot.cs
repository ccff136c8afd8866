/*
 * Base trigger that, on each events change, casts the active events to IChestInSlot, keeps only
 * tutorial chests, and calls FireTriggerOnce when the subclass's CheckChest accepts any of them.
 */
using System.Linq;
using Main;
using Model.Chest;
using Model.Events;

namespace Tutorial.EventTriggers
{
    public abstract class WhenChestIsGot : WhenEventSystemEventOccured
    {
        protected override void OnEventsChanged(IEventManager modelEventManager)
        {
            // Events that are not chests become null and are dropped by isTutorialChest, so
            // CheckChest never gets null.
            var chests = modelEventManager.activeEvents.Select(x => x as IChestInSlot);
            var tutorialChests = chests.Where(isTutorialChest);
            // Any stops at the first accepted chest, so CheckChest may not run on the remaining
            // chests.
            bool result = tutorialChests.Any(CheckChest);
            if (!result)
            {
                return;
            }

            FireTriggerOnce();
        }

        protected bool isTutorialChest(IChestInSlot chest)
        {
            return chest != null && chest.isTutorial;
        }

        protected abstract bool CheckChest(IChestInSlot chest);
    }
}
