/*
 * Puzzle flow: request data and hear updates, start a puzzle by id, report it solved with steps
 * made and hint use, then hear completion; also records hint use per puzzle, gives progress by id
 * and time to unlock the next.
 */
using System;

namespace Model.Puzzles
{
    public interface IPuzzleController
    {
        bool isReady { get; }

        bool CheckIfHintWasUsed(int puzzleId);

        void SetHintWasUsed(int puzzleId);

        event Action OnDataUpdate;
        event Action<IPuzzleToSolve> OnPuzzleStarted;
        event Action<IPuzzleCompletionInfo> OnPuzzleComplete;

        void SendPuzzleSolved(int id, int stepsMade, bool isHintUsed);

        IPuzzleProgress GetPuzzleProgressById(int id);

        float GetTimeToUnlockNext();

        void RequestData();

        void StartPuzzle(int id);
    }
}
