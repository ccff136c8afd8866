/*
 * Carries the data for the puzzle result window: completion info, available chests, the puzzle,
 * the steps made and two callbacks, which are reachable only through TryAgain and ReturnToList.
 */
using System;
using NorleTia.WinSystem;
using Model.Chest;
using Model.Puzzles;

namespace UI.Windows.Match3.Puzzle
{
    public class PuzzleCompleteWindowInfo : BaseWindowInfo
    {
        public readonly IPuzzleCompletionInfo completionInfo;
        public readonly IChestPrototype[] chests;
        public readonly IPuzzle puzzle;
        /// <summary>
        /// Shown as the player's step count in both the complete and incomplete views.
        /// </summary>
        public readonly int stepsMade;

        /// <summary>
        /// The callbacks are kept private, so the window can only trigger them through the two
        /// methods below.
        /// </summary>
        private readonly Action _tryAgainCallback;
        private readonly Action _returnToListCallback;

        public PuzzleCompleteWindowInfo(
            IPuzzleCompletionInfo completionInfo, 
            IChestPrototype[] chests, 
            Action tryAgainCallback, 
            Action returnToListCallback,
            IPuzzle puzzle,
            int stepsMade)
        {
            this.completionInfo = completionInfo;
            this.stepsMade = stepsMade;
            this.chests = chests;
            this.puzzle = puzzle;
            _returnToListCallback = returnToListCallback;
            _tryAgainCallback = tryAgainCallback;
        }

        public override WindowType windowType
        {
            get { return (M3WindowType)EWindowType.PuzzleComplete; }
        }

        /// <summary>
        /// Marked urgent, unlike the deck edition window info, which returns false.
        /// </summary>
        public override bool isUrgent
        {
            get { return true; }
        }

        protected override bool isSingle
        {
            get { return true; }
        }

        public void TryAgain()
        {
            _tryAgainCallback.Fire();
        }

        public void ReturnToList()
        {
            _returnToListCallback.Fire();
        }
    }
}
