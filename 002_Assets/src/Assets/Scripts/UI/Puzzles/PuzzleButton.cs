/*
 * Drives one button in a puzzle list. SetData stores the puzzle, controller and launch callback,
 * then picks one of four visual states from the lock flags and star progress. SetState toggles
 * every state container from a single enum value, and the helper methods fill stars, goal colours
 * and the reward chest. While the button is time-locked, Update polls the controller's countdown
 * and switches to Enabled when it runs out. A click goes through the tutorial before the callback
 * receives the puzzle id.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Model.Puzzles;
using Tutorial.PuzzleWindow;
using UI.Common;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Match3.Puzzle;
using UnityEngine;
using Model;

namespace UI.Puzzles
{
    public class PuzzleButton : MonoBehaviour
    {
        /// <summary>
        /// Undefined is the default value of _state before SetData runs.
        /// </summary>
        enum PuzzleButtonState
        {
            Undefined,
            Enabled,
            LockedByTime,
            Locked,
            Done
        }

        [SerializeField] protected LevelLabel _levelLabel;
        [SerializeField] protected List<ProgressStar> _stars;
        [SerializeField] protected GameObject _starsContainer;
        [SerializeField] protected GameObject _rewardContainer;
        [SerializeField] protected UIGrid _contentGrid;

        [Header("Locked")]
        [SerializeField] protected GameObject _lockedState;
        [SerializeField] protected GameObject _lockedWithReward;
        [SerializeField] protected ChestView _lockedRewardChest;
        [SerializeField] protected GameObject _lockedWithoutReward;

        [Header("Enabled")]
        [SerializeField] protected GameObject _enabledState;
        [SerializeField] protected UIGrid _colorsToCollect;
        [SerializeField] protected ColorToCollect _colorPrefab;
        [SerializeField] protected ChestView _enabledStateChestView;

        [Header("Done")]
        [SerializeField] protected GameObject _doneState;

        public GameObject timerContainer;
        public UILabel timerValueLbl;

        [SerializeField]
        protected GameObject _playButton;

        private Action<int> _callback;
        private IPuzzle _puzzle;
        private bool _isLocked;
        /// <summary>
        /// Update reads this field every frame, so it must be set through SetState to keep the
        /// visible containers in step.
        /// </summary>
        private PuzzleButtonState _state;
        private IPuzzleController _controller;
        /// <summary>
        /// The timer is hidden until a time-locked state turns it on.
        /// </summary>
        private void Awake()
        {
            timerContainer.SetActive(false);
        }

        /// <summary>
        /// The goal-colour grid is cleared here and refilled only by SetState for the Enabled or
        /// Done states, so each call to SetData starts from an empty list.
        /// </summary>
        public void SetData(IPuzzle puzzle, int progress, bool isLocked, bool lockedByTime, IPuzzleController controller, Action<int> callback)
        {
            GameObjectUtils.ClearChildren(_colorsToCollect.transform);
            _callback = callback;
            _isLocked = isLocked;
            _controller = controller;
            _puzzle = puzzle;
            _levelLabel.SetData(_puzzle.id);

            // The checks run in priority order: time lock wins over a plain lock, and then
            // progress decides. For example, progress 2 gives Enabled with two stars, while
            // progress 3 or more gives Done.
            if (lockedByTime)
            {
                SetLockedByTimeState();
            } 
            else if (_isLocked)
            {
                SetLockedState();
            }
            else if (progress < 3)
            {
                SetEnabledState(progress);
            }
            else
            {
                SetDoneState();
            }
            // The content grid is repositioned after the state containers have been toggled, so
            // hidden parts do not take up space.
            _contentGrid.Reposition();
        }


        /// <summary>
        /// Polling happens only in the LockedByTime state, and the remaining time is rounded up to
        /// whole seconds for display.
        /// </summary>
        void Update()
        {
            if (_state == PuzzleButtonState.LockedByTime)
            {
                float remainedTime = _controller.GetTimeToUnlockNext();
                if (remainedTime > 0)
                {
                    timerValueLbl.text = StringUtils.TimeToString(Mathf.CeilToInt(remainedTime));
                }
                else
                {
                    // Only SetState runs at this point, so the stars keep the zero progress set
                    // when the button was locked.
                    SetState(PuzzleButtonState.Enabled);
                }
            }
        }

        /// <summary>
        /// Tutorial reporting comes first. The puzzle then launches through SyncWithTutorial, which
        /// receives LaunchPuzzle as the action to run.
        /// </summary>
        [UsedImplicitly]
        public void ClickHandler()
        {
            PuzzleTutorial.ReportStartPuzzleButtonPressed();
            PuzzleTutorial.SyncWithTutorial(LaunchPuzzle);
        }

        /// <summary>
        /// The stored callback receives the id of the puzzle passed to the last SetData call.
        /// </summary>
        private void LaunchPuzzle()
        {
            _callback.Fire(_puzzle.id);
        }

        private void SetLockedState()
        {
            SetProgress(0);
            SetState(PuzzleButtonState.Locked);
        }

        private void SetLockedByTimeState()
        {
            SetProgress(0);
            SetState(PuzzleButtonState.LockedByTime);
        }

        /// <summary>
        /// SetState must run before SetChestData. SetState turns the chest view on for every state
        /// except Done, and SetChestData then hides it again when the chest should not be shown.
        /// </summary>
        private void SetEnabledState(int progress)
        {
            SetState(PuzzleButtonState.Enabled);
            SetChestData();
            SetProgress(progress);
        }

        /// <summary>
        /// Done always shows the first three stars filled, whatever the actual progress was.
        /// </summary>
        private void SetDoneState()
        {
            SetState(PuzzleButtonState.Done);
            SetProgress(3);
        }

        /// <summary>
        /// Every container is set from the new state on each call, so the order of state changes
        /// never leaves stale panels. For example, LockedByTime shows the timer, the locked panel
        /// and the reward container, and hides the stars and the play button.
        /// </summary>
        void SetState(PuzzleButtonState newState)
        {
            _state = newState;
            timerContainer.SetActive(_state == PuzzleButtonState.LockedByTime);

            _doneState.SetActive(_state == PuzzleButtonState.Done);

            _rewardContainer.SetActive(!(_state == PuzzleButtonState.Done));

            _lockedState.SetActive(_state == PuzzleButtonState.Locked || _state == PuzzleButtonState.LockedByTime);
            _enabledState.SetActive(_state == PuzzleButtonState.Enabled || _state == PuzzleButtonState.Done);

            _starsContainer.SetActive(_state == PuzzleButtonState.Enabled || _state == PuzzleButtonState.Done);
            _playButton.SetActive(_state == PuzzleButtonState.Enabled || _state == PuzzleButtonState.Done);

            _enabledStateChestView.gameObject.SetActive(!(_state == PuzzleButtonState.Done));

            // Both lock kinds share one locked panel, which is split by whether the puzzle has a
            // reward.
            bool enableLockState = _state == PuzzleButtonState.Locked || _state == PuzzleButtonState.LockedByTime;

            _lockedWithReward.SetActive(enableLockState && _puzzle.reward != null);
            _lockedWithoutReward.SetActive(enableLockState && _puzzle.reward == null);
            if (enableLockState && _puzzle.reward != null)
            {
                _lockedRewardChest.SetData(_puzzle.reward.chestVisual);
            }

            // Goal colours are added only for states that show the enabled panel.
            if (newState == PuzzleButtonState.Enabled || newState == PuzzleButtonState.Done)
            {
                SetColors(_puzzle.goal);
            }

        }

        /// <summary>
        /// One ColorToCollect child is added per demand, in array order, and the grid is
        /// repositioned once at the end.
        /// </summary>
        void SetColors(UnitColorDemand[] colorDemands)
        {
            for (int i = 0; i < colorDemands.Length; ++i)
            {
                var ctc = GameObjectUtils.AddChildSimple(_colorsToCollect.transform, _colorPrefab, true, true);
                ctc.SetData(colorDemands[i]);
            }

            _colorsToCollect.Reposition();
        }

        /// <summary>
        /// Star i is lit when i is below progress. For example, progress 2 with three stars lights
        /// stars 0 and 1.
        /// </summary>
        void SetProgress(int progress)
        {
            for (int i = 0; i < _stars.Count; ++i)
            {
                _stars[i].SetState(i < progress);
            }
        }

        /// <summary>
        /// The chest is shown only when the puzzle is unlocked, has a reward, and the controller
        /// reports no hint used for this puzzle id.
        /// </summary>
        void SetChestData()
        {
            if (!_isLocked && _puzzle.reward != null && (!_controller.CheckIfHintWasUsed(_puzzle.id)))
            {
                _enabledStateChestView.gameObject.SetActive(true);
                _enabledStateChestView.SetData(_puzzle.reward.chestVisual);
            }
            else
            {
                _enabledStateChestView.gameObject.SetActive(false);
            }

        }

    }
}
