/*
 * Draws one GroupOfUnits into the shared grid as a title label followed by its cards, and later
 * redraws only the cards whose count or new flag changed. A small value from BuildCardHash is
 * stored for each card, so UpdateInfo can skip the unchanged ones.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using UI.Battle;
using UI.Common;
using UI.Helpers;

namespace UI.Collection
{
	internal class VisualGroupOfUnits
	{
		private readonly GroupOfUnits _groupOfUnits;

		private readonly Dictionary<int, UnitCardVisual> _cards = new Dictionary<int, UnitCardVisual>();

		private readonly Dictionary<int, int> _cardsHash = new Dictionary<int, int>();

		public VisualGroupOfUnits(GroupOfUnits groupOfUnits, VisualGroupOfUnitsParameters parameters)
		{
			_groupOfUnits = groupOfUnits;
			CGGridWTitles grid = parameters.Grid;
			string groupTitle = groupOfUnits.groupTitle;
			// The title is cloned from the template and added as a title element; the cards follow
			// as plain elements in group order.
			UILabel titleLabel = GameObjectUtils.AddChildSimple(grid.transform, parameters.Title, true, true);
			titleLabel.text = groupTitle;
			titleLabel.gameObject.SetActive(true);
			grid.AddElement(titleLabel.gameObject, true);
			foreach (IUnitInfo unit in groupOfUnits.cards)
			{
				UnitCardVisual card = parameters.AllocateCard(unit);
				_cards.Add(unit.id, card);
				_cardsHash.Add(unit.id, BuildCardHash(groupOfUnits, unit));
				card.SetForCollectionOrDeckView(unit, groupOfUnits.GetCountOfCards(unit), groupOfUnits.IsNewCard(unit));
				card.SetUpTapCallBack(parameters.OnTap, unit);
				grid.AddElement(card.gameObject, false);
			}
		}

		public void FillCards(Dictionary<int, UnitCardVisual> cards)
		{
			_cards.ForEach(delegate(KeyValuePair<int, UnitCardVisual> x)
			{
				cards.Add(x.Key, x.Value);
			});
		}

		public bool CanUpdateInfo(GroupOfUnits groupOfUnits)
		{
			return _groupOfUnits.Equals(groupOfUnits);
		}

		protected int BuildCardHash(GroupOfUnits groupOfUnits, IUnitInfo info)
		{
			int countOfCards = groupOfUnits.GetCountOfCards(info);
			bool isNew = groupOfUnits.IsNewCard(info);
			// A new card maps to 1000 whatever its count, and any other card to its count (2
			// copies gives 2), so going from new to not new triggers a redraw.
			return isNew ? 1000 : countOfCards;
		}

		public void UpdateInfo(GroupOfUnits groupOfUnits)
		{
			// Expects the same card ids as at construction; an unknown id throws
			// KeyNotFoundException.
			foreach (IUnitInfo card in groupOfUnits.cards)
			{
				UnitCardVisual unitCardVisual = _cards[card.id];
				int hash = BuildCardHash(groupOfUnits, card);
				if (hash == _cardsHash[card.id])
				{
					continue;
				}
				_cardsHash[card.id] = hash;
				int countOfCards = groupOfUnits.GetCountOfCards(card);
				bool isNew = groupOfUnits.IsNewCard(card);
				unitCardVisual.SetForCollectionOrDeckView(card, countOfCards, isNew);
			}
		}
	}
}
