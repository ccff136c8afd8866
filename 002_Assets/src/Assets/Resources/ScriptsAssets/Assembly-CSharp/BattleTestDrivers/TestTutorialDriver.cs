/*
 * Implements IUserCardChooseResult by only writing each outcome to the Unity log (card placement,
 * spell use, hero ability target, card view or cancel), so a choose flow can be driven and its
 * result read in the console.
 */
using Code.Battle.Choose;
using M3;
using Model;
using Model.Battle;
using UI.Battle.Test;
using UnityEngine;

namespace UI.Battle.Test
{
    internal class ChooseResult : IUserCardChooseResult
    {
        public void Cancel()
        {
            Debug.Log("place card: canceled");
        }

        public void ChooseUnit(IUnit unit, Point position)
        {
            // Reads unit.prototypeUnit.title, so the logged line shows the card's title next to
            // the chosen position.
            Debug.Log($"place card:{unit.prototypeUnit.title}, at:{position}");
        }

        public void ChooseSpell(int unitId, SpellInfo spellInfo)
        {
            Debug.Log($"spell use:{unitId}");
        }

        public void ChooseHeroAbilitySpell(int? targetId)
        {
            Debug.Log($"heroAbilityChoose{targetId}");
        }

        public void CardView(int cardId)
        {
            Debug.Log($"card view:{cardId}");
        }
    }
}
