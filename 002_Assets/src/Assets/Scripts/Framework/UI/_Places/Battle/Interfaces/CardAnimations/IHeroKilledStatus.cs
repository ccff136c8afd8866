/*
 * Exposes a single flag telling whether a hero was killed.
 */
namespace UI.Battle.CardAnimations
{
    public interface IHeroKilledStatus
    {
        bool isHeroKilled { get; }
    }
}
