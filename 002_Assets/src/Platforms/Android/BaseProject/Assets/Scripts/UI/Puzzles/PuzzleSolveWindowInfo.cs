/*
 * Carries the data for the puzzle solving window: the puzzle being solved, plus the controller,
 * collection and catalog passed on from the list window. The window is urgent and single-instance.
 */
using NorleTia.WinSystem;
using Model;
using Model.Impl.Puzzles;
using Model.Puzzles;
using UI.Windows.Match3;
using M3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Windows.Match3.Puzzle
{
	public class PuzzleSolveWindowInfo : BaseWindowInfo
	{
		public readonly ICatalog catalog;
		public readonly IPuzzleToSolve puzzle;
		public readonly IPuzzleController controller; 
		public readonly IPuzzlesCollection collection;

		public PuzzleSolveWindowInfo(IPuzzleToSolve puzzle, IPuzzleController controller, IPuzzlesCollection collection, ICatalog catalog)
		{
			this.puzzle = puzzle;
			this.catalog = catalog;
			this.controller = controller;
			this.collection = collection;
		}

		public override WindowType windowType => (M3WindowType)EWindowType.PuzzleSolve;
		public override bool isUrgent => true;
		protected override bool isSingle => true;

		/// <summary>
		/// Reduces the puzzle's cell colors to distinct values, so colors Red, Blue, Red give two
		/// entries. The array order follows the HashSet, not the board order.
		/// </summary>
		public Colors[] GetColors()
		{
			var colors = new HashSet<Colors>();
			foreach (var color in puzzle.colors)
			{
				if (!colors.Contains(color))
					colors.Add(color);
			}

			return colors.ToArray();
		}
	}
}
