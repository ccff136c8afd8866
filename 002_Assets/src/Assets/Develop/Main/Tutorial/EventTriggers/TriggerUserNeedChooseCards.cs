/*
 * Battle trigger for the card-choice step. It accepts only UnitChoose actions and reads the choose
 * info for each card from the action through the model's catalog. It fires when the configured
 * Condition holds for how many cards can be applied. Only cards whose canBeApplied is Yes count as
 * applicable.
 */
using System;
using System.Linq;
using Model;

namespace Tutorial.EventTriggers
{
    public class TriggerUserNeedChooseCards : TriggerBattleState
    {
        public enum Condition
        {
            None,
            CanApplyAnyCard,
            CanApplyOneCard,
            CanApplyTwoCards,
            CannotApplyAnything,
            CanApplyOneSpell,
            CanApplyUserAbility,
        }

        private readonly Condition _condition;

        public TriggerUserNeedChooseCards(Condition condition) : base(BattleAction.UnitChoose)
        {
            _condition = condition;
        }

        protected override bool aditionalConditionsAreMet(IDoAction actions)
        {
            // Rejects every action other than UnitChoose, which the constructor passes to the base
            // class.
            if (!base.aditionalConditionsAreMet(actions))
                return false;

            UnitsChooseActionData unitsChooseActionData = actions.GetUnitsChooseActionData(model.catalog);
            UnitChooseInfo[] infos = unitsChooseActionData.unitChooseInfos;

            // Example with cards Yes, No, Yes: CanApplyAnyCard and CanApplyTwoCards hold, while
            // CanApplyOneCard and CannotApplyAnything do not. With no cards, Any is false and All
            // is true, so CannotApplyAnything holds.
            switch (_condition)
            {
                case Condition.None:
                    return true;

                case Condition.CanApplyAnyCard:
                    return infos.Any(x => x.canBeApplied == UnitApplyInfos.Yes);

                case Condition.CannotApplyAnything:
                    return infos.All(x => x.canBeApplied != UnitApplyInfos.Yes);

                case Condition.CanApplyOneCard:
                    return infos.Count(x => x.canBeApplied == UnitApplyInfos.Yes) == 1;

                case Condition.CanApplyTwoCards:
                    return infos.Count(x => x.canBeApplied == UnitApplyInfos.Yes) == 2;

                // Counts applicable spells only; other applicable cards do not affect the result,
                // so exactly one playable spell is needed.
                case Condition.CanApplyOneSpell:
                    return infos
                               .Where(x => x.unit.type == UnitType.Spell)
                               .Count(x => x.canBeApplied == UnitApplyInfos.Yes)
                           == 1;

                case Condition.CanApplyUserAbility:
                    // Missing hero ability info counts as not applicable.
                    return unitsChooseActionData.heroAbilityChooseInfo != null &&
                           unitsChooseActionData.heroAbilityChooseInfo.canBeApplied == UnitApplyInfos.Yes;

                // Any value outside the enum throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
