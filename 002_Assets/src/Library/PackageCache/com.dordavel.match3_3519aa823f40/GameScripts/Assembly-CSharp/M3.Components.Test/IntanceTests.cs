/*
 * Replays recorded turns against a fresh game built from the initial state and checks each final
 * move against the state it reported. Every AddTurn or AddColorChange appends a turn and calls
 * Check, which rebuilds the game from the initial seed and field and replays the whole history.
 * Each Turn subclass applies itself through MakeTurn, and only final moves compare results in
 * Check. On a mismatch, ErrorDetected logs the history and the expected state, then restarts the
 * game with an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorleTia;
using JetBrains.Annotations;
using M3.Model;
using M3.Model.Impl;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityExtensions;

namespace M3.Components.Test
{
	public class EnumParseTest
	{
		public EnumParseTest()
		{}
	}

	public class ImplementationTest
	{
		private readonly Match3State _initialState;
		readonly List<Turn> _turns = new List<Turn>();

		public ImplementationTest(IMatch3State state)
		{
			_initialState = new Match3State(state);
			// The initial-state turn leaves the game unchanged; it exists so that the history log
			// starts with the starting seed and field.
			_turns.Add(new InitialState(_initialState.field, _initialState.seed));
		}

		private void ErrorDetected(string message)
		{
			var index = 0;
			foreach (var turn in _turns)
			{
				Log.Trace("#{0}: {1}", index++, turn);
			}

			// The expected state is rebuilt by a fresh replay, independent of the game currently
			// shown.
			var game = BuildLastGameState();
			Log.Trace("Expected Field:\n{0}", game.field);
			Log.Trace("Expected Seed:\n{0}", game.colorGenerator.GetCurrentState());

			Main.Game.RestartWithError(message);
		}

		private void AreFieldEqual(Field expected, Field actual)
		{
			// Only the expected field's valid points are compared, and reporting stops at the
			// first difference.
			foreach (var point in expected.validPoints)
			{
				if (expected[point] != actual[point]){
					GC.KeepAlive("Parking for BP!");
				}
				if (expected[point] == actual[point]) continue;
				ErrorDetected("[ImplementationTest] Field not equal");
				return;
			}
		}

		public void AddTurn(IUserMatch3FinalTurn turn)
		{
			// The path is cloned, so later use of the caller's path does not alter the recorded
			// history.
			_turns.Add(new FinalMoveTurn(turn.path.Clone(), turn.resultingState));
			Check();
		}

		public void AddTurn(IUserMatch3PatrialTurn turn)
		{
			_turns.Add(new PartialMoveTurn(turn.path.Clone()));
			Check();
		}

		public void AddColorChange(Fill colorChangeInfo)
		{
			_turns.Add(new ColorChangeTurn(colorChangeInfo));
			Check();
		}

		public Game BuildLastGameState()
		{
			var colorGenerator = new ColorGenerator(_initialState.seed, _initialState.colors);
			var game = new Game(new Field(_initialState.field), colorGenerator);
			foreach (var turn in _turns)
			{
				game = turn.MakeTurn(game);
			}
			return game;
		}
		void Check()
		{
			if (_turns.Count < 1) return;
			// Replay is rebuilt from scratch, so its cost grows with the number of recorded turns.
			var colorGenerator = new ColorGenerator(_initialState.seed, _initialState.colors);
			var game = new Game(new Field(_initialState.field), colorGenerator);
			foreach (var turn in _turns)
			{
				game = turn.MakeTurn(game);
				// Each turn is checked right after it is applied, so earlier final moves are
				// re-verified on every call.
				turn.Check(game, this);
			}
		}

		abstract class Turn
		{
			public abstract Game MakeTurn(Game game);
			public virtual void Check(Game game, ImplementationTest instance)
			{}
		}

		class ColorChangeTurn : Turn
		{
			readonly Fill _colorChangeInfo;
			public ColorChangeTurn(Fill colorChangeInfo)
			{
				_colorChangeInfo = colorChangeInfo;
			}
			public override Game MakeTurn(Game game)
			{
				game.ChangeColors(_colorChangeInfo);
				return game;
			}
		}

		class InitialState : Turn
		{
			readonly Field _fieldState;
			readonly int _initialStateSeed;

			public InitialState(Field fieldState, int initialStateSeed)
			{
				_fieldState = fieldState;
				_initialStateSeed = initialStateSeed;
			}
			public override Game MakeTurn(Game game)
			{
				return game;
			}

			public override string ToString()
			{
				return string.Format("Initial Seed: {0} Field:\n{1}", _initialStateSeed, _fieldState);
			}
		}

		class FinalMoveTurn : Turn
		{
			readonly PointsPath _fingerPath;
			readonly IMatch3State _resultingState;

			public FinalMoveTurn(PointsPath fingerPath, IMatch3State resultingState)
			{
				_fingerPath = fingerPath;
				_resultingState = resultingState;
			}

			public override Game MakeTurn(Game game)
			{
				// A final move with an empty path only collapses the field.
				if (_fingerPath.Count > 0)
				{
					game.MoveAndCollapse(new Move(_fingerPath));
				}
				else
				{
					game.Collapse();
				}

				return game;
			}

			public override void Check(Game game, ImplementationTest instance)
			{
				// The color generator state after replay must match the seed reported with the
				// move.
				if (game.colorGenerator.GetCurrentState() != _resultingState.seed)
				{
					instance.ErrorDetected("[ImplementationTest] Wrong color generator state");
				}

				instance.AreFieldEqual(game.field, _resultingState.field);
			}

			public override string ToString()
			{
				var builder = new StringBuilder();

				builder.AppendFormat("FinalMove: {0}", _fingerPath);
				builder.AppendLine();
				builder.AppendFormat("Seed: {0}\n", _resultingState.seed);
				// seedBefore is optional; a missing value is logged as "NA".
				builder.AppendFormat("SeedBefore: {0}\n",
						_resultingState.seedBefore.HasValue ? _resultingState.seedBefore.Value.ToString() : "NA");
				builder.AppendLine("Field:");
				builder.Append(_resultingState.field);
				return builder.ToString();
			}
		}

		class PartialMoveTurn : Turn
		{
			readonly PointsPath _fingerPath;
			public PartialMoveTurn(PointsPath fingerPath)
			{
				_fingerPath = fingerPath;
			}

			public override Game MakeTurn(Game game)
			{
				// An empty partial path leaves the game untouched.
				if(_fingerPath.Count == 0) return game;
				game.Move(new Move(_fingerPath));
				return game;
			}
			public override string ToString()
			{
				return "PartialMove: " + _fingerPath;
			}
		}
	}
}
