/*
 * Shows the result screen after a puzzle attempt. onShow picks the complete view when progress
 * reaches 3 and the incomplete view otherwise; each view fills its own containers from the window
 * info. The buttons and TryClose run a callback from the info and then close the window. Chest
 * visuals are resolved by id from the info's chest list.
 */
using System.Linq;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Chest;
using UI.Puzzles;
using UI.Windows.Match3.Puzzle;
using UnityEngine;

namespace UI.Windows.Match3.Puzzle
{
    public class PuzzleCompleteWindow : Window
    {
        [Header("Complete")]
        [SerializeField] protected GameObject _completeContainer;
        [SerializeField] protected GameObject _completeRewardContainer;
        [SerializeField] protected GameObject _completeWithoutRewardContainer;
        [SerializeField] protected ChestView _completeChestView;
        [SerializeField] protected Helpers.MultiLabelText _completeStepsForReward;
        [SerializeField] protected Helpers.MultiLabelText _completeYourStepsCounter;
        [SerializeField] protected UIGrid _completeContentGrid;

        [Header("Incomplete")]
        [SerializeField] protected GameObject _notCompleteContainer;
        [SerializeField] protected LevelLabel _levelLabel;
        [SerializeField] protected ProgressStar[] _stars;
        [SerializeField] protected GameObject _chestContainer;
        [SerializeField] protected ChestView _chestView;
        [SerializeField] protected UILabel _stepsForReward;
        [SerializeField] protected UILabel _yourStepsCounter;

        protected override EWindowType WindowType
        {
            get { return EWindowType.PuzzleComplete; }
        }

        private PuzzleCompleteWindowInfo _info;

        /// <summary>
        /// The stored callback runs before the window closes.
        /// </summary>
        [UsedImplicitly]
        public void TryAgain()
        {
            _info.TryAgain();
            Close();
        }

        [UsedImplicitly]
        public void ReturnToList()
        {
            _info.ReturnToList();
            Close();
        }

        protected override void onShow(BaseWindowInfo info)
        {
            base.onShow(info);

            _info = info as PuzzleCompleteWindowInfo;

            // Progress 3 counts as complete; any other value shows the incomplete view.
            if (_info.completionInfo.progress == 3)
            {
                SetCompleteView();
            }
            else
            {
                SetIncompleteView();
            }
        }

        /// <summary>
        /// Closing from outside behaves like the visible view's main button: return to the list
        /// when complete, otherwise try again.
        /// </summary>
        public override void TryClose()
        {
            if (_completeContainer.activeSelf)
            {
                ReturnToList();
            }
            else
            {
                TryAgain();
            }
        }

        void SetCompleteView()
        {
            _completeContainer.SetActive(true);
            _notCompleteContainer.SetActive(false);

            // A chest id of 0 means no reward, which selects the without-reward container.
            _completeRewardContainer.SetActive(_info.completionInfo.chestId != 0);
            _completeWithoutRewardContainer.SetActive(_info.completionInfo.chestId == 0);

            if (_info.completionInfo.chestId != 0)
            {
                _completeChestView.SetData(GetChestById(_info.completionInfo.chestId).chestVisual);
            }

            _completeYourStepsCounter.text = _info.stepsMade.ToString();
            // The target shown is the last entry of the puzzle's steps array.
            _completeStepsForReward.text = _info.puzzle.steps.Last().ToString();
            _completeContentGrid.Reposition();
        }

        void SetIncompleteView()
        {
            _completeContainer.SetActive(false);
            _notCompleteContainer.SetActive(true);
            _levelLabel.SetData(_info.puzzle.id);

            SetProgress(_info.completionInfo.progress);

            _stepsForReward.gameObject.SetActive(!(_info.completionInfo.progress == 3));

            // The reward counts only when it exists and its id is not 0. Its chest is looked up by
            // reward id, whereas the complete view uses completionInfo.chestId.
            bool hasReward = _info.puzzle.reward != null && _info.puzzle.reward.id != 0;
            _chestContainer.SetActive(hasReward);
            if (hasReward)
            {
                _chestView.SetData(GetChestById(_info.puzzle.reward.id).chestVisual);
            }

            _stepsForReward.gameObject.SetActive(!(_info.completionInfo.progress == 3));
            _stepsForReward.text = _info.puzzle.steps.Last().ToString();
            _yourStepsCounter.gameObject.SetActive(!(_info.completionInfo.progress == 3));
            _yourStepsCounter.text = _info.stepsMade.ToString();
        }

        void SetProgress(int progress)
        {
            for (int i = 0; i < _stars.Length; ++i)
            {
                _stars[i].SetState(i < progress);
            }
        }
        /// <summary>
        /// Scans the chest list, keeping the last chest with a matching id, and throws
        /// ArgumentException if none match.
        /// </summary>
        private IChestPrototype GetChestById(int id)
        {
            IChestPrototype retChest = null;
            foreach (var chest in _info.chests)
            {
                if (chest.id == id)
                {
                    retChest = chest;
                }
            }
            if (retChest == null)
            {
                throw new System.ArgumentException("[PuzzleCompleteWindow] Wrong chest id");
            }
            return retChest;
        }
    }
}
