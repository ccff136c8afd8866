/*
 * Battle trigger that listens to every DoAction event and fires OnTrigger when
 * aditionalConditionsAreMet accepts the action. This class accepts every action, and subclasses
 * override the check to narrow it.
 */
using Battle;
using Model;
using M3.Animations;

namespace Tutorial.EventTriggers
{
    public class TriggerAnyBattleStageChange : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.DoAction += OnDoAction;
        }

        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.DoAction -= OnDoAction;
        }

        protected virtual bool aditionalConditionsAreMet(IDoAction actions)
        {
            return true;
        }

        /// <summary>
        /// The animations argument is not used; only the action decides.
        /// </summary>
        private void OnDoAction(IDoAction actions, ICompositeOfAnimations animations)
        {
            if (aditionalConditionsAreMet(actions))
                OnTrigger.Fire();
        }
    }
}
