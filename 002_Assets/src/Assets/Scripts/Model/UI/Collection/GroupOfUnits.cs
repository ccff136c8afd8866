/*
 * Splits the card catalog into display groups for the collection grid. The first group holds the
 * cards the user owns, and one group per arena follows with the catalog cards the user does not
 * own. Each group exposes its cards, a title, a key, and a count and a new flag for each card.
 * Equals compares a group's card list, so the grid can decide whether to redraw counts in place or
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Model;
using UI.Common;
using User;

namespace UI.Collection
{
	public abstract class GroupOfUnits
	{
		private class CardsGroupedByArena : GroupOfUnits
		{
			private readonly int _arenaId;

			private readonly List<IUnitInfo> _cards;

			public CardsGroupedByArena(int arenaId, [NotNull] List<IUnitInfo> cards)
			{
				_arenaId = arenaId;
				if (cards == null)
				{
					throw new ArgumentNullException("cards");
				}
				// Sorts the caller's list in place and keeps it, so the group shares that list.
				cards.Sort(UnitsSortRules.CompareUnitsByManaRarityAndName);
				// Arena 3 gets the key "arena3"; the grid matches groups across refreshes by this
				// key.
				key = "arena" + arenaId;
				_cards = cards;
				this.cards = cards;
				groupTitle = ViewConstants.GetArenaName(arenaId);
			}

			/// <summary>
			/// Unowned cards: the count is always 0 and the card is never new.
			/// </summary>
			public override int GetCountOfCards(IUnitInfo info)
			{
				return 0;
			}

			public override bool IsNewCard(IUnitInfo info)
			{
				return false;
			}

			public override bool Equals(object obj)
			{
				CardsGroupedByArena cardsGroupedByArena = obj as CardsGroupedByArena;
				return !ReferenceEquals(cardsGroupedByArena, null) && Equals(cardsGroupedByArena);
			}

			public override int GetHashCode()
			{
				int num = 0;
				foreach (IUnitInfo card in _cards)
				{
					num += card.id;
				}
				// Multiplication binds before XOR: arena 2 with card ids 5 and 7 gives (2*397) ^
				// 12 = 794 ^ 12 = 790.
				return _arenaId * 397 ^ num;
			}

			private bool ListContentEquals(CardsGroupedByArena other)
			{
				if (other._cards.Count != _cards.Count)
				{
					return false;
				}
				// The lists match only if the same card references sit at the same positions, so
				// order matters.
				return !_cards.Where((t, i) => t != other._cards[i]).Any();
			}

			private bool Equals(CardsGroupedByArena other)
			{
				return _arenaId == other._arenaId && ListContentEquals(other);
			}
		}

		private class UserCards : GroupOfUnits
		{
			[NotNull] private readonly List<IUserUnitItemInfo> _userUnits;

			public UserCards([NotNull] List<IUserUnitItemInfo> userUnits)
			{
				_userUnits = userUnits;
				// Lazy projection over _userUnits, so each enumeration reads the list as it is at
				// that moment.
				cards = userUnits.Select(delegate(IUserUnitItemInfo x)
				{
					IUnitInfo unit = x.unit;
					return unit;
				});
				key = "userCard";
				groupTitle = Locale.GetText("ET_USER_CARDS");
			}

			public override int GetCountOfCards(IUnitInfo info)
			{
				// First throws InvalidOperationException when info is not one of this group's
				// units; IsNewCard behaves the same way.
				return _userUnits.First((IUserUnitItemInfo x) => x.unit == info).quantity;
			}

			public override bool IsNewCard(IUnitInfo info)
			{
				return _userUnits.First((IUserUnitItemInfo x) => x.unit == info).isNew;
			}

			public override bool Equals(object obj)
			{
				UserCards userCards = obj as UserCards;
				return !ReferenceEquals(userCards, null) && Equals(userCards);
			}

			public override int GetHashCode()
			{
				int num = 0;
				foreach (IUserUnitItemInfo userUnit in _userUnits)
				{
					// Unit id 4 with quantity 2 gives 4*2*3 = 24 when new and 4*2*5 = 40 when not
					// new.
					num += userUnit.unit.id * userUnit.quantity * (userUnit.isNew ? 3 : 5);
				}
				return num;
			}

			private bool ListContentEquals(UserCards other)
			{
				if (other._userUnits.Count != _userUnits.Count)
				{
					return false;
				}
				// Only the units and their order are compared; quantity and the new flag are
				// ignored, so changes to them still count as an equal group.
				return !_userUnits.Where((t, i) => t.unit != other._userUnits[i].unit).Any();
			}

			private bool Equals(UserCards other)
			{
				return ListContentEquals(other);
			}
		}

		private static readonly Func<IUnitInfo, bool> IsNeededAll = x => true;

		public IEnumerable<IUnitInfo> cards { get; protected set; }

		public string groupTitle { get; private set; }

		public string key { get; private set; }

		public abstract int GetCountOfCards(IUnitInfo info);

		public abstract bool IsNewCard(IUnitInfo info);

		public static List<GroupOfUnits> GetSortedAndGroupedByArenaUserUnits(UserCollectionInfo collectionInfo,
			[CanBeNull] Func<IUnitInfo, bool> isNeeded)
		{
			// A null predicate keeps every unit.
			isNeeded = isNeeded ?? IsNeededAll;
			List<GroupOfUnits> list = new List<GroupOfUnits>();
			List<IUserUnitItemInfo> list2 =
				collectionInfo.userUnits.userUnits.Where((IUserUnitItemInfo x) => isNeeded(x.unit)).ToList();
			HashSet<IUnitInfo> userIntitsSet = new HashSet<IUnitInfo>(from x in list2
				select x.unit);
			// The owned group is added only when some owned unit passes the predicate.
			if (list2.Count > 0)
			{
				list2.Sort(UnitsSortRules.CompareUnitsByManaRarityAndName);
				list.Add(new UserCards(list2));
			}
			// Owned units are removed before grouping, so an owned card is not repeated in an
			// arena group. Arena groups come out in ascending arena id and are never empty.
			IEnumerable<GroupOfUnits> collection = from x in collectionInfo.catalog.units
					where !userIntitsSet.Contains(x)
					select x into x
					where isNeeded(x)
					select x into x
					group x by x.arenaId into x
					orderby x.Key
					select new CardsGroupedByArena(x.Key, x.ToList());
			list.AddRange(collection);
			return list;
		}
	}
}
