using System.Collections.Generic;
using System.Linq;
using M3;
using M3.Components;
using Model;
using NorleTia.WinSystem;
using UI.Battle;
using UI.Collection;
using UI.Deck;
using UI.Puzzles;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Puzzle;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.DeckSelection;
using UI.Windows.Match3.Wnd.Disenchant;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using User;
using UI.Helpers;
using UI.Lobby;
using UI.Lobby.BattleButton.Elements;
using UI.Lobby.Controls;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.Wait;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The collection, card craft and disenchant, decks and training puzzles, from the lobby after a boot, against the
	/// server stand-in.
	/// </summary>
	public class CollectionTests : StartedGameTest
	{
		/// <summary>The lobby, its first-visit tutorials seen.</summary>
		static new IGameModel EnterTheLobby()
		{
			// Hides the base method with new, and hands back the model for the tests' chains.
			StartedGameTest.EnterTheLobby();
			return Model();
		}

		/// <summary>The collection page, once the lobby screen has started it (LobbyScreen.Start: CollectionWindow.Init).</summary>
		static CollectionWindow OpenTheCollection()
		{
			LobbyScreen screen = null;
			// The screen must exist and have left Undefined: its Start inits the collection window
			// before the state is set.
			Assert.True(RunUntil(() => (screen = Object.FindObjectOfType<LobbyScreen>()) != null
				&& screen.currentScreenState != LobbyScreen.CurrentScreenState.Undefined));
			return screen.collectionWindow;
		}

		static T Shown<T>() where T : BaseWindow
		{
			// Null when no window of the type shows; the tests wait on that null for a window to
			// close.
			return WinManager.instance.allShowingWindows.OfType<T>().FirstOrDefault();
		}

		/// <summary>The cards a faction's page shows, in order: a group title, or a card's title and amount.</summary>
		static string[] PageOf(CollectionWindow page, int factionIndex)
		{
			var items = Items(page, factionIndex);
			// A faction with no page yet reads as empty, so a wait on Length > 0 keeps waiting.
			if (items == null) return new string[0];
			// Only the grid's direct children, in reading order: y descending is top to bottom,
			// then x ascending. A child without a card is a group title label.
			return items.gridCG.GetComponentsInChildren<Transform>(false).Where(t => t.parent == items.gridCG.transform)
				.OrderBy(t => -t.localPosition.y).ThenBy(t => t.localPosition.x)
				.Select(t => t.GetComponent<UnitCardVisual>() is UnitCardVisual card
					? card.cardInfo.info.title + " x" + card.cardInfo.amount + (card.cardInfo.newMarkerOn ? " new" : "")
					: t.GetComponent<UILabel>().text)
				.ToArray();
		}

		static CollectionWindowItems Items(CollectionWindow page, int factionIndex)
		{
			// Inactive pages are included, so a faction's page is found by its index even when not
			// shown. Null past the last faction.
			return page.PagesItemsControl.GetComponentsInChildren<CollectionWindowItems>(true).ElementAtOrDefault(factionIndex);
		}

		static string Page(CollectionWindow page, int factionIndex)
		{
			return string.Join(", ", PageOf(page, factionIndex));
		}

		/// <summary>
		/// The collection page: the player's cards first, then the cards not found yet by arena, a page a faction; the
		/// search, mana and rarity filters, the faction switch and its craft marker.
		/// </summary>
		[Fact]
		public void CollectionGroupsTheFactionsCardsAndFiltersThem()
		{
			BootNewUser();
			EnterTheLobby();
			var page = OpenTheCollection();
			var gui = page.gui;
			// The page fills after it opens, so the test waits for it first.
			Assert.True(RunUntil(() => PageOf(page, 0).Length > 0));
			Assert.Equal("My cards, Archer x3, Footman x4, Cleric x3, Holy Light x2, Knight x1, Arena 2, Griffin Rider x0", Page(page, 0));
			Assert.Equal("My cards, Goblin x2, Slinger x1, Arena 1, Fireball x0, Shaman x0, Arena 2, Ogre x0, Dragon Whelp x0", Page(page, 1));

			gui.searchInput.value = "kni"; // its onChange: OnInput
			Assert.True(RunUntil(() => Page(page, 0) == "My cards, Knight x1"), Page(page, 0));

			gui.ShowFilters(); // clears the search
			// Only the second mana box (index 1) is checked.
			for (var i = 0; i < gui.manaCheckBoxes.Count; i++) gui.manaCheckBoxes[i].value = i + 1 == 2;
			gui.ToggleManaCheckBox();
			Assert.True(RunUntil(() => Page(page, 0) == "My cards, Archer x3, Footman x4"), Page(page, 0));

			// All mana boxes back on, so only the rarity filter narrows the page.
			foreach (var toggle in gui.manaCheckBoxes) toggle.value = true;
			gui.ToggleManaCheckBox();
			for (var i = 0; i < gui.rarityCheckBoxes.Count; i++) gui.rarityCheckBoxes[i].value = i == (int)UI.Components.ItemsFilter.Rarity.Epic;
			gui.ToggleRarityCheckBox();
			// No epic card is owned, so only the Arena 2 group and its Griffin Rider remain.
			Assert.True(RunUntil(() => Page(page, 0) == "Arena 2, Griffin Rider x0"), Page(page, 0));

			foreach (var toggle in gui.rarityCheckBoxes) toggle.value = true;
			gui.ToggleRarityCheckBox();
			gui.FractionRight();
			Assert.True(RunUntil(() => page.PagesItemsControl.GetCurrentPage() == Items(page, 1)));
			Assert.Equal("4", gui.craftMarkerValue.text); // the Chaos cards the player's 60 dust makes
			Assert.True(gui.craftMarkerContainer.activeSelf);
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// A card not found yet, tapped on the collection page: its window makes it for the faction's dust; the collection
		/// then holds it, marked new until it is looked at, and a second one is refused: the dust left is not enough.
		/// </summary>
		[Fact]
		public void CardIsCraftedForDustAndRefusedWithoutIt()
		{
			BootNewUser();
			var collection = EnterTheLobby().profileController.collectionInfo;
			var page = OpenTheCollection();
			Assert.True(RunUntil(() => PageOf(page, 1).Length > 0));
			Items(page, 1).GetCard(203).OnTap(); // Shaman (50 dust), not found yet
			var window = Shown<WndCardCraft>();
			Assert.Equal("60", window.dustCount.text);
			Assert.True(window.dustBlock.btnCreateEnabled.activeSelf);

			window.OnCreateUnitTap(); // the create button
			// 60 dust less Shaman's 50 leaves 10 for faction 2, as asserted below.
			Assert.True(RunUntil(() => collection.userUnits.GetItemCount(203) == 1));
			Assert.Equal(203, (int)server.Received("user.unit.craft").Single()["idUnit"]);
			Assert.Equal(10, collection.GetDustAmountForFaction(2));
			// The label follows the model a frame or more later, so it is awaited.
			Assert.True(RunUntil(() => window.dustCount.text == "10"));
			Assert.False(window.dustBlock.btnCreateEnabled.activeSelf);
			Assert.True(window.dustBlock.btnCreateDisabled.activeSelf);
			Assert.Contains("Shaman x1 new", PageOf(page, 1));

			window.CloseBtn();
			Assert.True(RunUntil(() => Shown<WndCardCraft>() == null));
			// Tapping the card again reopens its window and clears the new marker. No second craft
			// is sent: 10 dust is under the 50 it costs.
			Items(page, 1).GetCard(203).OnTap();
			Assert.Equal(0, collection.GetNewCount(2));
			Assert.Single(server.Received("user.unit.craft"));
			// Its top panel's bank button (once the lobby's first centring is over): the lobby's bank page, the window closed.
			var screen = StartedLobbyScreen();
			Shown<WndCardCraft>().GetComponentInChildren<WndCardCraftTopPanel>().OpenBank();
			Assert.True(RunUntil(() => Shown<WndCardCraft>() == null && screen.currentScreenState == LobbyScreen.CurrentScreenState.Bank));
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// Disenchanting the only Knight, which the player's deck holds: the card's window warns that the deck breaks,
		/// and only its disenchant button sends the card to dust; the deck is then incomplete.
		/// </summary>
		[Fact]
		public void DisenchantingADecksLastCopyWarnsFirst()
		{
			BootNewUser();
			var model = EnterTheLobby();
			var collection = model.profileController.collectionInfo;
			var page = OpenTheCollection();
			Assert.True(RunUntil(() => PageOf(page, 0).Length > 0));
			Items(page, 0).GetCard(104).OnTap();
			var window = Shown<WndCardCraft>();
			Assert.True(window.dustBlock.btnDisenchantHalfEnabled.activeSelf);

			window.OnDisenchantWithConfirmationTap();
			// The warning names the deck the Knight is in.
			Assert.Contains("Order", ShownMessageBox());
			// Nothing is sent before the box is confirmed.
			Assert.Empty(server.Received("user.unit.disenchant"));

			PressMessageBox(MessageBoxButtonType.CustomGreen);
			Assert.True(RunUntil(() => collection.userUnits.GetItemCount(104) == 0));
			Assert.Equal(104, (int)server.Received("user.unit.disenchant").Single()["idUnit"]);
			// The only Knight gives faction 1 its 25 dust.
			Assert.Equal(25, collection.GetDustAmountForFaction(1));
			Assert.True(RunUntil(() => !model.profileController.deckController.decks.Single().isCorrect));
			Assert.Equal("25", window.dustCount.text);
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>The collection page's dust button: the faction's cards beyond what a deck may hold, all sold for dust.</summary>
		[Fact]
		public void DisenchantAllSellsTheFactionsExcess()
		{
			BootNewUser();
			var collection = EnterTheLobby().profileController.collectionInfo;
			var page = OpenTheCollection();
			Assert.True(RunUntil(() => PageOf(page, 0).Length > 0));
			Assert.True(Items(page, 0).dustButtonIconEnabled.gameObject.activeSelf);

			page.SellUnusedCards();
			var window = Shown<DisenchantWindow>();
			Assert.Equal(new[] { "x1", "x0", "x0", "x0" }, window.itemsByRarity.Select(item => item.cardsCount.text)); // a third Cleric (uncommon, 2 a deck)
			Assert.Equal("10", window.totalDust.text);

			window.DisenchantAll();
			// The third Cleric goes, leaving the 2 a deck may hold.
			Assert.True(RunUntil(() => collection.userUnits.GetItemCount(103) == 2));
			// The request names the faction, not the cards sold.
			Assert.Equal(1, (int)server.Received("user.unit.disenchantAll").Single()["factionId"]);
			Assert.Equal(10, collection.GetDustAmountForFaction(1));
			Assert.Equal(4, collection.userUnits.GetItemCount(101)); // commons are not in the excess
			Assert.True(RunUntil(() => Items(page, 0).dustAmountLabel.text == "10"));
			Assert.True(Items(page, 0).dustButtonIconDisabled.gameObject.activeSelf);
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>The card of a unit that a deck editor's pool shows.</summary>
		static UnitCardVisual CardOf(UI.Components.CardsPool pool, int unitId)
		{
			// Active cards only; Single fails if the pool shows the unit twice or not at all.
			return pool.GetComponentsInChildren<UnitCardVisual>(false).Single(card => card.cardInfo.info.id == unitId);
		}

		/// <summary>
		/// The deck selection, as the lobby's battle button opens it: a new deck is made there for a faction, filled with
		/// its cards and saved (user.deck.create); chosen then in the selection, it is the current deck (user.deck.current).
		/// Incomplete, it is refused for a battle, and the box's to-deck-edit button opens the editor on it once the decks come.
		/// </summary>
		[Fact]
		public void NewDeckOfAFactionIsSavedAndChosenAsCurrent()
		{
			BootNewUser();
			var model = EnterTheLobby();
			model.tutorialSystem.MarkTutorialAsCompleted("deckEditionModeTutorial"); // a player who has been through it
			var button = BattleButton();
			var deckName = button.GetComponentInChildren<BBEDeckName>().transform.Find("Label").GetComponent<UILabel>();
			Assert.Equal("Order", deckName.text);
			button.GetComponentInChildren<BBEChangeDeck>().OnPressed();
			var selection = Shown<DeckSelectionWindow>();
			// A new user has the one Order deck.
			Assert.Equal(new[] { "Order" }, selection.buttonsGrid.GetComponentsInChildren<DeckSelectionButton>().Select(b => b.deckName.text));

			selection.OnCreateDeckClicked();
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() != null && Shown<DeckSelectionWindow>() == null));
			var edition = Shown<DeckEditionWindow>();
			var factions = edition.selectFraction.itemsGrid.GetComponentsInChildren<SelectFractionItem>();
			Assert.Equal(new[] { "Order", "Chaos" }, factions.Select(f => f.title.text));
			// Index 1 is Chaos, in the order the titles show.
			factions[1].OnTap();
			var edit = edition.editDeck;
			Assert.Equal("Chaos", edit.deckNameLabel.text);
			// Two 201 and one 202 make the 3 of 8.
			foreach (var unitId in new[] { 201, 201, 202 }) CardOf(edit.allCardsPool, unitId).OnTap();
			Assert.Equal("3/8", edit.deckCountHint.labels[0].text);

			edit.editDeckGUI.OnSaveButtonTap();
			Assert.True(RunUntil(() => model.profileController.deckController.decks.Length == 2));
			var created = server.Received("user.deck.create").Single();
			Assert.Equal(("Chaos", 2), ((string)created["title"], (int)created["factionId"]));
			// The order of units is not asserted, so both sides are sorted.
			Assert.Equal(new[] { 201, 201, 202 }, created["units"].AsArray().Select(u => (int)u).OrderBy(u => u));
			edition.guiBottom.OnBackButton();
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() == null));

			button.GetComponentInChildren<BBEChangeDeck>().OnPressed();
			Assert.True(RunUntil(() => Shown<DeckSelectionWindow>() != null));
			var chaos = Shown<DeckSelectionWindow>().buttonsGrid.GetComponentsInChildren<DeckSelectionButton>().Single(b => b.deckName.text == "Chaos");
			Assert.True(chaos.deckInvalidSign.activeSelf); // 3 cards of 8
			chaos.SetDeckAsCurrent();
			// The current deck leaves id 1, the Order deck.
			Assert.True(RunUntil(() => model.profileController.profile.currentDeckId != 1 && Shown<DeckSelectionWindow>() == null));
			// The id stored as current is the one sent in user.deck.current.
			Assert.Equal((int)server.Received("user.deck.current").Last()["iddeck"], model.profileController.profile.currentDeckId);
			Assert.Equal("Chaos", model.profileController.deckController.GetCurrentDeck(model.profileController).title);
			Assert.True(RunUntil(() => deckName.text == "Chaos"));

			button.GetComponentInChildren<BBEStartBattle>().OnPressed();
			Assert.Equal(Locale.GetText("ET_BROKEN_DECK_WARNING"), ShownMessageBox());
			// Counted first, so exactly one more user.deck.show must follow the box's button.
			int asked = server.Received("user.deck.show").Count;
			PressMessageBox(MessageBoxButtonType.CustomGreen); // to deck edit: the decks asked for, then the editor
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() != null && Shown<WaitWindow>() == null));
			Assert.Equal(asked + 1, server.Received("user.deck.show").Count);
			Assert.Equal("Chaos", Shown<DeckEditionWindow>().editDeck.deckNameLabel.text);
			Shown<DeckEditionWindow>().guiBottom.OnBackButton();
			Assert.True(RunUntil(() => !WinManager.instance.allShowingWindows.Any()));
			// No battle is asked for with an incomplete deck.
			Assert.Empty(server.Received("battle.start.pvp.request"));
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// The deck editor, from the collection page's deck button: a card is added only within the deck's size, the
		/// rarity's limit and the copies owned; the edited deck is saved (user.deck.update), then deleted once confirmed.
		/// </summary>
		[Fact]
		public void DeckIsEditedWithinItsLimitsSavedAndDeleted()
		{
			BootNewUser();
			var model = EnterTheLobby();
			model.tutorialSystem.MarkTutorialAsCompleted("deckEditionModeTutorial"); // a player who has been through it
			var decks = model.profileController.deckController;
			var page = OpenTheCollection();
			Assert.True(RunUntil(() => PageOf(page, 0).Length > 0));
			page.deckButton.ShowSelectDeckToEdit();
			Shown<DeckSelectionWindow>().buttonsGrid.GetComponentInChildren<DeckSelectionButton>().SetDeckAsCurrent(); // edits it
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() != null));
			var edition = Shown<DeckEditionWindow>();
			var edit = edition.editDeck;
			Assert.Equal("8/8", edit.deckCountHint.labels[0].text);

			CardOf(edit.allCardsPool, 103).OnTap(); // a second Cleric: the deck is full
			// The full deck refused the Cleric: still one copy.
			Assert.Equal(1, decks.decks[0].units.Count(u => u == 103));
			CardOf(edit.userCardsPool, 101).OnTap(); // a Footman out
			CardOf(edit.allCardsPool, 103).OnTap(); // a second Cleric in
			CardOf(edit.userCardsPool, 102).OnTap(); // an Archer out
			Assert.Equal("7/8", edit.deckCountHint.labels[0].text);
			CardOf(edit.allCardsPool, 103).OnTap(); // a third (3 owned): past the uncommon limit, 2
			Assert.Equal("7/8", edit.deckCountHint.labels[0].text);
			// The refusal shows its hint after a delay.
			Assert.True(RunUntil(() => edit.hint.textValue.text == Locale.GetText("ET_DECK_NO_ENOUGH_PLACE")));
			CardOf(edit.allCardsPool, 104).OnTap(); // a second Knight: one owned
			Assert.Equal("7/8", edit.deckCountHint.labels[0].text);
			// The Archer back fills the deck again.
			CardOf(edit.allCardsPool, 102).OnTap();
			Assert.Equal("8/8", edit.deckCountHint.labels[0].text);

			edit.editDeckGUI.OnSaveButtonTap();
			Assert.True(RunUntil(() => decks.decks[0].units.Count(u => u == 103) == 2));
			var update = server.Received("user.deck.update").Single();
			Assert.Equal(1, (int)update["iddeck"]);
			// The order of units is not asserted, so both sides are sorted.
			Assert.Equal(new[] { 101, 102, 102, 103, 103, 104, 106, 106 }, update["units"].AsArray().Select(u => (int)u).OrderBy(u => u));
			Assert.True(decks.decks[0].isCorrect);

			edition.guiBottom.OnDeleteButton();
			// The box only asks; nothing is deleted until its red button.
			ShownMessageBox();
			Assert.Empty(server.Received("user.deck.delete"));
			PressMessageBox(MessageBoxButtonType.CustomRed);
			Assert.True(RunUntil(() => decks.decks.Length == 0));
			Assert.Equal(1, (int)server.Received("user.deck.delete").Single()["iddeck"]);
			// Deleting closes both the editor and the selection it came from.
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() == null && Shown<DeckSelectionWindow>() == null));
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>Whether a part of a puzzle button (its state, a star, its chest) shows.</summary>
		static bool Shows(PuzzleButton button, string part)
		{
			// A part missing from the button throws instead of reading as hidden.
			return button.transform.Find(part).gameObject.activeSelf;
		}

		/// <summary>
		/// The training list, as the lobby's training button opens it: the first puzzle open with its chest, the next
		/// ones locked. Started from its button, the puzzle is played on the board: a move that misses the goal earns no
		/// star and is tried again; the goal met sends user.tutorial.finish with the steps made, for 3 stars and the chest.
		/// Back on the list the puzzle is done and the next one open; its hint, once confirmed, is marked used and its
		/// chest leaves the list.
		/// </summary>
		[Fact]
		public void TrainingPuzzleFromTheListIsSolvedForStarsAndAChest()
		{
			var waits = new List<string>();
			// Substring(17) drops the 17-character prefix "[TS] Start wait: " and keeps the step's
			// name.
			Application.LogCallback record = (message, stack, type) => { if (message.StartsWith("[TS] Start wait: ")) waits.Add(message.Substring(17)); };
			Application.logMessageReceived += record;
			BootNewUser();
			var model = EnterTheLobby();
			var puzzles = model.profileController.puzzleController;
			Object.FindObjectOfType<LobbyGoToTrainingButton>().ShowTutorialsList();
			Assert.True(RunUntil(() => Shown<PuzzleListWindow>() != null));
			// (found anywhere: a tutorial's highlight takes a button out of the list while it lasts)
			PuzzleButton Button(int id) => Object.FindObjectsOfType<PuzzleButton>().Single(b => b.name == id.ToString());
			Assert.True(Shows(Button(1), "Enabled") && Shows(Button(1), "Enabled/Chest") && !Shows(Button(1), "Stars/Star0/On"));
			Assert.True(Shows(Button(2), "Locked") && Shows(Button(3), "Locked"));

			Assert.True(RunUntil(() => waits.Contains(":tr.startPuzzle"))); // its tutorial points at the button
			Button(1).ClickHandler();
			PuzzleSolveWindow solve = null;
			Assert.True(RunUntil(() => (solve = Shown<PuzzleSolveWindow>()) != null));
			Assert.True(RunUntil(() => model.tutorialSystem.IsTutorialPlayedNow("explainPuzzleSolutionUI")));
			// The tutorial's tap is sent through UICamera as a click on the window.
			UICamera.onClick(solve.gameObject); // the tutorial's tap
			var board = solve.GetComponentInChildren<Match3Driver>();
			Drag(board.Field, new Point(0, 0), new Point(1, 0)); // no match
			PuzzleCompleteWindow result = null;
			Assert.True(RunUntil(() => (result = Shown<PuzzleCompleteWindow>()) != null && solve.transform.Find("TryAgain").gameObject.activeSelf));
			// The result's incomplete view, no star on; its try-again puts the board back and closes it.
			Assert.True(result.transform.Find("Incomplete").gameObject.activeSelf && !result.transform.Find("Complete").gameObject.activeSelf);
			Assert.False(result.transform.Find("Incomplete/Stars/Star0/On").gameObject.activeSelf);
			result.TryAgain();
			Assert.True(RunUntil(() => Shown<PuzzleCompleteWindow>() == null && !solve.transform.Find("TryAgain").gameObject.activeSelf));

			Drag(board.Field, new Point(0, 1), new Point(1, 1)); // a column of three Green: the goal
			// The puzzle's finish is the second user.tutorial.finish received, so the wait is on
			// two.
			Assert.True(RunUntil(() => server.Received("user.tutorial.finish").Count == 2 && (result = Shown<PuzzleCompleteWindow>()) != null));
			var finish = server.Received("user.tutorial.finish")[1];
			// Puzzle 1, solved in one step, with no hint.
			Assert.Equal((1, 1, false), ((int)finish["id"], (int)finish["stepsMade"], (bool)finish["isHintUsed"]));
			// The complete view (3 stars): the steps made, and the reward's chest.
			Assert.True(result.transform.Find("Complete").gameObject.activeSelf && result.transform.Find("Complete/Reward").gameObject.activeSelf);
			Assert.Equal("1", result.transform.Find("Complete/StepsMade").GetComponent<UILabel>().text);
			result.ReturnToList(); // closes the result and the solve windows
			Assert.True(RunUntil(() => Shown<PuzzleCompleteWindow>() == null && Shown<PuzzleSolveWindow>() == null
				&& Shows(Button(1), "Done") && Shows(Button(2), "Enabled")));
			// Star2 is the third star.
			Assert.True(Shows(Button(1), "Stars/Star2/On"));
			Assert.True(Shows(Button(2), "Enabled/Chest"));
			// The puzzle's chest: the lobby shows its content, taken with the chest window's button.
			OpenChestWindow chest = null;
			// The window's reward is filled after it shows, so the test waits for children.
			Assert.True(RunUntil(() => (chest = Shown<OpenChestWindow>()) != null && chest.transform.Find("Reward").childCount > 0));
			chest.GetReward();
			Assert.True(RunUntil(() => Shown<OpenChestWindow>() == null));

			Button(2).ClickHandler();
			Assert.True(RunUntil(() => (solve = Shown<PuzzleSolveWindow>()) != null));
			solve.ShowHint();
			// The hint is only marked used once its box is confirmed.
			Assert.False(puzzles.CheckIfHintWasUsed(2));
			PressMessageBox(MessageBoxButtonType.CustomGreen);
			Assert.True(puzzles.CheckIfHintWasUsed(2));
			Assert.False(solve.transform.Find("Hint").gameObject.activeSelf);
			Assert.True(RunUntil(() => !Shows(Button(2), "Enabled/Chest")));
			// Removed before the last assertion, so later logs are not recorded.
			Application.logMessageReceived -= record;
			Assert.Empty(server.Received("system.exception.create"));
		}
	}
}
