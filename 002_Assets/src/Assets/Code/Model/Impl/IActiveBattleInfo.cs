/*
 * Exposes an arena and a game id, both read-only.
 */
namespace Model
{
    public interface IActiveBattleInfo
    {
        IArena arena { get; }

        string gameId { get; }
    }
}
