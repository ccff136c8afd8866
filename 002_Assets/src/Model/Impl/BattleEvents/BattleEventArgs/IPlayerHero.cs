/*
 * A hero's id, health, faction, next fatigue, effects and ability.
 */
namespace Model
{
    public interface IPlayerHero
    {
		long id { get; }

		int health { get; }

		int idFaction { get; }

		int fatigueNext { get; }

		IEffect[] effects { get; }

		IHeroAbility heroAbility { get; }
    }
}
