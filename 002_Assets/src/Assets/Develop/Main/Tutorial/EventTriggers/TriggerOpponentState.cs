/*
 * Narrows TriggerAnyOpponentState to one opponent turn state chosen at construction, firing only
 * when an OpponentsTurn event carries that state.
 */
using Model.Impl.BattleEventArgs.OpponentState;

namespace Tutorial.EventTriggers
{
    public class TriggerOpponentState : TriggerAnyOpponentState
    {
        private readonly EBattleOpponentState _interestState;

        public TriggerOpponentState(EBattleOpponentState interestState)
        {
            _interestState = interestState;
        }

        protected override bool aditionalConditionsAreMet(OpponentTurnState actions)
        {
            if (!base.aditionalConditionsAreMet(actions))
                return true;

            // Any other state returns false, so the event is ignored.
            return actions.state == _interestState;
        }
    }
}
