/*
 * Fires on every CardPlaced event of the current battle, with no once-only guard. The base class
 * binds and unbinds each battle's events as battles load and unload.
 */
using Battle;

namespace Tutorial.EventTriggers
{
    public class WhenCardPlacedOnField : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.CardPlaced += OnCardPlaced;
        }
        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.CardPlaced -= OnCardPlaced;
        }
        private void OnCardPlaced()
        {
            OnTrigger.Fire();
        }
    }
}
