/*
 * A player's id, name, cups, mana, hero and unit count.
 */
namespace Model
{
    public interface IPlayer
    {
		long playerId { get; }

		string name { get; }

		long cups { get; }

		int mana { get; }

		IPlayerHero hero { get; }

		int unitsCount { get; }
    }
}
