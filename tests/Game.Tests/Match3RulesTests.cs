/*
 * Checks the match-3 rules through M3.Game. A Move drags one gem along a path of R, D, L and U
 * steps. MoveAndCollapse then clears matches, lets the gems above fall toward larger y and refills
 * the top from a ColorGenerator, and a match made by the refill or collapse becomes another turn.
 * Fields are written with Rows, one digit per cell, and compared by ToString. Fills are checked
 * either by replaying a generator with the same seed or by queueing colors with
 * SetNextGeneratedColors. The solver tests let AiAdapter choose a path, then play that path
 * through the same game.
 */
using System;
using System.Linq;
using M3;
using Xunit;
using AiAdapter = M3.AI.AiAdapter;
using AISettings = M3.AI.AISettings;
using Goal = M3.AI.Goal;

namespace Game.Tests
{
	/// <summary>The match-3 rules: a move along a path, matches, collapse (down: toward larger y), fill, turns.</summary>
	public class Match3RulesTests
	{
		static readonly Colors[] AllColors = { Colors.Blue, Colors.Green, Colors.Navy, Colors.Red, Colors.Violet, Colors.Yellow };

		/// <summary>A field written as rows, top (y = 0) first, one digit a cell (the Colors value).</summary>
		static Field Rows(params string[] rows)
		{
			// The array is indexed [x, y], so its width is the first row's length. A shorter row
			// leaves its last cells 0.
			var cells = new int[rows[0].Length, rows.Length];
			for (var y = 0; y != rows.Length; y++)
			for (var x = 0; x != rows[y].Length; x++)
				cells[x, y] = rows[y][x] - '0';
			return Field.FromIntArray(cells);
		}

		static Field Start()
		{
			return Rows(
				"1234",
				"2345",
				"3112",
				"4521");
		}

		[Fact]
		public void MoveAlongPathClearsTheMatchCollapsesAndFillsFromTheSeed()
		{
			const int seed = 12345;
			var game = new M3.Game(Start(), new ColorGenerator(seed, AllColors));

			// Blue (0,0) is dragged down twice: the column becomes 2,3,1,4 and row 2 reads 1,1,1,2.
			GameTurns turns = game.MoveAndCollapse(new Move(new Point(0, 0), "DD"));

			// The three Blues go, the two gems above each fall one cell, and Fill draws (0,0), (1,0), (2,0) in that order.
			var drawn = new ColorGenerator(seed, AllColors);
			// The zeros only mark the three cells Fill draws. They are overwritten below in the
			// order Fill uses them, left to right.
			var expected = Rows(
				"0004",
				"2235",
				"3342",
				"4521");
			expected[0, 0] = drawn.GetNextColor();
			expected[1, 0] = drawn.GetNextColor();
			expected[2, 0] = drawn.GetNextColor();
			Assert.Equal(expected.ToString(), game.field.ToString());
			// Equal generator states show that the game drew three colors and no more.
			Assert.Equal(drawn.GetCurrentState(), game.colorGenerator.GetCurrentState());

			Assert.Equal(1, turns.Count);
			GameTurn turn = turns.GetTurn(0);
			Matches.Match match = Assert.Single(turn.matches);
			Assert.Equal(Colors.Blue, match.color);
			Assert.Equal(new[] { new Point(0, 2), new Point(1, 2), new Point(2, 2) }, match.points.OrderBy(p => p.x));
			// Two gems fall in each of the three cleared columns, so there are 2 × 3 = 6 collapse
			// moves. For example, column 1's 3 moves from (1,1) to (1,2).
			Assert.Equal(6, turn.collapse.Count);
			Assert.True(turn.collapse.ContainsMove(new Point(1, 1), new Point(1, 2)));
			Assert.Equal(new[] { new Point(0, 0), new Point(1, 0), new Point(2, 0) }, turn.fill.Select(e => e.point).OrderBy(p => p.x));
		}

		[Fact]
		public void CollapseThatLinesUpGemsMakesASecondTurn()
		{
			var game = new M3.Game(Rows(
				"5656",
				"2441",
				"3164",
				"1213"), new ColorGenerator(1, AllColors));
			// Queued colors are handed out in order. Blue, Green and Navy refill columns 0–2 of
			// row 0 after the first turn, and Violet, Blue and Green refill columns 1–3 after the
			// second, which is why the top row ends as 1512.
			game.SetNextGeneratedColors(new[] { Colors.Blue, Colors.Green, Colors.Navy, Colors.Violet, Colors.Blue, Colors.Green });

			// Blue (1,2) swaps down into row 3: 1,1,1 goes; columns 0-2 fall one cell and row 2 reads 2,4,4,4.
			GameTurns turns = game.MoveAndCollapse(new Move(new Point(1, 2), "D"));

			Assert.Equal(2, turns.Count);
			Assert.Equal(Colors.Blue, Assert.Single(turns.GetTurn(0).matches).color);
			// After the first collapse, row 2 reads 2,4,4,4. The Red match therefore holds only x
			// = 1 to 3, and column 0 keeps its 2.
			Matches.Match second = Assert.Single(turns.GetTurn(1).matches);
			Assert.Equal(Colors.Red, second.color);
			Assert.Equal(new[] { new Point(1, 2), new Point(2, 2), new Point(3, 2) }, second.points.OrderBy(p => p.x));
			Assert.Equal(Rows(
				"1512",
				"5236",
				"2651",
				"3263").ToString(), game.field.ToString());
		}

		[Fact]
		public void MoveWithoutMatchLeavesTheSwappedGems()
		{
			var game = new M3.Game(Start(), new ColorGenerator(1, AllColors));

			// Swapping (3,0) and (3,1) makes row 1 read 2,3,4,4 and column 3 read 5,4,2,1, with no
			// three in a line. MoveAndCollapse returns null but keeps the swap.
			Assert.Null(game.MoveAndCollapse(new Move(new Point(3, 0), "D")));

			Assert.Equal(Rows(
				"1235",
				"2344",
				"3112",
				"4521").ToString(), game.field.ToString());
		}

		[Fact]
		public void MoveCannotBeAppliedTwice()
		{
			var game = new M3.Game(Start(), new ColorGenerator(1, AllColors));
			var move = new Move(new Point(3, 0), "D");
			// Move alone applies the swap, so the same Move instance is then refused by
			// MoveAndCollapse.
			game.Move(move);

			var error = Assert.Throws<InvalidOperationException>(() => game.MoveAndCollapse(move));
			Assert.Equal("Already applied", error.Message);
		}

		[Fact]
		public void PathGoesToItsPointsAndBackToItsRudlString()
		{
			var path = new PointsPath(new Point(1, 1), "RDLU");

			var points = path.AllPoints().ToList();

			// Down adds 1 to y and left takes 1 from x. The start point is listed too, so four
			// steps give five points, and a closed loop ends where it began.
			Assert.Equal(new[] { new Point(1, 1), new Point(2, 1), new Point(2, 2), new Point(1, 2), new Point(1, 1) }, points);
			Assert.Equal("RDLU", new PointsPath(points).ToRudlString());
		}

		[Fact]
		public void PathStringWithAnotherLetterIsRejected()
		{
			// Only R, D, L and U are accepted, so X makes the constructor throw even after a valid
			// R.
			Assert.Throws<ArgumentException>(() => new PointsPath(new Point(0, 0), "RX"));
		}
	}

	/// <summary>The match-3 solver over the shipped patterns (StreamingAssets/Match3Patterns.bin).</summary>
	public class Match3SolverTests : EngineTest
	{
		static readonly Colors[] FourColors = { Colors.Blue, Colors.Green, Colors.Navy, Colors.Red };

		/// <summary>
		/// xUnit builds a new instance for each test, so this runs before each solver test.
		/// </summary>
		public Match3SolverTests()
		{
			AiAdapter.EnsureInitialized();
		}

		[Fact]
		public void SolverPathMeetsTheGoalWhenPlayed()
		{
			// With only four colors on the board, Yellow never appears, which the second test
			// relies on.
			Field field = Field.RandomField(6, 6, FourColors);
			var goal = new Goal { color = Colors.Green, count = 3 };

			PointsPath path = AiAdapter.FindSolution(field, new[] { goal }, AISettings.FromObjectOrDefault(null));

			Assert.NotNull(path);
			// The path is played on the same field, so its first turn must hold a Green match of
			// at least three. Seed 7 only decides the refill.
			GameTurns turns = new M3.Game(field, new ColorGenerator(7, FourColors)).MoveAndCollapse(new Move(path));
			Assert.NotNull(turns);
			// Single requires exactly one Green summary in that turn.
			var summary = turns.GetTurn(0).matches.GetMatchSummaries().Single(s => s.Color == goal.color);
			Assert.True(summary.Count >= goal.count, "path " + path + " matched " + summary.Count);
		}

		[Fact]
		public void SolverFindsNothingForAColourAbsentFromTheBoard()
		{
			Field field = Field.RandomField(6, 6, FourColors);
			var goal = new Goal { color = Colors.Yellow, count = 3 };

			Assert.Null(AiAdapter.FindSolution(field, new[] { goal }, AISettings.FromObjectOrDefault(null)));
		}
	}
}
