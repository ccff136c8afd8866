/*
 * Holds one side of the board as a fixed array of UIBoardItem, one per unit card visual, each
 * getting its point from BoardInfo through its array index. UpdateBoard copies units from a model
 * board onto the items at matching positions. The lookup and highlight methods find items by
 * position, index, unit id or occupancy, and MoveUnit depends on the id lookup, the point hints
 * and the occupied-item filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using JetBrains.Annotations;
using M3;

namespace UI.Battle.VisualModel
{
    public class BoardVisualModel
    {
        private readonly UIBoardItem[] _state;

        public BoardVisualModel([NotNull] UnitCardVisual[] unitCards, int boardPlayerId)
        {
            if (unitCards == null)
            {
                throw new ArgumentNullException("unitCards");
            }

            // Card i gets BoardInfo.PointFromIndex(i), so the cards array must be ordered by board
            // index; for example, card 3 sits at (0,1).
            _state = Enumerable.Range(0, unitCards.Length)
                               .Select(index => new UIBoardItem(unitCards[index],
                                                                BoardInfo.PointFromIndex(index),
                                                                boardPlayerId))
                               .ToArray();
        }

        public void UpdateBoard([NotNull] IBoard board, int factionId)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }

            foreach (IBoardCell cellMonoModel in board.cells)
            {
                // Only positions listed in board.cells are updated; every other item keeps its
                // previous unit.
                UIBoardItem boardItem = GetBoardItemByPosition(cellMonoModel.cell);
                boardItem.Update(cellMonoModel.unit);
                boardItem.view.SwitchPlaceHolderByFaction(factionId);
            }
        }

        [NotNull]
        public UIBoardItem GetBoardItemByPosition(Point point)
        {
            // Enumerable.First throws InvalidOperationException when no item has this position.
            return _state.First(x => x.position == point);
        }

        public UIBoardItem GetBoardItemByIndex(int index)
        {
            return _state[index];
        }

        public IEnumerable<UIBoardItem> boardItems
        {
            get { return _state; }
        }

        public void PlaceUnit(UIBoardItem target, IUnit unit)
        {
            target.SetUnit(unit);
        }

        public void HideAllHintsAndSelections()
        {
            foreach (UIBoardItem item in _state)
            {
                item.ShowHint(false);
                item.HideSelection();
            }
        }

        public HashSet<UIBoardItem> ShowPointHintsAndReturnShowed([NotNull] Point[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            // Empty input is rejected, and points with no matching item are skipped, so the
            // returned set can be smaller than the input.
            if (points.Length == 0)
            {
                throw new ArgumentException("Value cannot be an empty collection.", "points");
            }

            HashSet<UIBoardItem> allowedItems = new HashSet<UIBoardItem>(_state.Where(x => points.Contains(x.position)));
            foreach (UIBoardItem item in allowedItems)
            {
                item.ShowHint(true);
            }
            return allowedItems;
        }

        public HashSet<UIBoardItem> SelectAllUnits()
        {
            // Selects every occupied item and returns the selected set.
            var occupiedBoardItems = new HashSet<UIBoardItem>(GetOccupiedBoardItemsByIds(i => true));
            occupiedBoardItems.ForEach(item => item.ShowSelection());
            return occupiedBoardItems;
        }

        public HashSet<UIBoardItem> SelectUnitsByIdsAndReturnSelected([NotNull] int[] ids)
        {
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }
            var selectedItems = new HashSet<UIBoardItem>(GetOccupiedBoardItemsByIds(id => ids.Contains(id)));
            selectedItems.ForEach(item => item.ShowSelection());
            return selectedItems;
        }

        public UIBoardItem GetBoardItemById(int id)
        {
            // Returns null when no item holds this id, which MoveUnit treats as the board being
            // out of step with the server.
            return _state.FirstOrDefault(x => x.IsOccupiedByUnitWithId(id));
        }

        public IEnumerable<UIBoardItem> GetOccupiedBoardItemsByIds(Predicate<int> isIdMatches)
        {
            // Occupancy is checked first, so the predicate only sees ids of occupied items; the
            // LINQ result is lazy and is evaluated again on each enumeration.
            return _state.Where(x => x.isOccupied && isIdMatches(x.GetUnitId()));
        }
    }
}
