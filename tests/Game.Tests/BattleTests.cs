using System;
using System.Linq;
using Components.StartBattle;
using M3;
using M3.Components;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Windows.Match3.Wnd.Surrender;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Match3.Wnd.WinLoosePVEBattle;
using NorleTia.WinSystem;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UnityEngine;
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
			foreach (var p in game.field.validPoints)
				foreach (var step in new[] { ("R", new Point(p.x + 1, p.y)), ("D", new Point(p.x, p.y + 1)) })
					if (game.field.isPointValid(step.Item2) && game.Clone().MoveAndCollapse(new Move(p, step.Item1)) != null)
						return (p, step.Item2);
			throw new InvalidOperationException("No move makes a match.");
		}

		BattleSceneDriver EnterTheLobbyAndPress<TProcess>() where TProcess : StartBattleProcess
		{
			BootNewUser();
			EnterTheLobby();
			UnityEngine.Object.FindObjectsOfType<StartBattleProcess>().Single(p => p.GetType() == typeof(TProcess)).StartBattleRequest();
			Assert.True(RunUntil(() => ActiveSceneIs("BattleScene")), string.Join(",", server.receivedMethods));
			return UnityEngine.Object.FindObjectOfType<BattleSceneDriver>();
		}

		[Fact]
		public void PvpBattleFromTheLobbyIsPlayedGivenUpAndLeftForTheNextView()
		{
			// The lobby's battle button: the request, the LookingForOpponent window, the opponent found, the battle scene.
			var view = EnterTheLobbyAndPress<StartBattleProcess>();
			Assert.Equal("pvp_rating", (string)server.Received("battle.start.pvp.request").Single()["ratingType"]);

			// The hand: the first card placed on a cell it may take.
			var hand = UnityEngine.Object.FindObjectOfType<CardsForSelect>();
			Assert.True(RunUntil(() => hand.gameObject.activeInHierarchy && hand.GetCardVisual(0, global::Model.UnitType.Unit).gameObject.activeSelf));
			hand.GetCardVisual(0, global::Model.UnitType.Unit).OnTap();
			var place = view.smallCardsStateDriver.ourPlayer.cards.First(item => item.view.gameObject.activeInHierarchy);
			place.view.OnTap();
			Assert.True(RunUntil(() => server.Received("battle.action.unitChoose").Count > 0));
			var chosen = server.Received("battle.action.unitChoose").Single();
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
			Assert.True(RunUntil(() => hand.gameObject.activeInHierarchy && server.Received("battle.action.beginTurn").Count >= 4), string.Join(",", server.receivedMethods));

			// Give up, confirmed; the finish window's button closes the battle and loads the view the model needs next.
			view.SendGiveUp();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			Shown<WndSurrender>().onYes();
			Assert.True(RunUntil(() => Shown<WndWinLooseBattle>() != null));
			Shown<WndWinLooseBattle>().OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count > 0));
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")));
			Assert.Null(Model().activeBattleRequest);
		}

		[Fact]
		public void RequestCancelledWhileLookingForAnOpponentStartsNoBattle()
		{
			server.matchmakingSeconds = 1;
			BootNewUser();
			EnterTheLobby();
			UnityEngine.Object.FindObjectsOfType<StartBattleProcess>().Single(p => p.GetType() == typeof(StartBattleProcess)).StartBattleRequest();
			Assert.True(RunUntil(() => Shown<LookingForOpponentWindow>() != null));

			Shown<LookingForOpponentWindow>().CancelRequest(); // its cancel button
			Assert.True(RunUntil(() => server.Received("battle.start.pvp.cancel").Count > 0));
			Assert.Null(Model().activeBattleRequest);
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

		[Fact]
		public void RequestWithoutADeckIsRefusedWithItsMessage()
		{
			BootNewUser();
			var decks = Model().profileController.deckController;
			decks.DeleteDeck(decks.decks.Single().id);
			Assert.True(RunUntil(() => decks.decks.Length == 0));
			EnterTheLobby();

			UnityEngine.Object.FindObjectsOfType<StartBattleProcess>().Single(p => p.GetType() == typeof(StartBattleProcess)).StartBattleRequest();
			ShownMessageBox();
			Assert.Null(Model().activeBattleRequest);
			RunUntil(() => false, 0.5);
			Assert.Empty(server.Received("battle.start.pvp.request"));
		}
	}
}
