/*
 * Shows a scrollable list of puzzle buttons and opens the solve window when the controller starts
 * a puzzle. onShow fills the grid through SetData, which also picks the current button, then
 * subscribes to controller and window-manager events and scrolls to that button; OnClose removes
 * the same handlers and clears the grid. Data updates refresh buttons in place by puzzle id. After
 * each window closes, the list recenters on the current button unless a chest window is pending or
 * open.
 */
using JetBrains.Annotations;
using Model;
using Model.Impl.Puzzles;
using Model.Puzzles;
using System;
using System.Collections.Generic;
using System.Linq;
using Tutorial.PuzzleWindow;
using UI.Lobby;
using UI.Puzzles;
using UnityEngine;
using Utils.Ngui;

namespace UI.Windows.Match3.Puzzle
{
	public class PuzzleListWindow : Window
	{
		[SerializeField]
		protected ArenaViewInitializer _arenaView; // клиентский компонент, который отображает арену игрока
		[SerializeField]
		protected UICenterOnChild _centerOnChild;
		[SerializeField]
		protected UIWidget _desiredScrollBounds;
		[SerializeField]
		protected PuzzleButton _puzzleButtonPrefab; // префаб кнопки, которая используется для открытия окна с боевой задачей
		[SerializeField]
		protected UIScrollView _scrollView; // компонент-движок для scrollView
		[SerializeField]
		protected UIGrid _tutorialsGrid; // контейнер, в котором отображаются кнопки боевых задач

		/// <summary>
		/// Keyed by puzzle id and created lazily. OnClose sets it to null after the grid's children
		/// are cleared, so the next show builds new buttons.
		/// </summary>
		private Dictionary<int, PuzzleButton> _buttons;

		/// <summary>
		/// Button of the last unlocked puzzle, or of the first puzzle when none is unlocked.
		/// </summary>
		private PuzzleButton _currentButton;
		private PuzzleListWindowInfo _info;

		protected override EWindowType WindowType => EWindowType.PuzzleList;
		public override bool isNeedToUseBlur => false;
		public override bool isWholeScreenWindow => true;
		public override bool canBeClosedWithBackButton => true;


		/// <summary>
		/// SetData has to run first because it assigns _currentButton, which the tutorial setup and
		/// ScrollToCurrent both read.
		/// </summary>
		protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
		{
			base.onShow(info);
			_info = (PuzzleListWindowInfo)info;
			SetData(_info.puzzlesCollection);
			PuzzleTutorial.SetupCurrentPuzzleButton(_currentButton);
			PuzzleTutorial.ReportPuzzleSelectWindowStarted();
			_arenaView.SetArenaId(Main.Game.GetModel().profileController.profile.arenaId);
			_scrollView.ResetPosition();
			_info.controller.OnDataUpdate += DataUpdateHandler;
			_info.controller.OnPuzzleStarted += PuzzleStartHandler;
			NorleTia.WinSystem.WinManager.instance.OnWindowClosed += UpdateScrollPosition;
			ScrollToCurrent();
		}

		protected override void OnClose()
		{
			Funnel.InitializationFunnel.PostBreadcrumb("leaveFromAcademy", null);

			_info.controller.OnPuzzleStarted -= PuzzleStartHandler;
			_info.controller.OnDataUpdate -= DataUpdateHandler;
			NorleTia.WinSystem.WinManager.instance.OnWindowClosed -= UpdateScrollPosition;
			GameObjectUtils.ClearChildren(_tutorialsGrid.transform);
			_scrollView.ResetPosition();
			_buttons = null;
		}

		private void DataUpdateHandler()
		{
			Action action = () => { SetData(_info.puzzlesCollection); };
			PuzzleTutorial.SyncWithTutorial(action);
		}

		/// <summary>
		/// Runs after every window close, whatever its type, and needs both the centering component
		/// and a current button.
		/// </summary>
		private void UpdateScrollPosition(NorleTia.WinSystem.WindowType type)
		{
			if (_centerOnChild == null || _currentButton == null)
			{
				return;
			}

			var chestWindowType = (M3WindowType)EWindowType.OpenChest;
			var winManager = NorleTia.WinSystem.WinManager.instance;
			var needToSkipScrolling = winManager.IsWindowPended(chestWindowType) ||
			                          winManager.IsWindowOpened(chestWindowType);

			if (needToSkipScrolling)
			{
				return;
			}

			_centerOnChild.CenterOn(_currentButton.transform);
		}

		/// <summary>
		/// Throws when the grid is gone or the collection returns null. Each unlocked puzzle
		/// overwrites _currentButton, so it ends on the last unlocked one in list order: locked
		/// flags false, false, true select index 1. The fallback takes the first dictionary entry,
		/// so at least one puzzle is expected.
		/// </summary>
		private void SetData([NotNull] IPuzzlesCollection puzzlesCollection)
		{
			if (_tutorialsGrid == null)
			{
				throw new InvalidOperationException("TutorialsGrid not set or distoyed");
			}

			var puzzles = puzzlesCollection.GetPuzzles();

			if (puzzles == null)
			{
				throw new ArgumentException("puzzles not set");
			}

			//get statuses for all puzzle
			var puzzleProgresses = GetPuzzleProgresses(puzzles, out var lastUnlockedPuzzleIndex);

			for (var i = 0; i < puzzles.Length; i++)
			{
				var puzzle = puzzles[i];
				var puzzleProgress = puzzleProgresses[i];
				var button = GetOrCreatePuzzleButton(puzzle);

				//set last unlocked puzzle as current
				if (!puzzleProgress.isLocked)
				{
					_currentButton = button;
				}

				button.SetData(puzzle, puzzleProgress.progress, puzzleProgress.isLocked, lastUnlockedPuzzleIndex == i,
					_info.controller, _info.controller.StartPuzzle);
				button.name = puzzle.id.ToString();
			}

			if (_currentButton == null)
			{
				_currentButton = _buttons.First().Value;
			}

			_tutorialsGrid.Reposition();
		}

		/// <summary>
		/// Keeps progress in puzzle order so SetData can index both arrays by i. The out index is
		/// the highest unlocked index only while GetTimeToUnlockNext() is above zero; otherwise it
		/// stays -1 and no button gets the last-unlocked flag. Example: unlocked, unlocked, locked
		/// with a positive time gives 1.
		/// </summary>
		[NotNull]
		private IPuzzleProgress[] GetPuzzleProgresses([NotNull] IList<IPuzzle> puzzles,
			out int lastUnlockedPuzzleIndex)
		{
			var puzzleProgresses = new IPuzzleProgress[puzzles.Count];
			lastUnlockedPuzzleIndex = -1;

			for (var i = 0; i < puzzles.Count; i++)
			{
				puzzleProgresses[i] = _info.controller.GetPuzzleProgressById(puzzles[i].id);

				//get index of last unlocked puzzle
				if (!puzzleProgresses[i].isLocked && _info.controller.GetTimeToUnlockNext() > 0)
				{
					lastUnlockedPuzzleIndex = i;
				}
			}

			return puzzleProgresses;
		}

		/// <summary>
		/// Reuses the stored button for a puzzle id or instantiates the prefab under the grid, so
		/// repeated refreshes never duplicate a puzzle's button.
		/// </summary>
		[NotNull]
		private PuzzleButton GetOrCreatePuzzleButton([NotNull] IPuzzle puzzle)
		{
			if (_tutorialsGrid == null)
			{
				throw new InvalidOperationException("TutorialsGrid not set or distoyed");
			}

			if (_buttons == null)
			{
				_buttons = new Dictionary<int, PuzzleButton>();
			}

			PuzzleButton button;

			if (_buttons.ContainsKey(puzzle.id))
			{
				button = _buttons[puzzle.id];
			}
			else
			{
				button = _tutorialsGrid.transform.AddChildSimple(_puzzleButtonPrefab);
				_buttons.Add(puzzle.id, button);
			}

			return button;
		}


		/// <summary>
		/// The solve window gets the same controller, collection and catalog that this window
		/// received.
		/// </summary>
		private void PuzzleStartHandler(IPuzzleToSolve puzzleToSolve)
		{
			NorleTia.WinSystem.WinManager.instance.ShowWindow(new PuzzleSolveWindowInfo(puzzleToSolve,
				_info.controller, _info.puzzlesCollection, _info.catalog));
		}

		private void ScrollToCurrent()
		{
			NGUIUtils.ScrollToChild(_scrollView, _currentButton.transform, _desiredScrollBounds, 11);
			_centerOnChild.Recenter();
		}
	}
}
