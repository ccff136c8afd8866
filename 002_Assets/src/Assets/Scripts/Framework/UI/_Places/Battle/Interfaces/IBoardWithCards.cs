/*
 * Board access for battle visuals: the catalog, card lookup by id or by player and cell, and views
 * and field animations for both sides. Lookup by id may return null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using M3;
using UI.Battle.CardAnimations;
using UI.Battle.VisualModel;
namespace UI.Battle {
    public interface IBoardWithCards {
        [NotNull] ICatalog catalog { get; }

        /// <summary>
        /// Check this before GetCardById, which can return null for ids not on the board.
        /// </summary>
        bool                     IsBoardContainsCard(int unitId);
        [CanBeNull]  UIBoardItem GetCardById(int unitId);
        /// <summary>
        /// Marked never null, unlike GetCardById.
        /// </summary>
        [NotNull] UIBoardItem GetCardByPlayerAndPosition(int playerId, Point cell);

        [NotNull] IEnumerable<UIBoardItem> GetAllBoardCards();

        [NotNull] IPlayerView             protagonist               { get; }
        [NotNull] IPlayerView             antagonist                { get; }
        [NotNull] FieldAnimations protagonistFieldAnimations { get; }
        [NotNull] FieldAnimations antagonistFieldAnimations  { get; }
    }
}
