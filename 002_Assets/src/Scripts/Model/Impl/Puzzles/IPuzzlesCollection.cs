/*
 * Looks up puzzles by id or lists them all, with a readiness flag.
 */
namespace Model.Puzzles
{
    public interface IPuzzlesCollection
    {
        bool isReady { get; }

        IPuzzle GetPuzzleById(int id);

        IPuzzle[] GetPuzzles();
    }
}
