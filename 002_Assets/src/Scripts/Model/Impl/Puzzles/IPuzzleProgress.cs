/*
 * Progress number and locked flag for the puzzle with this id.
 */
namespace Model.Puzzles
{
    public interface IPuzzleProgress
    {
        int id { get; }
        int progress { get; }
        bool isLocked { get; }
    }
}
