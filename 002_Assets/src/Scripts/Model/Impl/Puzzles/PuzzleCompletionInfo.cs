/*
 * Immutable result of a finished puzzle as reported by the server: its id, the chest id and the
 * progress value.
 */
using Model.Puzzles;

namespace Model.Impl.Puzzles
{
    public class PuzzleCompletionInfo : IPuzzleCompletionInfo
    {
        public PuzzleCompletionInfo(int id, int chestId, int progress)
        {
            this.id = id;
            this.chestId = chestId;
            this.progress = progress;
        }

        public int id { get; private set; }
        public int chestId { get; private set; }
        public int progress { get; private set; }
    }
}
