/*
 * Whose turn it is, by user id, and which round.
 */
namespace Model
{
    public interface ITurnInfo
    {
        long userId { get; }

        int round { get; }
    }
}
