/*
 * Groups patterns that share one size and keeps a filtered view of them. ApplyFilter removes
 * matches from that view, and successive calls add up until RemoveFilter restores the full list.
 * SetupBoardSize must run before LoadBoardPart, because it stores the board width and allocates
 * BoardPart once, sized to size.x * size.y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using M3;
using M3.AI;

namespace Assets.Scripts.M3.AI
{
    public class PatternGroup
    {
        public int[] BoardPart;
        
        private readonly List<Pattern> _list;
        private readonly List<Pattern> _listFiltered;
        
        private int _boardW;
        
        public PatternGroup(IEnumerable<Pattern> list, Point size) {
            _list = list.ToList();
            _listFiltered = new List<Pattern>(_list.Count);
            _listFiltered.AddRange(_list);
            this.size = size;
        }

        public Point size { get; private set; }

        public List<Pattern> list {
            get { return _listFiltered; }
        }

        public void ApplyFilter(Predicate<Pattern> predicate) {
            _listFiltered.RemoveAll(predicate);
        }

        public void RemoveFilter() {
            _listFiltered.Clear();
            _listFiltered.AddRange(_list);
        }

        public void SetupBoardSize(int boardW, int boardH) {
            _boardW = boardW;
            if (BoardPart == null)
                BoardPart = new int[size.x * size.y];
        }
        /// <summary>
        /// Uses the same row-major offset arithmetic as Pattern.translateToBoard, with size.x as
        /// the pattern width.
        /// </summary>
        public int translateToBoard(int index, int boardWidth, int row, int col) {
            return (((index / size.x + row) * boardWidth) + col + index % size.x);
        }
        
        /// <summary>
        /// Note the (col, row) parameter order here versus (row, col) in translateToBoard. Copies
        /// the board window into BoardPart in pattern index order, which is the layout
        /// Pattern.matchesBoardNotSafeFast expects. The window must lie inside the board, since no
        /// bounds are checked.
        /// </summary>
        public void LoadBoardPart(Board b, int col, int row) {
            // offset to pattern
            for (int i = 0; i < BoardPart.Length; i++) {
                var index = translateToBoard(i, _boardW, row, col);
                BoardPart[i] = b.gems[index];
            }
        }
    }
}
