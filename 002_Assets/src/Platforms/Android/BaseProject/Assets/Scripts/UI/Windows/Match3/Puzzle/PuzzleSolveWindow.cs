/*
 * Runs one puzzle attempt on a match-3 board and reports it to the controller. onShow builds the
 * goal icons and the _goals tally and initializes the board, keeping a clone of the starting game
 * state. Each finished move is replayed on a copy of that clone, and its matches are subtracted
 * from _goals. The result goes to the controller through the driver's animation queue. Failure
 * shows the try-again panel, while success waits for the controller's completion event to open the
 * completion window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using M3;
using M3.Animations;
using M3.Components;
using Model;
using Model.Impl;
using Model.Impl.Puzzles;
using Model.Puzzles;
using Tutorial.Battle;
using Tutorial.PuzzleWindow;
using UI.Common;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace UI.Windows.Match3.Puzzle
{
	public class PuzzleSolveWindow : Window
	{
		private const string MOVES_TO_SOLVE = "ET_MOVES_TO_SOLVE";
		private const string MOVES_MADE = "ET_MOVES_MADE_COUNTER";

		[SerializeField]
		protected UILabel _stepsMade;
		[SerializeField]
		protected UILabel _stepsToSolve;
		[SerializeField]
		protected Match3Driver _driver;
		[SerializeField]
		protected UIGrid _colorsToCollect; // Sprite label where we show what colors goal is 
		[SerializeField]
		protected ColorToCollect _colorPrefab; //color to collect sprite
		[SerializeField]
		protected GameObject _tryAgain;
		[SerializeField]
		protected GameObject _hintButton;
		[SerializeField]
		protected GameObject _goalContainer;

		[SerializeField]
		protected Transform _arrow;

		/// <summary>
		///   <para>Waiting delay for checking puzzle condition before try again or completion.</para>
		/// </summary>
		[SerializeField]
		protected float _waitAfterCollapse = 0.2f;

		/// <summary>
		/// Set once a hint is confirmed, so further hint requests in this window skip the
		/// confirmation box; cleared in onShow.
		/// </summary>
		private bool _isHintConfirmed;
		/// <summary>
		/// Path points dragged since InitBoard; zero means no move has been made yet, which
		/// TryClose checks.
		/// </summary>
		private int _stepsCounter;
		private IPuzzleController _controller;
		/// <summary>
		/// Remaining count per goal color. CheckTurns lowers and removes entries, so a failed
		/// attempt leaves it reduced until SetColors rebuilds it.
		/// </summary>
		private Dictionary<Colors, int> _goals;
		private PuzzleSolveWindowInfo _windowInfo;
		private Coroutine _hintCoroutine;
		/// <summary>
		/// Starting board taken right after initialization; each move is replayed on a clone of it,
		/// never on the snapshot itself.
		/// </summary>
		private Game _internalFieldState;

		protected override EWindowType WindowType => EWindowType.PuzzleSolve;
		public override bool isNeedToUseBlur => false;
		public override bool isWholeScreenWindow => true;
		public override bool canBeClosedWithBackButton => true;

		/// <summary>
		/// Unsubscribing is needed because InitBoard adds OnMove and OnMoveEnd again; otherwise
		/// each retry would stack another handler.
		/// </summary>
		public void TryAgain()
		{
			GameObjectUtils.ClearChildren(_colorsToCollect.transform);
			SetColors(_windowInfo.collection.GetPuzzleById(PuzzleController.currentPuzzleId).goal);
			_driver.OnMoveEnd   -= OnMoveEnd;
			_driver.OnMove -= OnMove;
			InitViews();
			InitBoard();
		}

		/// <summary>
		/// The confirmation is skipped when the hint was already confirmed here, was used before
		/// for this puzzle, or the puzzle's progress equals 3. Otherwise ProcessShowHint runs only
		/// from the box's green button.
		/// </summary>
		public void ShowHint()
		{
			if (_isHintConfirmed || _controller.CheckIfHintWasUsed(PuzzleController.currentPuzzleId) ||
			    _controller.GetPuzzleProgressById(PuzzleController.currentPuzzleId).progress == 3)
			{
				ProcessShowHint();
			}
			else
			{
				WndMessageBox.ShowLocalized(
					"ET_CONFIRM_PUZZLE_HINT",
					new[]
					{
						new MessageBoxButtonInfo {type = MessageBoxButtonType.Cancel},
						new MessageBoxButtonInfo
						{
							type = MessageBoxButtonType.CustomGreen,
							customButtonTitle = "ET_SHOW_HINT",
							onPressButton = ProcessShowHint
						}
					},
					null, true, false);
			}
		}

		protected override void onShow(BaseWindowInfo info)
		{
			base.onShow(info);
			_windowInfo = (PuzzleSolveWindowInfo)info;
			_isHintConfirmed = false;
			_controller = _windowInfo.controller;
			WinManager.instance.BlockWindowShowing((M3WindowType)EWindowType.OpenChest);
			_controller.OnPuzzleComplete += PuzzleCompleteHandler;
			SetColors(_windowInfo.collection.GetPuzzleById(PuzzleController.currentPuzzleId).goal);
			InitViews();
			InitBoard();
			PuzzleTutorial.ReportSolveWindowStarted();
		}

		protected override void OnClose()
		{
			_driver.OnMove -= OnMove;
			_driver.OnMoveEnd   -= OnMoveEnd;
			_controller.OnPuzzleComplete -= PuzzleCompleteHandler;
			GameObjectUtils.ClearChildren(_colorsToCollect.transform);
			WinManager.instance.UnblockWindowShowing((M3WindowType)EWindowType.OpenChest);
			PuzzleTutorial.ReportSolveWindowClosed();
			Timer.instance.Remove(ShowTryAgainButton);

			if (_hintCoroutine != null)
			{
				StopCoroutine(_hintCoroutine);
				_arrow.gameObject.SetActive(false);
				_hintCoroutine = null;
			}
		}

		/// <summary>
		/// Hint use is recorded before the arrow starts, so the later solved report carries it.
		/// InitViews is handed to the hint runner as its callback.
		/// </summary>
		private void ProcessShowHint()
		{
			_controller.SetHintWasUsed(PuzzleController.currentPuzzleId);
			_isHintConfirmed = true;
			UpdateAndSortPanels(true);
			_hintButton.SetActive(false);
			var showHint = new ShowM3Path();
			_hintCoroutine = StartCoroutine(
				showHint.RunHint(_windowInfo.puzzle.hint, _arrow, InitViews));
		}

		/// <summary>
		/// Adds one icon and one dictionary entry per demand; Dictionary.Add throws if two demands
		/// share a color.
		/// </summary>
		private void SetColors(UnitColorDemand[] colorDemands)
		{
			_goals = new Dictionary<Colors, int>();
			for (var i = 0; i < colorDemands.Length; i++)
			{
				var colorToCollect = _colorsToCollect.transform.AddChildSimple(_colorPrefab);
				colorToCollect.SetData(colorDemands[i]);
				
				_goals.Add(colorDemands[i].color, colorDemands[i].count);
			}

			_colorsToCollect.Reposition();
		}

		/// <summary>
		/// The steps label shows the last entry of the puzzle's steps. The counter restarts at zero
		/// and input resumes here, which is the only place that undoes the pause made in OnMoveEnd.
		/// </summary>
		private void InitBoard()
		{
			//Init the field and driver
			_driver.Initialize(new Match3State(0, new Field(_windowInfo.puzzle.colors), new Colors[2]), true);

			if (_driver.game == null)
			{
				throw new InvalidOperationException("Game state is null");
			}

			_internalFieldState = _driver.game.Clone();
			_driver.Field.Camera = NGUITools.FindCameraForLayer(gameObject.layer);
			_driver.OnMoveEnd   += OnMoveEnd;
			_driver.OnMove += OnMove;
			_stepsCounter = 0;
			_stepsToSolve.text =
				string.Format(Locale.GetText(MOVES_TO_SOLVE),
					_windowInfo.collection.GetPuzzleById(PuzzleController.currentPuzzleId).steps.Last());
			_stepsMade.text = string.Format(Locale.GetText(MOVES_MADE), _stepsCounter);

			_driver.Field.ResumeUserInteractions();
		}

		/// <summary>
		///   <para>Closes the window only before the first move or when try again is shown.</para>
		/// </summary>
		public override void TryClose()
		{
			// An active try-again panel means the attempt has already failed, so closing is
			// allowed then as well.
			if ((_stepsCounter == 0) || _tryAgain.activeSelf)
			{
				base.TryClose();
			}
		}

		private void InitViews()
		{
			_tryAgain.SetActive(false);
			_goalContainer.SetActive(true);
			var withHint = _windowInfo.puzzle.hint != null;
			_hintButton.SetActive(withHint);
		}

		/// <summary>
		/// Each path part adds its point count: a 3-point part raises the counter from 2 to 5.
		/// </summary>
		private void OnMove(PointsPath movePathPart)
		{
			_hintButton.SetActive(false);
			
			_stepsCounter += movePathPart.Count;
			_stepsMade.text = string.Format(Locale.GetText(MOVES_MADE), _stepsCounter);
		}

		/// <summary>
		/// Replaying the whole path on a fresh copy of the snapshot makes every attempt start from
		/// the same board. Success reports the path's point count; failure reports 0 and queues the
		/// try-again panel after 0.25 seconds.
		/// </summary>
		private void OnMoveEnd(PointsPath pointsPath)
		{
			if (_hintCoroutine != null)
			{
				StopCoroutine(_hintCoroutine);
				_arrow.gameObject.SetActive(false);
				_hintCoroutine = null;
			}

			//Try to move by command
			//Pause user interections
			_driver.Field.PauseUserInteractions();
			var internalFieldState = _internalFieldState.Clone();
			var turns = internalFieldState.MoveAndCollapse(new Move(pointsPath));

			//check goal
			if (CheckTurns(turns))
			{
				//if complete send result with steps count
				SendResult(pointsPath.Count);
			}
			else
			{
				//else if goal is not achieved try again is appeared
				SendResult(0);
				_driver.AnimationPlayer.AppendWaitForSeconds(0.25f);
				_driver.AnimationPlayer.AppendAction(() => { ShowTryAgainButton(); });
			}
		}

		/// <summary>
		/// Null turns count as failure, and colors outside _goals are ignored. Example: with goals
		/// Red 3, matches Red 2 then Red 2 take Red to -1 and remove it, and the method returns
		/// true when no other goal remains.
		/// </summary>
		private bool CheckTurns([CanBeNull] GameTurns turns)
		{
			if (turns == null)
			{
				return false;
			}

			for (var index = 0; index < turns.Count; index++)
			{
				var turn = turns.GetTurn(index);
				foreach (var matchSummary in turn.matches.GetMatchSummaries())
				{
					//if excess part of match
					if (!_goals.ContainsKey(matchSummary.Color))
						continue;
					//if there is reqwared color
					_goals[matchSummary.Color] -= matchSummary.Count;
					if (_goals[matchSummary.Color] <= 0)
						_goals.Remove(matchSummary.Color);
				}
			}

			return _goals.Count == 0;
		}

		/// <summary>
		/// Queued on the animation player, so the report runs after the animations already queued;
		/// the hint flag is read at that moment.
		/// </summary>
		private void SendResult(int steps)
		{
			_driver.AnimationPlayer.AppendAction(() =>
			{
				_controller.SendPuzzleSolved(PuzzleController.currentPuzzleId, steps,
					_controller.CheckIfHintWasUsed(PuzzleController.currentPuzzleId));
			});
		}

		/// <param name="puzzleCompletionInfo">
		///   <para>Completion puzzle info.</para>
		/// </param>
		/// <summary>
		///   <para>Goal complete reaction.</para>
		/// </summary>
		private void PuzzleCompleteHandler([NotNull] IPuzzleCompletionInfo puzzleCompletionInfo)
		{
			_driver.AnimationPlayer.AppendWaitForSeconds(_waitAfterCollapse);
			_driver.AnimationPlayer.AppendAction(() =>
			{
				WinManager.instance.ShowWindow(new PuzzleCompleteWindowInfo(puzzleCompletionInfo,
					_windowInfo.catalog.chestPrototypes,
					TryAgain, Close,
					_windowInfo.catalog.puzzlesCollection.GetPuzzleById(PuzzleController.currentPuzzleId), _stepsCounter));
			});
		}

		/// <summary>
		///   <para>Shows try again and hides hint and goal.</para>
		/// </summary>
		private void ShowTryAgainButton()
		{
			// Runs from an action that is already on the queue, so its wait and action follow it.
			// With the defaults, the panel appears 0.25 + 0.2 = 0.45 seconds after the failed
			// move's earlier queued items.
			_driver.AnimationPlayer.AppendWaitForSeconds(_waitAfterCollapse);
			_driver.AnimationPlayer.AppendAction(() =>
			{
				_tryAgain.SetActive(true);
				_hintButton.SetActive(false);
				_goalContainer.SetActive(false);
			});
		}
	}
}
