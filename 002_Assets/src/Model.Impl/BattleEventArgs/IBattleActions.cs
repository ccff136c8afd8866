/*
 * A player's id together with a list of single actions.
 */
namespace Model
{
    public interface IBattleActions
    {
        long playerId { get; }

        IBattleSingleAction[] actions { get; }
    }
}
