/*
 * Immutable per-puzzle progress from the server: id, progress value, and whether the puzzle is
 * locked or finished.
 */
using Model.Puzzles;

namespace Model.Impl.Puzzles
{
    public class PuzzleProgress : IPuzzleProgress
    {
        public PuzzleProgress(int id, int progress, bool isLocked, bool isFinished)
        {
            this.id = id;
            this.progress = progress;
            this.isLocked = isLocked;
            this.isFinished = isFinished;
        }

        public int id { get; private set; }
        public int progress { get; private set; }
        public bool isLocked { get; private set; }
        public bool isFinished { get; private set; }
    }
}
