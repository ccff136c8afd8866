/*
 * Runs the step where the player rearranges their own units on the board and then reports the new
 * placements. The constructor records which unit ids may move and greys every other unit.
 * ProcessTap then works as a two-tap state machine: the first tap on a movable unit stores it in
 * _currentItem and shows its allowed cells, and the second tap moves it to an allowed empty cell
 * or swaps it with another movable unit. FinishMove clears the highlights and sends each listed
 * unit's current board position to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model;

namespace UI.Battle.VisualModel
{
    public class MoveUnit
    {
        /// <summary>
        /// Filled when a unit is picked and read only while _currentItem is non-null, so it is
        /// never read before the first pick.
        /// </summary>
        private HashSet<UIBoardItem> _allowedIndices;
        private readonly BoardVisualModel _board;
        // index of unit card which user choose on previous step
        private UIBoardItem _currentItem;
        private readonly UnitMoveInfo[] _moveInfos;
        private readonly IMoveUnitHint _moveUnitHint;
        private readonly Action<UnitMoveResult[]> _onMoveUnit;
        /// <summary>
        /// Ids taken from the move infos; only units with these ids stay coloured and engaged
        /// between picks.
        /// </summary>
        private readonly HashSet<int> _allMovedIds;

        public MoveUnit([NotNull] BoardVisualModel board,
                        [NotNull] UnitMoveInfo[] infos,
                        [NotNull] IMoveUnitHint moveUnitHint,
                        [NotNull] Action<UnitMoveResult[]> onMoveComplete)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }
            if (infos == null)
            {
                throw new ArgumentNullException("infos");
            }
            if (moveUnitHint == null)
            {
                throw new ArgumentNullException("moveUnitHint");
            }
            if (onMoveComplete == null)
            {
                throw new ArgumentNullException("onMoveComplete");
            }

            _board = board;
            _moveInfos = infos;
            _moveUnitHint = moveUnitHint;
            _onMoveUnit = onMoveComplete;
            _allMovedIds = new HashSet<int>(infos.Select(x => x.id));
            HiliteActiveUnits();
        }

        public void ProcessTap(UIBoardItem targetPlace)
        {
            // An empty cell is a move target only when a unit is picked and the cell was among the
            // hinted ones; otherwise the tap is dropped and the pick is kept.
            if (targetPlace.isOccupied == false)
            {
                // can't move not selected unit
                if (_currentItem == null || !_allowedIndices.Contains(targetPlace))
                {
                    return;
                }

                Move(targetPlace);
                EndCurrentMove();
                return;
            }

            // select unit to move
            UnitMoveInfo info = _moveInfos.FirstOrDefault(moveInfo => targetPlace.IsOccupiedByUnitWithId(moveInfo.id));

            // An occupied cell whose unit has no move info ends the current pick, which also
            // restores the idle highlighting.
            if (info == null)
            {
                EndCurrentMove();
                return;
            }

            // With nothing picked yet, this tap picks the unit.
            if (_currentItem == null)
            {
                HiliteTargetCards(info);
                return;
            }

            // don't swap with the same unit
            if (_currentItem != targetPlace)
            {
                Swap(targetPlace);
            }
            EndCurrentMove();
        }

        private void Swap(UIBoardItem targetPlace)
        {
            MoveUnitWithAnimation.Swap(_currentItem, targetPlace);
        }

        private void Move(UIBoardItem targetPlace)
        {
            MoveUnitWithAnimation.Move(_currentItem, targetPlace);
        }

        /// <summary>
        /// Every completed or cancelled step returns to idle: nothing picked, no hints, and the
        /// movable units highlighted.
        /// </summary>
        private void EndCurrentMove()
        {
            _currentItem = null;
            _board.HideAllHintsAndSelections();
            HiliteActiveUnits();
        }

        private void HiliteTargetCards(UnitMoveInfo info)
        {
            UIBoardItem boardItem = _board.GetBoardItemById(info.id);

            // ignore old server command
            // when board desynchronize
            if (boardItem == null)
            {
                return;
            }

            _board.HideAllHintsAndSelections();

            // remove all highlited cards
            RemoveHiliteFromActiveUnits();

            // Returns exactly the cells that are shown as hints, which later taps are checked
            // against; it throws if allowedCells is empty.
            _allowedIndices = _board.ShowPointHintsAndReturnShowed(info.allowedCells);

            _currentItem = boardItem;
            _currentItem.ShowSelection();
            _moveUnitHint.ShowChooseNewPlaceHint();
        }

        /// <summary>
        /// The results are sent after the highlights are removed; FinishMoveSilent does the same
        /// cleanup without reporting.
        /// </summary>
        public void FinishMove()
        {
            FinishMoveSilent();
            _onMoveUnit.Fire(BuildMoveResult());
        }

        public void FinishMoveSilent()
        {
            if (_currentItem != null)
            {
                _currentItem.HideSelection();
            }
            RemoveHiliteFromActiveUnits();
        }

        /// <summary>
        /// Build results for move command (list of unit ids with new their placements).
        /// </summary>
        private UnitMoveResult[] BuildMoveResult()
        {
            // One slot per move info, in the same order; a unit missing from the board logs an
            // error and leaves its slot at the default value.
            var result = new UnitMoveResult[_moveInfos.Length];
            for (int i = 0; i < _moveInfos.Length; ++i)
            {
                UIBoardItem boardItem = _board.GetBoardItemById(_moveInfos[i].id);
                // case when server behind client and send message from move which was ended
                // also if server desynchronized 
                if (boardItem != null)
                {
                    result[i] = new UnitMoveResult()
                    {
                        id = _moveInfos[i].id,
                        where = boardItem.position
                    };
                }
                else
                {
                    Log.Error("MOVE: unit w id=" + _moveInfos[i].id + " NOT FOUND on user board");
                }
            }
            return result;
        }

        private static void HiliteActiveUnit(UIBoardItem item)
        {
            item.EnableGrayScale(false);
            item.EngageOn();
        }

        public static void RemoveHiliteFromUnit(UIBoardItem item)
        {
            item.EnableGrayScale(false);
            item.EngageOff();
        }

        private void HiliteActiveUnits()
        {
            // Every occupied cell is greyed first, then the units in _allMovedIds are ungreyed and
            // engaged, so only the movable units stand out.
            _board.GetOccupiedBoardItemsByIds(x => true).ForEach(item => item.EnableGrayScale(true));
            _board.GetOccupiedBoardItemsByIds(_allMovedIds.Contains).ForEach(HiliteActiveUnit);
            _moveUnitHint.ShowMainHint();
        }

        private void RemoveHiliteFromActiveUnits()
        {
            // Clears the grey and engaged state on every occupied cell, whether its unit can move
            // or not.
            _board.GetOccupiedBoardItemsByIds(x => true).ForEach(RemoveHiliteFromUnit);
        }
    }
}
