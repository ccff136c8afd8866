/*
 * Shows a move hint during the local user's match-3 turn, but only in arenas whose id is in
 * AllowedArenaIds. Each battle state arriving on the user's own turn is remembered, and after a
 * Match3Move action that state becomes a solver task. The task's goals come from the user's units
 * whose color demands the current field can cover, and it is passed to the game model's
 * PendMatch3TaskForSolve together with a result consumer. A coroutine waits the configured delay,
 * then polls each frame until the consumer reports and highlights any returned path. A move
 * started on the driver, or a state for another player, drops the pending result, stops the
 * coroutine and clears the highlight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using M3.AI;
using M3.AI.API;
using M3.Animations;
using M3.Components;
using M3;
using Model;
using UnityEngine;
using Field = M3.Field;

namespace Battle.Match3
{
	public class BattleMatch3Help : BattleHandler
	{
		[SerializeField]
		[CanBeNull]
		protected Match3Driver _driver;

		[SerializeField]
		[CanBeNull]
		protected Match3FieldPathHilite _match3FieldPathHilite;

		[SerializeField]
		protected float _secondsBeforeShowHelp = 5;

		[SerializeField, UsedImplicitly]
		protected int[] AllowedArenaIds = { 1 };

		[CanBeNull]
		private Coroutine _coroutine;

		[CanBeNull]
		private IBattleState _lastState;

		[CanBeNull]
		private IGameModel _model;

		[CanBeNull]
		private IBattleContext _request;

		[CanBeNull]
		private SolutionResult _solutionResult;

		[CanBeNull]
		private Action _hideEffect;

		/// <summary>
		/// Holds one unit's color demands as goals plus the damage it deals; the hash comes from
		/// the demands alone, so units with identical demands land in the same group.
		/// </summary>
		private sealed class UnitGoalsInfo : List<Goal>
		{
			private readonly int _hash;

			public UnitGoalsInfo(IUnit unit, int opponentUnits)
			{
				_hash = unit.prototypeUnit.colorDemands.CalcHash();

				foreach (var cd in unit.prototypeUnit.colorDemands)
				{
					Add(new Goal
					{
						color = cd.color,
						count = cd.count
					});
				}

				overallDamage = unit.attack;
				// With a Mass attack the damage scales by opponentUnits + 1: attack 4 against 2
				// opponent units gives 4 * 3 = 12.
				if (unit.attackType == AttackType.Mass) overallDamage *= opponentUnits + 1;
			}

			public int overallDamage { get; private set; }

			[NotNull]
			public UnitGoalsInfo AggregateDamage([NotNull] UnitGoalsInfo i)
			{
				overallDamage += i.overallDamage;
				return this;
			}

			[NotNull]
			public UnitGoalsInfo AggregateColorsAndDamage([NotNull] UnitGoalsInfo i)
			{
				// Merging keeps the larger count for each color and appends colors not yet
				// present, so the result asks for enough of each color to satisfy the neediest
				// unit.
				foreach (var toAggregate in i)
				{
					var it = this.FirstOrDefault(x => x.color == toAggregate.color);
					if (it == null)
					{
						Add(toAggregate);
					}
					else
					{
						it.count = Math.Max(toAggregate.count, it.count);
					}
				}

				overallDamage += i.overallDamage;
				return this;
			}

			public override int GetHashCode()
			{
				return _hash;
			}
		}

		private sealed class HelpTask : ITask
		{
			public HelpTask([NotNull] IBattleState battleState, long playerId, bool isJourney)
			{
				settings = new AISettings(10, 10, 5, 5);
				token = null;
				timeFromDataReceived = Stopwatch.StartNew();

				field = battleState.match3State.field;
				goals = isJourney
					? BuildGoalsForJourneyBattle(battleState, playerId)
					: BuildGoalsForNormalBattle(battleState, playerId);
			}

			public Field field { get; private set; }

			public List<IList<Goal>> goals { get; private set; }

			public AISettings settings { get; private set; }

			public Token token { get; private set; }

			public Stopwatch timeFromDataReceived { get; private set; }

			/// <summary>
			/// A unit qualifies only if the field currently holds at least the demanded count of
			/// every color it needs.
			/// </summary>
			[NotNull]
			private static List<IList<Goal>> BuildGoalsForNormalBattle([NotNull] IBattleState battleState, long playerId)
			{
				var playerBoard = battleState.playersBoards.First(x => x.playerId == playerId);
				var opponentUnitsCount =
					battleState.playersBoards.First(x => x.playerId != playerId).cells
						.Where(x => !(x.unit == null)).Count();
				var field = battleState.match3State.field;
				Func<UnitGoalsInfo, bool> f = delegate(UnitGoalsInfo goals)
				{
					foreach (var goal in goals)
						if (field.GetColorsCount(goal.color) < goal.count)
							return false;
					return true;
				};
				var list = playerBoard.cells.Where(x => !(x.unit == null)).Select(x => x.unit).Select(x => new UnitGoalsInfo(x, opponentUnitsCount))
					.Where(f).ToList();
				if (list.Count == 0) return new List<IList<Goal>>();
				// Qualifying units with equal demand hashes are merged by summing damage,
				// zero-damage groups are dropped, and the rest are ordered by damage before
				// limit(3). Example: two units with the same demands dealing 3 and 4, plus one
				// other dealing 5, give goal lists with damage 7 and 5, in that order.
				return
					list.GroupBy(x => x.GetHashCode()).Select(x => x.Aggregate((a, b) => a.AggregateDamage(b)))
						.Where(x => x.overallDamage > 0).OrderByDescending(x => x.overallDamage).limit(3).Cast<IList<Goal>>()
						.ToList();
			}

			[NotNull]
			private static List<IList<Goal>> BuildGoalsForJourneyBattle([NotNull] IBattleState battleState, long playerId)
			{
				var playerBoard = battleState.playersBoards.First(x => x.playerId == playerId);
				var opponentUnitsCount =
					battleState.playersBoards.First(x => x.playerId != playerId).cells
						.Where(x => !(x.unit == null)).Count();
				var field = battleState.match3State.field;
				Func<UnitGoalsInfo, bool> f = delegate(UnitGoalsInfo goals)
				{
					foreach (var goal in goals)
						if (field.GetColorsCount(goal.color) < goal.count)
							return false;
					return true;
				};

				var list = playerBoard.cells.Where(x => !(x.unit == null)).Select(x => x.unit).ToList();
				var list2 = list.Select(x => new UnitGoalsInfo(x, opponentUnitsCount))
					.Where(f).ToList();

				if (list2.Count == 0) return new List<IList<Goal>>();

				// In a journey all qualifying units fold into one goal list, taking the maximum
				// count per color and summing damage; the first element is modified in place and
				// returned.
				var best = list2.Aggregate((a, b) => a.AggregateColorsAndDamage(b));

				return new List<IList<Goal>> { best };
			}
		}

		/// <summary>
		/// Receives the solver callback; isReady becomes true on both a result and no result, so
		/// the polling loop ends either way, with solvedPath left null when nothing was found.
		/// </summary>
		private sealed class SolutionResult : IResultConsumer
		{
			[CanBeNull]
			public PointsPath solvedPath { get; private set; }

			void IResultConsumer.Result(Token token, PointsPath result,
				IEnumerable<Goal> goal, DeviceInfo deviceInfo,
				double solveSeconds, Stopwatch timeFromDataReceived)
			{
				solvedPath = result;
				isReady = true;
			}

			void IResultConsumer.NoResult(Token token, DeviceInfo deviceInfo,
				double solveSeconds, Stopwatch timeFromDataReceived)
			{
				isReady = true;
			}

			public bool isReady { get; private set; }
		}

		public override void OnBattleRequest(IGameModel model, IBattleContext request)
		{
			_model = model;
			_request = request;
			base.OnBattleRequest(model, request);
		}

		private static HelpTask BuildHelpTask([NotNull] IBattleState lastState, [NotNull] IGameModel model)
		{
			if (lastState == null) throw new ArgumentNullException("lastState");
			if (model == null) throw new ArgumentNullException("model");

			var task = new HelpTask(lastState, lastState.currentPlayer, IsJourneyInProgress(model));
			// A null task tells OnDoAction there is nothing worth solving.
			return task.goals.Count == 0 ? null : task;
		}

		public override void OnInitialState(IBattleState battleState, ICompositeOfAnimations animations)
		{
			base.OnInitialState(battleState, animations);
			RememberBattleState(battleState);
		}

		public override void OnBattleState(IBattleState battleState,
			ICompositeOfAnimations animations)
		{
			base.OnBattleState(battleState, animations);
			RememberBattleState(battleState);
		}

		private void RememberBattleState(IBattleState battleState)
		{
			// Depends on OnBattleRequest having set _model first. On another player's turn any
			// pending help is cancelled and the state forgotten, so OnDoAction then does nothing.
			if (battleState.currentPlayer != _model.userInfo.userId)
			{
				DiscardTask();
				_lastState = null;
				return;
			}

			// Tutorial states are not stored, but a state stored earlier stays in place.
			if (battleState.gameType == GameTypes.Tutorial) return;

			_lastState = battleState;
		}

		private bool IsHelpHeeded()
		{
			return AllowedArenaIds.Contains(_request.activeBattleInfo.arena.id);
		}

		private static bool IsJourneyInProgress([NotNull] IGameModel model)
		{
			return model.profileController.profile.journeyStepId != 0;
		}

		public override void OnDoAction(IDoAction doAction,
			ICompositeOfAnimations animations)
		{
			base.OnDoAction(doAction, animations);

			// Help is prepared only after a match-3 move, while an own-turn state is remembered
			// and the arena is allowed.
			if (doAction.action != BattleAction.Match3Move) return;
			if (_lastState == null) return;

			if (!IsHelpHeeded()) return;

			var helptTask = BuildHelpTask(_lastState, _model);
			if (helptTask == null) return;

			PendSolver(helptTask);
		}

		[UsedImplicitly]
		private void Start()
		{
			_driver.OnMoveStart += DriverOnOnMoveStart;
		}

		private void PendSolver(ITask hetlpTask)
		{
			// A new consumer each time; DiscardTask clears this field, so the coroutine no longer
			// reads a consumer that was discarded.
			_solutionResult = new SolutionResult();
			Main.Game.GetModel().PendMatch3TaskForSolve(hetlpTask, _solutionResult);

			_coroutine = StartCoroutine(PendShowHelp(_secondsBeforeShowHelp));
		}

		private IEnumerator PendShowHelp(float secondsBeforeShowHelp)
		{
			yield return new WaitForSeconds(secondsBeforeShowHelp);
			// The delay always passes first; after it the loop yields once per frame until the
			// solver reports or the consumer has been dropped.
			while (_solutionResult != null && !_solutionResult.isReady)
				yield return null;

			PointsPath solvedPath = null;
			if (_solutionResult != null) solvedPath = _solutionResult.solvedPath;

			// Clears the previous highlight and coroutine reference before a new highlight is
			// shown.
			DiscardTask();

			if (solvedPath != null) ShowHelp(solvedPath);
		}

		private void ShowHelp([NotNull] PointsPath solvedPath)
		{
			_match3FieldPathHilite.Setup(solvedPath);
			_match3FieldPathHilite.ShowEffect();
			// Kept so the next DiscardTask removes this highlight.
			_hideEffect = () => { _match3FieldPathHilite.ClearEffect(); };
		}

		private void DriverOnOnMoveStart(Point obj)
		{
			// Any move the user starts cancels pending help and hides a shown hint.
			DiscardTask();
		}

		private void DiscardTask()
		{
			_solutionResult = null;
			if (_coroutine != null) StopCoroutine(_coroutine);
			_coroutine = null;
			_hideEffect.Fire();
			_hideEffect = null;
		}
	}
}
