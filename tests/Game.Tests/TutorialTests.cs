using System.Linq;
using NorleTia.WinSystem;
using Model;
using Tutorial;
using UI.Collection;
using UI.Lobby;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.Disenchant;
using UI.Windows.Match3.Puzzle;
using UnityEngine;
using User;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial system from the program's start: the scene's TutorialExecutionContext runs it.</summary>
	public class TutorialTests : StartedGameTest
	{
		/// <summary>The lobby, and a training puzzle started as the puzzle list starts one (PuzzleListWindow.PuzzleStartHandler).</summary>
		static PuzzleSolveWindow OpenPuzzle()
		{
			EnterTheLobby();
			// Waits for both the lobby scene and the tutorial context's loaded data before a
			// puzzle is started.
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu") && Object.FindObjectOfType<TutorialExecutionContext>()?.tutorialSystemData != null));
			var model = Model();
			var puzzles = model.profileController.puzzleController;
			// The window is shown the way the puzzle list shows it. This must be subscribed before
			// StartPuzzle.
			puzzles.OnPuzzleStarted += puzzle => WinManager.instance.ShowWindow(
				new PuzzleSolveWindowInfo(puzzle, puzzles, model.catalog.puzzlesCollection, model.catalog));
			puzzles.StartPuzzle(1);
			PuzzleSolveWindow window = null;
			// The assignment inside the condition hands the found window out of the wait.
			Assert.True(RunUntil(() => (window = Object.FindObjectOfType<PuzzleSolveWindow>()) != null));
			return window;
		}

		[Fact]
		public void TutorialTriggeredRunsItsScenarioOnceAndIsKeptAsCompleted()
		{
			BootNewUser();
			OpenPuzzle();
			var view = Object.FindObjectOfType<TutorialView>();
			// explainPuzzleSolutionUI: the solve window started; it highlights the goal, shows its arrow and hint, and waits for a tap.
			Assert.True(RunUntil(() => view.isWorking && Model().tutorialSystem.IsTutorialPlayedNow("explainPuzzleSolutionUI")));
			Assert.True(RunUntil(() => view.GetComponentsInChildren<TutorialHintView>().Any(h => h.gameObject.activeSelf)));
			// Completion is sent to the server only when the tutorial finishes, as option "tc."
			// plus its name.
			Assert.DoesNotContain(server.Received("user.option.set"), o => (string)o["key"] == "tc.explainPuzzleSolutionUI");

			UICamera.onClick(view.gameObject);
			Assert.True(RunUntil(() => !Model().tutorialSystem.isTutorialRunning
				&& server.Received("user.option.set").Any(o => (string)o["key"] == "tc.explainPuzzleSolutionUI")));
			var set = server.Received("user.option.set").Single(o => (string)o["key"] == "tc.explainPuzzleSolutionUI");
			// The value "1" is what marks the tutorial as completed.
			Assert.Equal("1", (string)set["value"]);
			Assert.False(view.isWorking);

			// The next start: the server keeps the option, and the tutorial does not run again.
			PlayerPrefs.Save();
			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")));
			OpenPuzzle();
			// The condition never holds, so this just runs the loop for a fixed span to give the
			// tutorial a chance to start.
			RunUntil(() => false, 1);
			Assert.False(Model().tutorialSystem.isTutorialRunning);
			Assert.False(Object.FindObjectOfType<TutorialView>().isWorking);
		}

		/// <summary>The lobby's collections tab (its tab button: ScrollToCollections).</summary>
		static LobbyScreen OpenTheCollectionsTab()
		{
			EnterTheLobby();
			var screen = StartedLobbyScreen();
			screen.ScrollToCollections();
			Assert.True(RunUntil(() => screen.currentScreenState == LobbyScreen.CurrentScreenState.Collection));
			return screen;
		}

		/// <summary>
		/// The craft tutorial (dustCraft.selectCard): in the collection tab, with the dust for a card (the new user's 60
		/// Academy dust), it pages to that card and highlights it; in the card's window it points at the create button,
		/// whose press completes it.
		/// </summary>
		[Fact]
		public void CraftTutorialLeadsToTheCardWindowsCreateButton()
		{
			BootNewUser();
			var tutorials = Model().tutorialSystem;
			var collection = Model().profileController.collectionInfo;
			var screen = OpenTheCollectionsTab();
			// Entering the tab is enough to start the craft tutorial.
			Assert.True(RunUntil(() => tutorials.IsTutorialPlayedNow("dustCraft.selectCard")));

			var card = collection.GetCardThatCanBeCraftedByDefault();
			// The count taken before crafting lets the end check exactly one new copy.
			int owned = collection.userUnits.GetItemCount(card.id);
			CollectionWindowItems page = null;
			// The tutorial pages to the card on its own, so this waits until the current page
			// holds it and a hint is shown.
			Assert.True(RunUntil(() => (page = screen.collectionWindow.PagesItemsControl.GetCurrentPage()).GetCard(card.id) != null
				&& Object.FindObjectOfType<TutorialView>().GetComponentsInChildren<TutorialHintView>().Any(h => h.gameObject.activeSelf)));
			page.GetCard(card.id).OnTap();
			WndCardCraft window = null;
			Assert.True(RunUntil(() => (window = WinManager.instance.allShowingWindows.OfType<WndCardCraft>().FirstOrDefault()) != null));
			var view = Object.FindObjectOfType<TutorialView>();
			Assert.True(RunUntil(() => view.GetComponentsInChildren<TutorialArrowView>().Any(a => a.gameObject.activeSelf)));

			window.OnCreateUnitTap();
			Assert.True(RunUntil(() => server.Received("user.option.set").Any(o => (string)o["key"] == "tc.dustCraft.selectCard")));
			// Pressing create both completes the tutorial and adds one copy of the card.
			Assert.True(RunUntil(() => collection.userUnits.GetItemCount(card.id) == owned + 1));
			// No client exception may have been reported during the flow.
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// The disenchant tutorials: in the collection tab, with excess cards (the new user's Order cards), one pages to
		/// them and points at the page's disenchant-all button; in its window the other points at the window's button,
		/// whose press completes both.
		/// </summary>
		[Fact]
		public void DisenchantTutorialsLeadToTheDisenchantWindowsButton()
		{
			BootNewUser();
			// For a new user the craft tutorial also starts in this tab, so it is marked completed
			// first to let the disenchant one run.
			Model().tutorialSystem.MarkTutorialAsCompleted("dustCraft.selectCard");
			var tutorials = Model().tutorialSystem;
			var screen = OpenTheCollectionsTab();
			var view = Object.FindObjectOfType<TutorialView>();
			Assert.True(RunUntil(() => tutorials.IsTutorialPlayedNow("dustDes.urgeDisenchantWnd")
				&& view.GetComponentsInChildren<TutorialArrowView>().Any(a => a.gameObject.activeSelf)));

			screen.collectionWindow.SellUnusedCards(); // the page's button
			DisenchantWindow window = null;
			Assert.True(RunUntil(() => (window = WinManager.instance.allShowingWindows.OfType<DisenchantWindow>().FirstOrDefault()) != null));
			// The second tutorial starts only once the disenchant window is open.
			Assert.True(RunUntil(() => tutorials.IsTutorialPlayedNow("dustDes.urgeDisenchantAll")
				&& view.GetComponentsInChildren<TutorialArrowView>().Any(a => a.gameObject.activeSelf)));
			window.DisenchantAll();
			Assert.True(RunUntil(() => server.Received("user.option.set").Any(o => (string)o["key"] == "tc.dustDes.urgeDisenchantAll")));
			// One press sends exactly one disenchant-all request.
			Assert.Single(server.Received("user.unit.disenchantAll"));
			Assert.Empty(server.Received("system.exception.create"));
		}

		[Fact]
		public void TutorialWhoseConditionDoesNotHoldWaitsUntilItHolds()
		{
			BootNewUser();
			var window = OpenPuzzle();
			var tutorials = Model().tutorialSystem;
			Assert.True(RunUntil(() => tutorials.IsTutorialPlayedNow("explainPuzzleSolutionUI")));
			UICamera.onClick(window.gameObject);
			// The intro tutorial is finished first, so the running check below concerns only
			// sayContinueWithTraining.
			Assert.True(RunUntil(() => !tutorials.isTutorialRunning));

			// A move that misses the goal: the attempt's result window shows, and the solve window may close.
			var driver = window.GetComponentInChildren<M3.Components.Match3Driver>();
			// A move that misses the goal, which brings up the result window and its TryAgain
			// state.
			Drag(driver.Field, new M3.Point(0, 0), new M3.Point(1, 0));
			var puzzleComplete = (UI.Windows.Match3.M3WindowType)UI.Windows.Match3.EWindowType.PuzzleComplete;
			Assert.True(RunUntil(() => WinManager.instance.IsWindowOpened(puzzleComplete)));
			Assert.True(RunUntil(() => window.transform.Find("TryAgain").gameObject.activeSelf));
			window.TryClose();

			// sayContinueWithTraining: the solve window closed, but it waits while another window is open.
			RunUntil(() => false, 1);
			Assert.False(tutorials.isTutorialRunning);
			Assert.DoesNotContain(server.Received("user.option.set"), o => (string)o["key"] == "tc.sayContinueWithTraining");
			// Closing the result window lets it run to completion.
			WinManager.instance.CloseWindow(puzzleComplete);
			Assert.True(RunUntil(() => server.Received("user.option.set").Any(o => (string)o["key"] == "tc.sayContinueWithTraining")));
		}
	}
}
