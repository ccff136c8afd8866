/*
 * Opens the puzzle list window from the lobby. It first requests puzzle data, then builds the
 * window info from the catalog and the puzzle controller. The show step goes through
 * PuzzleTutorial. Profile updates are ignored.
 */
using System;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Profile;
using Tutorial.PuzzleWindow;
using UI.Puzzles;

namespace UI.Lobby.Controls
{
	public class LobbyGoToTrainingButton : LobbyUserProfileListener
	{
		[UsedImplicitly]
		public void ShowTutorialsList()
		{
			IUserProfileController userCtl = model.profileController;
			userCtl.puzzleController.RequestData();
			var puzzleListWndInfo = new PuzzleListWindowInfo(catalog.puzzlesCollection, userCtl.puzzleController, catalog);
			Action showPuzzleList = delegate
			{
				WinManager.instance.ShowWindow(puzzleListWndInfo);
			};
			// The window is not shown here directly; the show action is passed as a delegate to
			// SyncWithTutorial.
			PuzzleTutorial.SyncWithTutorial(showPuzzleList);
			PuzzleTutorial.ReportSolveWindowPended();
		}

		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
		}
	}
}
