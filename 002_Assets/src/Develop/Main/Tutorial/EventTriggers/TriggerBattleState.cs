/*
 * Fires only for DoAction events whose action equals the one given to the constructor, such as
 * UnitChoose for the card-choice triggers.
 */
using Model;
using Battle;

namespace Tutorial.EventTriggers
{
    public class TriggerBattleState : TriggerAnyBattleStageChange
    {
        private readonly BattleAction _battleAction;

        public TriggerBattleState(BattleAction battleAction)
        {
            _battleAction = battleAction;
        }

        protected override bool aditionalConditionsAreMet(IDoAction actions)
        {
            return actions.action == _battleAction;
        }
    }
}
