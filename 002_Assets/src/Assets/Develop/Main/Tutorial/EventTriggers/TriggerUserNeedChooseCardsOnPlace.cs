/*
 * Battle trigger that fires on a UnitChoose action when the card at a fixed slot index has the
 * expected unit type and can be applied.
 */
using System;
using Model;

namespace Tutorial.EventTriggers
{
    public class TriggerUserNeedChooseCardsOnPlace : TriggerBattleState
    {
        private readonly int _place;
        private readonly UnitType _unitType;

        public TriggerUserNeedChooseCardsOnPlace(int place, UnitType unitType) : base(BattleAction.UnitChoose)
        {
            // Negative slots are rejected at construction rather than on each event.
            if (place < 0)
                throw new ArgumentOutOfRangeException("place");

            _place = place;
            _unitType = unitType;
        }

        protected override bool aditionalConditionsAreMet(IDoAction actions)
        {
            if (!base.aditionalConditionsAreMet(actions))
                return false;

            UnitChooseInfo[] unitChooseInfos = actions.GetUnitsChooseActionData(model.catalog).unitChooseInfos;

            // A slot beyond the offered cards means no match; place 2 needs at least 3 entries.
            if (unitChooseInfos.Length <= _place)
                return false;

            UnitChooseInfo chooseInfo = unitChooseInfos[_place];

            if (chooseInfo.unit.type != _unitType)
                return false;
            
            return chooseInfo.canBeApplied == UnitApplyInfos.Yes;
        }
    }
}
