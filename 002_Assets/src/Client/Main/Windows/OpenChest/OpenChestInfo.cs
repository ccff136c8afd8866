/*
 * Serializable description of a chest: its title, its visual type and an array of content entries.
 * The static builders fill the contents from one of the user's decks. BuildOpenChestInfoForDeckId
 * picks the deck by id. BuildOpenChestInfoForNonCurrentDeck picks the first deck that is not the
 * current one. Both hand the chosen deck to BuildChestContentFromDeck, which groups the deck's
 * units into entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components;
using JetBrains.Annotations;
using Model;
using Model.Chest;
using Model.Impl.Chest;
using Model.Profile;
using User;
using UI.Common;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace UI.Windows.Match3.Wnd.OpenChest
{
	[Serializable]
	public sealed class OpenChestInfo
	{
		public string title;

		public ChestContent[] Contents;
		public ChestVisualTypes ChestVisual;

		public void Validate()
		{
			// Calls Validate on every entry. Contents must be non-null at this point.
			Contents.ForEach(c => c.Validate());
		}

		[NotNull]
		public static ChestContent[] BuildChestContentFromDeck([NotNull] IUserDeck deck, [NotNull] ICatalog catalog,
			bool markAllCardsAsNew)
		{
			if (deck == null)
				throw new ArgumentNullException("deck");
			if (catalog == null)
				throw new ArgumentNullException("catalog");
			var res = new System.Collections.Generic.List<ChestContent>();
			// Grouping by unit id gives one entry per distinct card, in order of first appearance.
			// For example, units [5,5,7] give id 5 with count 2 as ManyCards, then id 7 with count
			// 1 as Card.
			foreach (var g in deck.units.GroupBy(x => x))
			{
				var id = g.Key;
				var count = g.Count();
				var info = catalog.GetUnitById(id);
				res.Add(new ChestContent
				{
					Card = info,
					Count = count,
					ChestContentType = count == 1 ? ChestContentTypes.Card : ChestContentTypes.ManyCards,
					isNovelty = markAllCardsAsNew
				});
				// Stops after six distinct cards, so any further cards in the deck are left out of
				// the chest.
				if (res.Count == 6)
					break;
			}
			return res.ToArray();
		}

		public static OpenChestInfo BuildOpenChestInfoForDeckId([NotNull] IGameModel model,
			int deckId, ChestVisualTypes chestVisualType = ChestVisualTypes.Legendary, bool markAllCardsAsNew = true, [NotNull] string chestTitle = "")
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (chestTitle == null)
				throw new ArgumentNullException("chestTitle");
			IUserDeckController dc = model.profileController.deckController;
			// First throws InvalidOperationException when no deck has this id.
			IUserDeck deck = dc.decks.First(x => x.id == deckId);
			var catalog = model.catalog;
			return new OpenChestInfo {ChestVisual = chestVisualType, Contents = BuildChestContentFromDeck(deck, catalog, markAllCardsAsNew), title = chestTitle};
		}

		public static OpenChestInfo BuildOpenChestInfoForNonCurrentDeck([NotNull] IGameModel model,
			ChestVisualTypes chestVisualType = ChestVisualTypes.Legendary, bool markAllCardsAsNew = true, [NotNull] string chestTitle = "")
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (chestTitle == null)
				throw new ArgumentNullException("chestTitle");
			IUserProfileController pc = model.profileController;
			IUserDeckController dc = pc.deckController;
			IUserDeck originalDeck = dc.GetCurrentDeck(pc);
			// Compares by reference, not by id. It throws when the current deck is the only one in
			// the list.
			IUserDeck deck = dc.decks.First(x => !ReferenceEquals(x, originalDeck));
			var catalog = model.catalog;
			return new OpenChestInfo {ChestVisual = chestVisualType, Contents = BuildChestContentFromDeck(deck, catalog, markAllCardsAsNew), title = chestTitle};
		}
	}
}
