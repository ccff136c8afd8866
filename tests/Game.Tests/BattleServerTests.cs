using System.Collections.Generic;
using System.Linq;
using M3;
using Model;
using Model.Events;
using Model.Impl.EventSystemEvents;
using Xunit;

namespace Game.Tests
{
	/// <summary>A battle against the server stand-in's bot, through the game's battle model (no views).</summary>
	public class BattleServerTests : StartedGameTest
	{
		IBattleContext _context;
		readonly List<IBattleState> _states = new List<IBattleState>();
		readonly List<IDoAction> _actions = new List<IDoAction>();
		readonly List<IUnitBoardAdd> _placed = new List<IUnitBoardAdd>();
		readonly List<IUserMatch3FinalTurn> _turns = new List<IUserMatch3FinalTurn>();

		long UserId { get { return Model().userInfo.userId; } }

		IDoAction LastAction { get { return _actions.LastOrDefault(); } }

		/// <summary>Boot; a PvP request as BattleRequestor makes it, accepted; the battle state and the first choice asked.</summary>
		void StartBattle()
		{
			BootNewUser();
			var request = Model().CreateBattleRequest();
			IActiveBattleInfo accepted = null;
			request.RequestAccepted += info => accepted = info;
			request.StartRequest();
			Assert.True(RunUntil(() => accepted != null));
			_context = request.context;
			_context.events.OnBattleState += _states.Add;
			_context.events.OnDoAction += _actions.Add;
			_context.events.OnUnitBoardAdd += _placed.Add;
			_context.events.OnUserMatch3FinalTurn += _turns.Add;
			_context.QueryBattleState();
			Assert.True(RunUntil(() => LastAction != null));
		}

		UnitChooseInfo[] Hand()
		{
			return LastAction.GetUnitsChooseActionData(Model().catalog).unitChooseInfos;
		}

		/// <summary>The player's match-3 turn (no unit placed): a two-step move that makes a match, sent in two packets.</summary>
		PointsPath PlayMatch3()
		{
			_context.SkipAction();
			Assert.True(RunUntil(() => LastAction.action == BattleAction.Match3Move));
			var board = _states[0].match3State;
			var move = board.field.validPoints.SelectMany(p => new[] { "RR", "RD", "DD", "DR", "LL", "LD" }.Select(s => new PointsPath(p, s)))
				.First(path => path.AllPoints().All(board.field.isPointValid)
					&& new M3.Game(board.field, new ColorGenerator(board.seed, board.colors)).MoveAndCollapse(new Move(path)) != null);
			var first = new PointsPath(move.currentPoint, move.ToRudlString().Substring(0, 1));
			_context.Match3PartialMove(first);
			_context.Match3FinalMove(new PointsPath(first.nextPoint, move.ToRudlString().Substring(1)));
			Assert.True(RunUntil(() => _turns.Count > 0));
			return move;
		}

		[Fact]
		public void PvpRequestIsAcceptedAndBringsTheBattleStateAndTheHand()
		{
			StartBattle();
			var state = _states.Single();
			Assert.Equal(2, state.players.Length);
			Assert.Equal(UserId, state.user.playerId);
			Assert.NotNull(state.opponent);
			Assert.Equal(6, state.playersBoards.Single(b => b.playerId == UserId).cells.Length);
			Assert.Equal(BattleAction.UnitChoose, LastAction.action);
			// The hand: the first cards of the current deck (new-user.json), each placeable on its row's free cells.
			Assert.Equal(new[] { 101, 101, 102 }, Hand().Select(c => c.unit.id));
			Assert.All(Hand(), c => Assert.Equal(UnitApplyInfos.Yes, c.canBeApplied));
			Assert.All(Hand()[0].allowedCells, p => Assert.Equal(0, p.y));
		}

		[Fact]
		public void PlacedUnitIsSentWithItsCellAndPlayedOnTheBoard()
		{
			StartBattle();
			var choice = Hand()[1];
			var cell = choice.allowedCells.Last();
			_context.UnitChoose(new UI.Battle.Unit(choice), cell);
			Assert.True(RunUntil(() => _placed.Count > 0));

			var sent = server.Received("battle.action.unitChoose").Single();
			Assert.Equal(new[] { choice.id, cell.x, cell.y }, new[] { (int)sent["idUnit"], (int)sent["indX"], (int)sent["indY"] });
			Assert.Equal(UserId, _placed[0].playerId);
			Assert.Equal(cell, _placed[0].cell);
			Assert.Equal(choice.id, _placed[0].unit.id);
			Assert.True(RunUntil(() => LastAction.action == BattleAction.UnitMove));
		}

		[Fact]
		public void Match3MoveComesBackWithTheFieldTheRulesGive()
		{
			StartBattle();
			var move = PlayMatch3();
			var board = _states[0].match3State;
			var expected = new M3.Game(board.field, new ColorGenerator(board.seed, board.colors));
			expected.MoveAndCollapse(new Move(move));
			var turn = _turns.Single();
			Assert.False(turn.isBot);
			Assert.Equal(move.ToString(), turn.path.ToString());
			Assert.Equal(expected.field.ToString(), turn.resultingState.field.ToString());
			Assert.Equal(expected.colorGenerator.GetCurrentState(), turn.resultingState.seed);
		}

		[Fact]
		public void BotsMoveIsFoundByTheClientsSolverAndPlayed()
		{
			StartBattle();
			PlayMatch3();
			Assert.True(RunUntil(() => _turns.Count == 2 && _states.Count == 2));
			Assert.Equal("ok", (string)server.Received("service.match3Solver.result").Single()["status"]);
			var bot = _turns[1];
			Assert.True(bot.isBot);
			Assert.Equal(_states[0].opponent.playerId, bot.userId);
			Assert.Contains(_placed, p => p.playerId == bot.userId);
			var before = _turns[0].resultingState;
			var expected = new M3.Game(before.field, new ColorGenerator(before.seed, before.colors));
			Assert.NotNull(expected.MoveAndCollapse(new Move(bot.path)));
			Assert.Equal(expected.field.ToString(), bot.resultingState.field.ToString());
			// The player's next round.
			Assert.Equal(2, _states[1].round);
			Assert.Equal(UserId, _states[1].currentPlayer);
			Assert.True(RunUntil(() => LastAction.action == BattleAction.UnitChoose && _actions.Count == 3));
		}

		[Fact]
		public void GiveUpFinishesTheBattleWithTheFinishEvent()
		{
			StartBattle();
			IUserGiveUp gaveUp = null;
			IBattleFinish finish = null;
			_context.events.OnUserGiveUp += x => gaveUp = x;
			_context.events.OnBattleFinish += x => finish = x;
			_context.UserGiveUp();
			Assert.True(RunUntil(() => finish != null && Model().eventManager.GetEvent<IFinishBattleEvent>() != null));
			Assert.Equal(UserId, gaveUp.userId);
			Assert.Equal(UserId, ((Model.Impl.BattleEventArgs.BattleFinish)finish).idPlayerGiveup);
			Assert.Equal(_states[0].opponent.playerId, finish.idWinner);
			Assert.IsType<FinishBattle>(Model().eventManager.GetEvent<IFinishBattleEvent>());
		}
	}
}
