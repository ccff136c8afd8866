/*
 * A puzzle completion result: the chest id and a progress number.
 */
namespace Model.Puzzles
{
    public interface IPuzzleCompletionInfo
    {
        int chestId { get; }
        int progress { get; }
    }
}
