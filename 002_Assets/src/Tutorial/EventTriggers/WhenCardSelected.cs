/*
 * Fires on every CardSelected event of the current battle, with no once-only guard. The base class
 * binds and unbinds each battle's events as battles load and unload.
 */
using Battle;

namespace Tutorial.EventTriggers
{
    public class WhenCardSelected : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.CardSelected += OnCardSelected;
        }
        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.CardSelected -= OnCardSelected;
        }
        private void OnCardSelected()
        {
            OnTrigger.Fire();
        }
    }
}
