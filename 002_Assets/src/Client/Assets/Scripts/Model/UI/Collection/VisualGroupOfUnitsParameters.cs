/*
 * Bundles what each VisualGroupOfUnits needs from the window: the grid, the tap callback, the card
 * allocator and the title template.
 */
using System;
using JetBrains.Annotations;
using Model;
using UI.Battle;
using UI.Helpers;

namespace UI.Collection
{
	internal class VisualGroupOfUnitsParameters
	{
		[NotNull] public readonly Func<IUnitInfo, UnitCardVisual> AllocateCard;

		[NotNull] public readonly CGGridWTitles Grid;

		public readonly Action<IUnitInfo> OnTap;

		[NotNull] public readonly UILabel Title;

		public VisualGroupOfUnitsParameters([NotNull] CGGridWTitles grid, Action<IUnitInfo> onTap,
			[NotNull] Func<IUnitInfo, UnitCardVisual> allocateCard, [NotNull] UILabel title)
		{
			// Grid, allocator and title are required and throw ArgumentNullException when null;
			// OnTap may be null.
			if (grid == null)
			{
				throw new ArgumentNullException("grid");
			}
			if (allocateCard == null)
			{
				throw new ArgumentNullException("allocateCard");
			}
			if (title == null)
			{
				throw new ArgumentNullException("title");
			}
			Grid = grid;
			OnTap = onTap;
			AllocateCard = allocateCard;
			Title = title;
		}
	}
}
