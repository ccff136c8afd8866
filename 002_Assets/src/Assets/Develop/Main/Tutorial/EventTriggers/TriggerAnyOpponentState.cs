/*
 * Battle trigger that fires OnTrigger on each OpponentsTurn event accepted by
 * aditionalConditionsAreMet. That check accepts every state here and is overridden to filter, as
 * TriggerOpponentState does.
 */
using Battle;
using Model;
using Model.Impl.BattleEventArgs.OpponentState;

namespace Tutorial.EventTriggers
{
    public class TriggerAnyOpponentState : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.OpponentsTurn += OnDoAction;
        }

        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.OpponentsTurn -= OnDoAction;
        }

        /// <summary>
        /// Override point: return false to ignore an opponent turn state.
        /// </summary>
        protected virtual bool aditionalConditionsAreMet(OpponentTurnState actions)
        {
            return true;
        }

        private void OnDoAction(OpponentTurnState opponentTurnState)
        {
            if (aditionalConditionsAreMet(opponentTurnState))
                OnTrigger.Fire();
        }
    }
}
