/*
 * Bridges the game's Field and Goal types to the pattern-based Solver. It loads the pattern table
 * once, from streaming assets or a file path, converts the board and goals, runs Solver.solve, and
 * turns the resulting solution into a PointsPath of a cursor point and directions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BKSystem.IO;
using NorleTia;
using JetBrains.Annotations;
using M3.AI.API;
using M3.AI.API.Service;
using Stream = System.IO.Stream;

namespace M3.AI {
	public class AiAdapter {
		const string MATCH3_AI_PATTERNS = "Match3Patterns.bin";

		public static void EnsureInitialized() {
			if (Solver.isInitialized)
			    return;
			InitFromStreamingAssets();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitFromStreamingAssets() {
			BetterStreamingAssets.Initialize();
			// A cheap test comes first, then a retest under a lock on the Solver type, so only one
			// thread deserializes and initializes the patterns.
			if (Solver.isInitialized)
				return;
			lock (typeof(Solver)) {
				if (Solver.isInitialized)
					return;
				using (var stream = BetterStreamingAssets.OpenRead(MATCH3_AI_PATTERNS)) {
					Solver.Initialize(DeserializeAllPatterns(stream));
				}
			}
		}

		public static void EnsureInitialized([NotNull] string path) {
			if (Solver.isInitialized)
				return;
			lock (typeof(Solver)) {
				if (Solver.isInitialized)
					return;
				Solver.Initialize(DeserializeAllPatterns(path));
			}
		}

		public static List<Pattern> DeserializeAllPatterns([NotNull] string path) {
			using (var fs = File.OpenRead(path))
				return DeserializeAllPatterns(fs);
		}

		static List<Pattern> DeserializeAllPatterns(Stream bits) {
			BitStream memory = new BitStream();
			// Sizes a buffer to the stream length, copies it into a BitStream and rewinds to
			// position 0 before pattern decoding.
			var buffer = new byte[bits.Length];
			bits.Read(buffer, 0, buffer.Length);
			memory.Write(buffer, 0, checked((int) bits.Length));
			memory.Position = 0;
			PatternsBitStream pbs = new PatternsBitStream(memory);
			return pbs.DeserializeAll();
		}

		public static PointsPath FindSolution(Field field, IEnumerable<Goal> goal, AISettings settings) {
			EnsureInitialized();
			Board board = FieldToBoard(field);
			List<Match> matches = ConvertMatches(goal);
			Solution solution = Solver.solve(board, matches, settings);
			return ConvertSolutionToPoinsPath(solution);
		}

		static PointsPath ConvertSolutionToPoinsPath(Solution solution) {
			// A null solution yields null, which TaskSolver.Solve treats as a failed goal list.
			if (solution == null)
				return null;

			return new PointsPath(solution.GetCursorPoint(), solution.Path.map(move => move.direction));
		}

		static List<Match> ConvertMatches(IEnumerable<Goal> goal) {
			return goal.map(g => new Match(ColorToGemColor(g.color), g.count)).ToList();
		}

		static GemColor ColorToGemColor(Colors color) {
			// Colors value 1 maps to the first GemColor, 2 to the second, and so on.
			int index = checked((int)color - 1);
			return GemColor.values()[index];
		}

		static Board FieldToBoard(Field field) {
			int width = field.width;
			int height = field.height;

			List<int> gems = new List<int>();
			// Cells are written row by row with y outer, so cell (x, y) lands at index y * width +
			// x; on an 8-wide board, (3, 2) is index 19.
			for (var y = 0; y < height; y = checked(y+1)) for (var x = 0; x < width; x = checked(x+1)) {
				gems.Add(ColorToGem(field[x, y]));
			}
			return new Board(field.width, field.height, gems.ToArray(), 0);
		}

		static int ColorToGem(Colors colors) {
			return (int) ColorToGemColor(colors).Gem;
		}
	}
}
