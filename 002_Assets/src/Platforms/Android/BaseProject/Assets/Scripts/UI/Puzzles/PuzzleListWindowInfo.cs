/*
 * Holds what the puzzle list window needs once it opens: the puzzle collection, the controller and
 * the catalog, all set once in the constructor. It maps to the PuzzleList window type, is not
 * urgent and allows a single instance.
 */
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.Puzzles;
using UI.Windows.Match3;

namespace UI.Puzzles
{
	public class PuzzleListWindowInfo : BaseWindowInfo
	{
		public readonly ICatalog catalog;
		public readonly IPuzzleController controller;
		public readonly IPuzzlesCollection puzzlesCollection;

		public PuzzleListWindowInfo([NotNull] IPuzzlesCollection collection, [NotNull] IPuzzleController controller,
			[NotNull] ICatalog catalog)
		{
			puzzlesCollection = collection;
			this.controller = controller;
			this.catalog = catalog;
		}

		public override WindowType windowType => (M3WindowType)EWindowType.PuzzleList;
		public override bool isUrgent => false;
		protected override bool isSingle => true;
	}
}
