/*
 * Receives the user's card choice: a unit with a cell, a spell, a hero ability, a card view, or a
 * cancel.
 */
using Model;
namespace UI.Battle
{
    public interface IUserCardChooseResult
    {
        void Cancel();

        void ChooseUnit(IUnit unit, M3.Point position);
        void ChooseSpell(int unitId, SpellInfo spellInfo);

        /// <summary>
        /// The target id is nullable, so null is an accepted value.
        /// </summary>
        void ChooseHeroAbilitySpell(int? targetId);

        void CardView(int cardId);
    }
}
