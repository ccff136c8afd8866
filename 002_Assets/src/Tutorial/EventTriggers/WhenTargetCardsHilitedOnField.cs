/*
 * Fires on every FieldCardsHilited event of the current battle, with no once-only guard. The base
 * class binds and unbinds each battle's events as battles load and unload.
 */
using Battle;

namespace Tutorial.EventTriggers
{
    public class WhenTargetCardsHilitedOnField : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.FieldCardsHilited += OnFieldCardsHilited;
        }
        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.FieldCardsHilited -= OnFieldCardsHilited;
        }
        private void OnFieldCardsHilited()
        {
            OnTrigger.Fire();
        }
    }
}
