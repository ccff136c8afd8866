/*
 * Holds the solver's limits: the solution and pattern complexity caps and the search tree width
 * and depth. It builds them from a task payload with defaults and scores the complexity of a move
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;

namespace M3.AI {
	public sealed class AISettings {
		public readonly int MaxSolutionComplexity;
		private readonly int _maxPatternComplexity;
		private readonly int _treeDepth;
		private readonly int _treeWidth;

		/// <summary>
		/// Both complexity caps must be positive, treeWidth within 1..100 and treeDepth within
		/// 1..10, all checked through Validate.
		/// </summary>
		public AISettings(int maxSolutionComplexity, int maxPatternComplexity, int treeWidth, int treeDepth) {
			Validate.isTrue(maxSolutionComplexity > 0);
			Validate.isTrue(maxPatternComplexity > 0);
			Validate.inclusiveBetween(1, 100, treeWidth);
			Validate.inclusiveBetween(1, 10, treeDepth);

			MaxSolutionComplexity = maxSolutionComplexity;
			_maxPatternComplexity = maxPatternComplexity;
			_treeWidth = treeWidth;
			_treeDepth = treeDepth;
		}

		public int MaxPatternComplexity {
			get { return _maxPatternComplexity; }
		}

		public int TreeDepth {
			get { return _treeDepth; }
		}

		public int TreeWidth {
			get { return _treeWidth; }
		}

		public static AISettings FromObjectOrDefault([CanBeNull] IObject obj) {
			if (obj == null) {
				return new AISettings(34, 17, 5, 5);
			}
			// Each missing key falls back on its own, so a payload with only treeDepth keeps 34,
			// 17 and 5 for the rest.
			var maxSolutionComplexity = obj.GetInt("maxSolutionComplexity", 34);
			var maxPatternComplexity = obj.GetInt("maxPatternComplexity", 17);
			var treeWidth = obj.GetInt("treeWidth", 5);
			var treeDepth = obj.GetInt("treeDepth", 5);
			return new AISettings(maxSolutionComplexity, maxPatternComplexity, treeWidth, treeDepth);
		}

		/// <summary>
		/// Each move costs 1 when it repeats the previous direction and 2 otherwise, starting from
		/// None. Up, Up, Left scores 2+1+2 = 5, and an empty path scores 0.
		/// </summary>
		public static int getPathComplexity(IEnumerable<Move> path) {
			Direction dir = Direction.None;
			Func<Move, int> complexity = move => {
				var res = dir == move.direction ? 1 : 2;
				dir = move.direction;
				return res;
			};
			return path.Sum(complexity);
		}

		public override string ToString() {
			return string.Format("AI: solution.max {0,3}, pattern.max {1,3}, tree {2}x{3}", MaxSolutionComplexity,
				_maxPatternComplexity, _treeWidth, _treeDepth);
		}
	}
}
