/*
 * A PvE opponent: its long id, avatar string and defeated flag.
 */
namespace Model
{
    public interface IPVEOpponent
    {
        long id { get; }
        string avatar { get; }
        bool isDefeated { get; }
    }
}
