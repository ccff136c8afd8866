using System;
using System.Linq;
using Components.StartBattle;
using M3;
using M3.Components;
using Model;
using Model.Chest;
using Model.Events;
using UI.Lobby;
using UI.Lobby.BattleButton.Elements;
using UI.Battle;
using UI.Battle.Timer;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UI.Journey;
using UI.Windows.Match3.Wnd.Surrender;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Match3.Wnd.WinLoosePVEBattle;
using NorleTia.WinSystem;
using UI.Windows.Match3;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UnityEngine;
using User;
using Xunit;

namespace Game.Tests
{
	/// <summary>A battle from the lobby's battle button against the server stand-in, through the battle scene's views.</summary>
	public class BattleTests : StartedGameTest
	{
		static T Shown<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

		/// <summary>A first swap (right or down) that makes a match on the board, as a player looks for one.</summary>
		static (Point from, Point to) MatchingSwap(M3.Game game)
		{
			// Swaps right and down only, since a left or up swap is the same pair seen from the
			// other point. The swap is tried on a clone, so the real board is untouched;
			// MoveAndCollapse gives null for no match.
			foreach (var p in game.field.validPoints)
				foreach (var step in new[] { ("R", new Point(p.x + 1, p.y)), ("D", new Point(p.x, p.y + 1)) })
					if (game.field.isPointValid(step.Item2) && game.Clone().MoveAndCollapse(new Move(p, step.Item1)) != null)
						return (p, step.Item2);
			// Every board these tests reach has a matching move, so this never fails silently.
			throw new InvalidOperationException("No move makes a match.");
		}

		BattleSceneDriver EnterTheLobbyAndPress<TProcess>() where TProcess : StartBattleProcess
		{
			BootNewUser();
			return PressInTheLobby<TProcess>();
		}

		BattleSceneDriver PressInTheLobby<TProcess>() where TProcess : StartBattleProcess
		{
			EnterTheLobby();
			// Any process other than StartPVEBattleProcess presses the PVP button.
			BattleButton(typeof(TProcess) == typeof(StartPVEBattleProcess) ? "PVE" : "PVP").GetComponent<BBEStartBattle>().OnPressed();
			// On failure the message lists what the server received.
			Assert.True(RunUntil(() => ActiveSceneIs("BattleScene")), string.Join(",", server.receivedMethods));
			return UnityEngine.Object.FindObjectOfType<BattleSceneDriver>();
		}

		static bool ResultShown() => Shown<WndWinLooseBattle>() != null || Shown<WndWinLoosePVEBattle>() != null
			|| Shown<JourneyBattleFinishedWindow>() != null;

		/// <summary>The phase of the player's turn that the client began last (battle.action.beginTurn).</summary>
		string Phase() => (string)server.Received("battle.action.beginTurn").LastOrDefault()?["placeCurrent"];

		/// <summary>The player's rounds (see PlayRounds) until the battle's result window shows.</summary>
		void PlayUntilTheEnd(BattleSceneDriver view, bool placeUnits)
		{
			// At most 12 rounds, after which the battle must have ended.
			PlayRounds(view, placeUnits, 12);
			Assert.True(RunUntil(ResultShown));
		}

		/// <summary>
		/// The player's rounds, until the battle's result window shows: the hand's first unit on the first cell the server
		/// offers it (with <paramref name="placeUnits"/> off: the hand's skip button), then the rest of the turn.
		/// </summary>
		void PlayRounds(BattleSceneDriver view, bool placeUnits, int rounds)
		{
			// Found once: the same hand object serves every round.
			var hand = UnityEngine.Object.FindObjectOfType<CardsForSelect>();
			for (var round = 0; round < rounds; round++)
			{
				// && binds tighter than ||: either a result, or the choice phase with the hand and
				// its first card shown.
				Assert.True(RunUntil(() => ResultShown() || Phase() == "UnitChoose" && hand != null && hand.gameObject.activeInHierarchy
					&& hand.GetCardVisual(0, global::Model.UnitType.Unit).gameObject.activeSelf));
				// The battle may end before all the rounds are played.
				if (ResultShown()) return;
				if (placeUnits)
				{
					// The cells the server allowed for the hand's first unit, from the last
					// doAction it sent.
					var cells = Battle.BattleSystemEvents.currentBattleSystemEvents.lastDoAction
						.GetUnitsChooseActionData(Model().catalog).unitChooseInfos[0].allowedCells;
					hand.GetCardVisual(0, global::Model.UnitType.Unit).OnTap();
					// The first cell of the player's board that the server allowed.
					view.smallCardsStateDriver.ourPlayer.cards.First(item => cells.Contains(item.position)).view.OnTap();
				}
				else view.battleSceneState.userUnitCardSelectorController.OnSkip();
				EndTheTurn(view);
			}
		}

		/// <summary>The rest of the player's turn: the move phase's OK (with units on the board), a match-3 move that matches.</summary>
		void EndTheTurn(BattleSceneDriver view)
		{
			// The count before the move, so only this turn's match3 satisfies the wait.
			var match3 = server.Received("battle.action.match3").Count;
			Assert.True(RunUntil(() => Phase() != "UnitChoose"));
			// The move phase comes only with units on the board; without them the turn goes
			// straight to the match-3 move.
			if (Phase() == "UnitMove") view.smallCardsStateDriver.ourPlayer.OnOkMove();
			Assert.True(RunUntil(() => view.m3Driver.Field != null && view.m3Driver.Field.isEnabled), string.Join(",", server.receivedMethods));
			var (from, to) = MatchingSwap(view.m3Driver.game);
			Drag(view.m3Driver.Field, from, to);
			Assert.True(RunUntil(() => server.Received("battle.action.match3").Count > match3));
		}

		[Fact]
		public void PvpBattleFromTheLobbyIsPlayedGivenUpWithTheBackKeyAndLeftForTheNextView()
		{
			// The lobby's battle button: the request, the LookingForOpponent window, the opponent found, the battle scene.
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			// A PvP request from the lobby is rated.
			Assert.Equal("pvp_rating", (string)server.Received("battle.start.pvp.request").Single()["ratingType"]);

			// The hand: the first card placed on a cell it may take.
			var hand = UnityEngine.Object.FindObjectOfType<CardsForSelect>();
			Assert.True(RunUntil(() => hand.gameObject.activeInHierarchy && hand.GetCardVisual(0, global::Model.UnitType.Unit).gameObject.activeSelf));
			hand.GetCardVisual(0, global::Model.UnitType.Unit).OnTap();
			var place = view.smallCardsStateDriver.ourPlayer.cards.First(item => item.view.gameObject.activeInHierarchy);
			place.view.OnTap();
			Assert.True(RunUntil(() => server.Received("battle.action.unitChoose").Count > 0));
			var chosen = server.Received("battle.action.unitChoose").Single();
			// The cell sent must be the cell tapped.
			Assert.Equal(place.position, new Point((int)chosen["indX"], (int)chosen["indY"]));
			Assert.True(RunUntil(() => view.bigCardsStateDriver.ourPlayer.cards.Any(item => item.IsOccupiedByUnitWithId((int)chosen["idUnit"]))));

			// No unit moved: the move phase's OK button; then the match-3 phase opens the field for a move that matches.
			Assert.True(RunUntil(() => server.Received("battle.action.beginTurn").Count >= 2));
			view.smallCardsStateDriver.ourPlayer.OnOkMove();
			var board = view.m3Driver;
			Assert.True(RunUntil(() => board.Field != null && board.Field.isEnabled), string.Join(",", server.receivedMethods));
			var (from, to) = MatchingSwap(board.game);
			Drag(board.Field, from, to);
			Assert.True(RunUntil(() => server.Received("battle.action.match3").Count > 0));

			// The bot's turn: its move is found by this client's solver service, then the player's next round.
			Assert.True(RunUntil(() => server.Received("service.match3Solver.result").Count > 0));
			// Four beginTurns: the first round's choice, move and match-3 phases, then the next
			// round's choice.
			Assert.True(RunUntil(() => hand.gameObject.activeInHierarchy && server.Received("battle.action.beginTurn").Count >= 4), string.Join(",", server.receivedMethods));

			// The back key asks to give up; pressed again, it closes the question and the battle goes on. Asked again, given
			// up; the finish window's button closes the battle and loads the view the model needs next.
			PressBack();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			PressBack();
			Assert.True(RunUntil(() => Shown<WndSurrender>() == null));
			// Time for a give-up to be sent, if the closing had sent one.
			RunUntil(() => false, 0.3);
			Assert.Empty(server.Received("battle.action.giveup"));
			PressBack();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			Shown<WndSurrender>().onYes();
			Assert.True(RunUntil(() => server.Received("battle.action.giveup").Count == 1));
			Assert.True(RunUntil(() => Shown<WndWinLooseBattle>() != null));
			string sceneWhenTheWaitEnded = null;
			// ??= keeps the scene of the first wait window to close only.
			WinManager.instance.OnWindowClosed += type =>
				sceneWhenTheWaitEnded ??= M3WindowType.IsSameType(EWindowType.WaitWindow, type) ? UnityEngine.SceneManagement.SceneManager.GetActiveScene().name : null;
			Shown<WndWinLooseBattle>().OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count > 0));
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")));
			Assert.Null(Model().activeBattleRequest);
			// The wait window waits until the next view's scene is loaded.
			Assert.True(RunUntil(() => sceneWhenTheWaitEnded != null));
			Assert.Equal("Journey", sceneWhenTheWaitEnded);
		}

		/// <summary>
		/// A PvP battle played until the bot's hero falls: the win window with the cups earned and the chest, the chest in
		/// the first free slot, the profile's cups, and the lobby's cups bar moved.
		/// </summary>
		[Fact]
		public void PvpBattleIsWonWhenTheBotsHeroFallsWithItsCupsAndChest()
		{
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			PlayUntilTheEnd(view, placeUnits: true);
			var window = Shown<WndWinLooseBattle>();
			Assert.NotNull(window);
			Assert.True(window.WinGameObjects[0].activeSelf);
			// A new user starts with 0 cups, so a win's 30 makes 30 of 200.
			Assert.Equal("+30", window.CupsAdded.labels[0].text);
			Assert.Equal("30/200", window.Cups.labels[0].text);
			Assert.Equal("Wooden Chest", window.chestTitle.text);
			Assert.Equal("0", view.smallCardsStateDriver.enemyPlayer.player.healthValue.Label.text);

			window.OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count > 0 && ActiveSceneIs("Journey")));
			var events = Model().eventManager;
			Assert.Equal(30, Model().profileController.profile.cups);
			Assert.Equal(ChestInSlotState.Idle, events.GetEvent<IChestInSlot>(c => c.slotIndex == 3).state);
			EnterTheLobby();
			// The lobby's bar reads the new cups once the lobby is built again; hence the wait.
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<CupsProgressView>()?.transform.Find("Progress").GetComponent<UILabel>().text == "30/200"));
		}

		/// <summary>A battle in which the player places no unit, until the player's hero falls: the loss, no cups below 0.</summary>
		[Fact]
		public void PvpBattleIsLostWhenThePlayersHeroFallsAndTheCupsStayAtZero()
		{
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			PlayUntilTheEnd(view, placeUnits: false);
			var window = Shown<WndWinLooseBattle>();
			Assert.True(window.LooseGameObjects[0].activeSelf);
			Assert.Equal("0", window.CupsAdded.labels[0].text);
			Assert.Equal("0", view.smallCardsStateDriver.ourPlayer.player.healthValue.Label.text);
			window.OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count > 0));
			Assert.Equal(0, Model().profileController.profile.cups);
		}

		/// <summary>A PvE battle won: its window, the opponent defeated and the next one current.</summary>
		[Fact]
		public void PveBattleWonDefeatsTheOpponentAndMovesToTheNext()
		{
			var view = EnterTheLobbyAndPress<StartPVEBattleProcess>();
			PlayUntilTheEnd(view, placeUnits: true);
			var window = Shown<WndWinLoosePVEBattle>();
			Assert.NotNull(window);
			Assert.True(window.transform.Find("Win").gameObject.activeSelf);
			window.OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finishPve").Count > 0));
			var pve = Model().pveSystem;
			Assert.True(RunUntil(() => pve.state.currentOpponent.id == 2));
			Assert.True(pve.state.opponents.Single(o => o.id == 1).isDefeated);
		}

		/// <summary>
		/// Two battles from the lobby in one run, a match-3 move in each: the second battle's scene pools gems of its own (the
		/// first's went with its scene), so its move is sent and its board is the rules' replay of it.
		/// </summary>
		[Fact]
		public void SecondBattleFromTheLobbyIsPlayedWithMatch3MovesAsTheFirst()
		{
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			for (var battle = 1; battle <= 2; battle++)
			{
				// The second battle starts from the lobby left by the first battle's finish.
				if (battle == 2) view = PressInTheLobby<StartBattleProcess>();
				// The first battle's three rounds free the gems their moves clear; the second's round, a move on a new board.
				var moves = server.Received("battle.action.match3").Count;
				var rounds = battle == 1 ? 3 : 1;
				PlayRounds(view, placeUnits: false, rounds);
				// Each round sends exactly one match3.
				Assert.Equal(moves + rounds, server.Received("battle.action.match3").Count);
				var board = view.m3Driver;
				// When no animation is running, the view's field must equal the game's field, so
				// the gems shown are the ones the rules give.
				Assert.True(RunUntil(() => !board.AnimationPlayer.isRunning && board.Field.GetField().ToString() == board.game.field.ToString()));

				view.SendGiveUp();
				Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
				Shown<WndSurrender>().onYes();
				Assert.True(RunUntil(() => Shown<WndWinLooseBattle>() != null));
				Shown<WndWinLooseBattle>().OnOkButtonPressed();
				// One battle.finish per battle so far, and the battle scene left.
				Assert.True(RunUntil(() => server.Received("battle.finish").Count == battle && !ActiveSceneIs("BattleScene")));
			}
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// The hero ability: charged by the player's moves (a gem cleared a point, up to its price), offered with the hand,
		/// cast on an enemy unit it targets; the unit takes its damage and the charge starts again; charged again, it is cast
		/// again. Its view shows in the card selects only (the bot's casts play in the bot's), so each is a new cast.
		/// </summary>
		[Fact]
		public void HeroAbilityIsChargedByMovesAndCastOnAnEnemyUnitEachTimeItIsCharged()
		{
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			var casters = new System.Collections.Generic.List<int>();
			// Each hero cast, the player's or the bot's, records its caster.
			Model().activeBattleRequest.context.events.OnSpellAppliedByHero += spell => casters.Add(spell.idUser);
			var hand = UnityEngine.Object.FindObjectOfType<CardsForSelect>();
			var progress = view.smallCardsStateDriver.ourPlayer.player.abilityProgressValue;
			// Two rounds of moves charge the ability before the first cast.
			PlayRounds(view, placeUnits: true, rounds: 2);
			for (var cast = 1; cast <= 2; cast++)
			{
				if (cast == 2) PlayRounds(view, placeUnits: true, rounds: 1);
				Assert.True(RunUntil(() => hand.gameObject.activeInHierarchy && progress.text == "5 / 5" && view.heroAbility.gameObject.activeInHierarchy));
				var target = view.smallCardsStateDriver.enemyPlayer.cards.First(item => item.isOccupied);
				// CheckUnit's predicate is used only to read the unit's health.
				int id = target.GetUnitId(), health = 0;
				target.CheckUnit(unit => (health = unit.health) > 0);
				view.heroAbility.abiliyVisual.ShowDescription(); // the ability's tap
				target.view.OnTap();
				Assert.True(RunUntil(() => server.Received("battle.action.spellHeroChoose").Count == cast));
				Assert.Equal(id, (int)server.Received("battle.action.spellHeroChoose").Last()["idTarget"]);

				// The next round's state: the unit hit for 4 (or gone), the charge back at what the next move cleared (the
				// first cast's move clears 3 gems, the second's 15).
				EndTheTurn(view);
				Assert.True(RunUntil(() => Phase() == "UnitChoose" && hand.gameObject.activeInHierarchy));
				// Only after the first cast: the second cast's move clears 15 gems, enough for the
				// charge to be full again.
				if (cast == 1) Assert.NotEqual("5 / 5", progress.text);
				var after = view.smallCardsStateDriver.enemyPlayer.GetBoardItemById(id);
				// A hit of 4 removes a unit with 4 or less; one with 7 is left with 3.
				Assert.True(health <= 4 ? after == null : after.CheckUnit(unit => unit.health == health - 4));
			}
			// At least one cast is not the player's.
			Assert.Contains(casters, caster => caster != casters[0]); // the bot's too
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// The phases' timers run on the server (a tenth of their seconds here): the units phase's runs out (the hand goes,
		/// the match-3 phase follows, its timer sped up: the "are you here" window), then the match-3 one (the bot's turn
		/// follows); the window's button sends iAmHere and the timers are normal again.
		/// </summary>
		[Fact]
		public void PhaseTimersRunOutAndTheBattleMovesOnUntilThePlayerSaysTheyAreHere()
		{
			// Every phase's time on the server is a tenth of its own.
			server.timerScale = 0.1;
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			var hand = UnityEngine.Object.FindObjectOfType<CardsForSelect>();
			Assert.True(RunUntil(() => Phase() == "UnitChoose" && hand.gameObject.activeInHierarchy));

			Assert.True(RunUntil(() => Phase() == "Match3Move" && !hand.gameObject.activeInHierarchy && Shown<WndAreYouHere>() != null));
			// The phase ended by its timer, not by the client's skip.
			Assert.Empty(server.Received("battle.action.skipAction"));
			Assert.True(RunUntil(() => server.Received("service.match3Solver.result").Count > 0 && Phase() == "UnitChoose"));
			// No move was sent; the bot's turn followed the timer.
			Assert.Empty(server.Received("battle.action.match3"));

			Shown<WndAreYouHere>().UserIsHerePressed();
			Assert.True(RunUntil(() => server.Received("battle.action.iAmHere").Count == 1 && Shown<WndAreYouHere>() == null));
			// Normal again: the units phase lasts its 3 s, not the sped-up 1 s.
			RunUntil(() => false, 1.5);
			Assert.Equal("UnitChoose", Phase());
		}

		/// <summary>A new user's journey at its battle step (the first step finished), and its battle from the map's step button.</summary>
		BattleSceneDriver StartTheJourneyBattle()
		{
			BootNewUser();
			var profile = Model().profileController.profile;
			Model().journeyController.CompleteCurrentStep(); // the choice of the faction (JourneyTests)
			Assert.True(RunUntil(() => profile.journeyStepId == 2));
			// The button of step 2, the battle step.
			UnityEngine.Object.FindObjectsOfType<JourneyStepButton>().Single(b => b.orderId == 2).StartBattle();
			Assert.True(RunUntil(() => ActiveSceneIs("BattleScene")));
			// The step's battle dialogue, on the player's first turn: tapped, as it holds the battle behind its click blocker.
			var dialogue = UnityEngine.Object.FindObjectOfType<Battle.Journey.JourneyBattleDialogueHandler>().GetComponentInChildren<JourneyDialogue>();
			Assert.True(RunUntil(() => dialogue.isShown));
			dialogue.Tap();
			return UnityEngine.Object.FindObjectOfType<BattleSceneDriver>();
		}

		/// <summary>
		/// The journey's battle won: the Journey shows its result window (the win's line, the reward card); its button gives
		/// the card and moves the journey on to the next step.
		/// </summary>
		[Fact]
		public void JourneyBattleWonShowsItsRewardAndTheJourneyMovesOn()
		{
			var view = StartTheJourneyBattle();
			var collection = Model().profileController.collectionInfo;
			// The knights before the battle, so the reward is counted as one more.
			var knights = collection.userUnits.GetItemCount(104);
			PlayUntilTheEnd(view, placeUnits: true);
			var window = Shown<JourneyBattleFinishedWindow>();
			Assert.True(ActiveSceneIs("Journey"));
			Assert.True(window.transform.Find("win").gameObject.activeSelf && window.transform.Find("Reward").gameObject.activeSelf);
			Assert.Equal("The gate holds! Take this knight with you.", window.transform.Find("win/Text").GetComponent<UILabel>().text);

			RunUntil(() => false, 0.3); // its opening
			window.GetRewardAndClose();
			Assert.True(RunUntil(() => Model().profileController.profile.journeyStepId == 4));
			Assert.Equal((5, true), ((int)server.Received("user.journey.stepFinish").Last()["stepId"], server.Received("user.journey.stepFinish").Last()["eventId"] != null));
			Assert.True(RunUntil(() => collection.userUnits.GetItemCount(104) == knights + 1));
			// A journey battle ends with the step's finish, not with battle.finish.
			Assert.Empty(server.Received("battle.finish"));
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>The journey's battle lost: the loss's line; its button takes the journey back to the battle step, and the battle is asked for again.</summary>
		[Fact]
		public void JourneyBattleLostTakesTheJourneyBackToTheBattle()
		{
			var view = StartTheJourneyBattle();
			PlayUntilTheEnd(view, placeUnits: false);
			var window = Shown<JourneyBattleFinishedWindow>();
			Assert.True(window.transform.Find("lose").gameObject.activeSelf);
			Assert.Equal("They broke through. Regroup and try again.", window.transform.Find("lose/Text").GetComponent<UILabel>().text);

			RunUntil(() => false, 0.3); // its opening
			window.TryAgain();
			// The second request is the battle asked for again.
			Assert.True(RunUntil(() => server.Received("battle.start.pvp.request").Count == 2));
			Assert.Equal(2, Model().profileController.profile.journeyStepId);
			Assert.Empty(server.Received("system.exception.create"));
		}

		[Fact]
		public void RequestCancelledWhileLookingForAnOpponentStartsNoBattle()
		{
			// Matchmaking takes a second, so the window is up long enough to cancel.
			server.matchmakingSeconds = 1;
			BootNewUser();
			EnterTheLobby();
			BattleButton().GetComponent<BBEStartBattle>().OnPressed();
			Assert.True(RunUntil(() => Shown<LookingForOpponentWindow>() != null));

			Shown<LookingForOpponentWindow>().CancelRequest(); // its cancel button
			Assert.True(RunUntil(() => server.Received("battle.start.pvp.cancel").Count > 0));
			Assert.Null(Model().activeBattleRequest);
			// Past the matchmaking time, so no battle starts late.
			RunUntil(() => false, 1.5);
			Assert.Null(Model().activeBattleRequest);
			Assert.True(ActiveSceneIs("MainMenu"));
			Assert.Null(Shown<LookingForOpponentWindow>());
		}

		[Fact]
		public void PveBattleIsAgainstTheCurrentOpponentAndEndsWithThePveResult()
		{
			var view = EnterTheLobbyAndPress<StartPVEBattleProcess>();
			Assert.Equal(Model().pveSystem.state.currentOpponent.id, (int)server.Received("battle.start.pve.start").Single()["opponentId"]);

			view.SendGiveUp();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			Shown<WndSurrender>().onYes();
			Assert.True(RunUntil(() => Shown<WndWinLoosePVEBattle>() != null));
			Shown<WndWinLoosePVEBattle>().OnOkButtonPressedWhenLoose();
			Assert.True(RunUntil(() => server.Received("battle.finishPve").Count > 0));
			Assert.True(RunUntil(() => !ActiveSceneIs("BattleScene")));
		}

		/// <summary>
		/// A PvP battle given up, its result window left without OK and the game started again as the same user: the lobby
		/// shows that battle's result (the server keeps its event until battle.finish), whose OK sends battle.finish.
		/// </summary>
		[Fact]
		public void BattleResultLeftWhenTheGameClosedIsShownInTheLobby()
		{
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			view.SendGiveUp();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			Shown<WndSurrender>().onYes();
			Assert.True(RunUntil(() => Shown<WndWinLooseBattle>() != null));
			// Saved before the engine is reset, so the same user starts again.
			PlayerPrefs.Save();

			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			// The restart is a second session.
			Assert.True(RunUntil(() => server.Received("session.start").Count == 1 && ActiveSceneIs("Journey")));
			EnterTheLobby();
			WndWinLooseBattle window = null;
			Assert.True(RunUntil(() => (window = Shown<WndWinLooseBattle>()) != null));
			Assert.True(window.LooseGameObjects[0].activeSelf);
			// The loss changed no cups: still 0 of 200.
			Assert.Equal("0/200", window.Cups.labels[0].text);
			// The result is shown before its OK; only the OK sends battle.finish.
			Assert.Empty(server.Received("battle.finish"));
			window.OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count == 1 && !WinManager.instance.allShowingWindows.Any()));
		}

		[Fact]
		public void RequestWithoutADeckIsRefusedAndTheButtonOffersToCreateOne()
		{
			BootNewUser();
			var decks = Model().profileController.deckController;
			// The new user's only deck, so none is left.
			decks.DeleteDeck(decks.decks.Single().id);
			Assert.True(RunUntil(() => decks.decks.Length == 0));
			EnterTheLobby();
			var button = BattleButton();
			var create = button.GetComponentInChildren<BBECreateDeck>(true);
			// Without a deck, the button offers to create one and not to change one.
			Assert.True(create.gameObject.activeSelf && !button.GetComponentInChildren<BBEChangeDeck>(true).gameObject.activeSelf);

			button.GetComponent<BBEStartBattle>().OnPressed();
			ShownMessageBox();
			Assert.Null(Model().activeBattleRequest);
			// Time for a request to be sent, if the refusal sent one.
			RunUntil(() => false, 0.5);
			Assert.Empty(server.Received("battle.start.pvp.request"));
			PressMessageBox(MessageBoxButtonType.No);
			create.OnPressed();
			Assert.True(RunUntil(() => Shown<DeckEditionWindow>() != null));
		}
	}
}
