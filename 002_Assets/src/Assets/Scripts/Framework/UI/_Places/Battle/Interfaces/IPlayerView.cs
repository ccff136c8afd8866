/*
 * View of one player's battle state. Mana, health and next fatigue damage are pushed in by setter
 * calls.
 */
using JetBrains.Annotations;
using Model;
using UI.Battle.UnitCard;
namespace UI.Battle
{
    public interface IPlayerView
    {
        [NotNull] UnitCardEffectsController GetEffectsController();
        [NotNull] IPlayer playerInfo { get; }

        void SetMana(int newMana);
        void SetHealth(int newHealth);
        void SetNextFatigueDamage(int nextFatigueDamage);
    }
}
