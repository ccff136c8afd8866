/*
 * Holds a small rectangular layout of Target, Modified and NotModified cells, together with an
 * entry cursor index and the move path that goes with it. It can be built from checked arguments
 * or read back from an IPatternDeserializer. SerializeTo writes width, height, entry point, cells
 * and moves in exactly the order that the deserializing constructor reads them, so the two must
 * change together. The matching methods lay the layout over a board window whose top-left corner
 * is at (row, col) and test each cell's gem bits.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.M3.AI;
using UnityEngine;

namespace M3.AI
{
    public sealed class Pattern
    {
        public readonly int Width;
        public readonly int Height;
        public readonly int EntryPoint;

        private readonly IList<Move> _path;
        private readonly PatternCell[] _setup;

        public readonly bool isFinal;

        /// <summary>
        /// Width and height must each be 1..7, with an area of at least 4. Setup must have one cell
        /// per grid position, the path must be non-empty and free of nulls, and there must be 3 to
        /// 6 Target cells. isFinal is set when the entry cell is itself a Target.
        /// </summary>
        public Pattern(int width, int height, PatternCell[] setup, int entryPoint, IList<Move> path) {
            Validate.inclusiveBetween(1, 7, width);
            Validate.inclusiveBetween(1, 7, height);
            Validate.isTrue(width * height >= 4);
            Validate.notNull(setup);
            Validate.isTrue(setup.Length == width * height);
            Validate.inclusiveBetween(0, width * height, entryPoint);
            Validate.notNull(path);
            Validate.noNullElements(path);
            Validate.isTrue(path.Count > 0);
            var targetCount = setup.Count(cell => cell == PatternCell.Target);
            Validate.inclusiveBetween(3, 6, targetCount);
            this.Width = width;
            this.Height = height;
            this._setup = setup;
            this.EntryPoint = entryPoint;
            this._path = path;
            // cache complexity
            this.complexity = AISettings.getPathComplexity(path);
            // is final pattern
            this.isFinal = this._setup[EntryPoint] == PatternCell.Target;
        }

        /// <summary>
        /// Unlike the other constructor, this one checks none of the size, target or path rules; it
        /// trusts whatever the stream holds.
        /// </summary>
        public Pattern(IPatternDeserializer deserializer) {
            Width = deserializer.ReadWidth();
            Height = deserializer.ReadHeight();
            EntryPoint = deserializer.ReadEntryPoint();
            _setup = deserializer.ReadCells(Width * Height);
            _path = deserializer.ReadMoves();
            // cache complexity
            this.complexity = AISettings.getPathComplexity(this.path);
            // is final pattern
            this.isFinal = this._setup[EntryPoint] == PatternCell.Target;
        }

        /** cached value */
        public int complexity { get; private set; }

        /** sequential points for execute to obtain this pattern */
        public IEnumerable<Move> path {
            get { return _path; }
        }

        public void SerializeTo(IPatternSerializer serializer) {
            serializer.WriteWidth(Width);
            serializer.WriteHeight(Height);
            serializer.WriteEntryPoint(EntryPoint);
            serializer.WriteCells(_setup);
            serializer.WriteMoves(_path);
        }
 
        /// <summary>
        /// Recomputes the value on each call instead of returning the cached complexity.
        /// </summary>
        public int GetComplexity() {
            return AISettings.getPathComplexity(path);
        }

        /// <summary>
        /// Pattern index i sits at pattern row i / Width and column i % Width, and the window
        /// offset is added to both. With Width 3 and index 4 the cell is (1,1); at row 2, col 5 on
        /// a board 8 wide the result is (1+2)*8 + 5 + 1 = 30.
        /// </summary>
        public int translateToBoard(int index, int boardWidth, int boardHeight, int row, int col) {
            return ((index / Width + row) * boardWidth) + col + index % Width;
        }
        public IEnumerable<int> targets() {
            return IntStream.range(0, _setup.Length)
                .filter(i => _setup[i] == PatternCell.Target);
        }
        
        /// <summary>
        /// No bounds checks: the caller must ensure col + Width &lt;= board.width and row + Height
        /// &lt;= board.height, or indices wrap into the next row or run past the array. A Target
        /// cell needs the gem's low six bits (mask 63) to equal targetGemColor. Any cell other than
        /// NotModified fails if bit 256 is set.
        /// </summary>
        public bool matchesBoardNotSafe(Board board, int targetGemColor, int row, int col) {
            int len = _setup.Length, boardGem, index;
            for (int i = 0; i != len; ++i) {
                PatternCell cell = _setup[i];
                index = ((i / Width + row) * board.width) + col + i % Width;

                boardGem = board.gems[index];
                if (cell == PatternCell.Target && (boardGem & 63) != targetGemColor)
                    return false;
                if (cell != PatternCell.NotModified && (boardGem & 256) > 0)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Same test as matchesBoardNotSafe, but it first returns false when the window would
        /// overhang the right or bottom edge.
        /// </summary>
        public bool matchesBoard(Board board, GemColor targetColor, int row, int col) {
            if (col + Width > board.width) return false;
            if (row + Height > board.height) return false;
            var gem = targetColor.Gem;
            int len = _setup.Length, boardGem, index;
            for (int i = 0; i != len; ++i) {
                PatternCell cell = _setup[i];
                index = ((i / Width + row) * board.width) + col + i % Width;

                boardGem = board.gems[index];
                if (cell == PatternCell.Target && (boardGem & 63) != gem)
                    return false;
                if (cell != PatternCell.NotModified && (boardGem & 256) > 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// boardGems must already be in pattern order, so that boardGems[i] lines up with setup
        /// cell i (as PatternGroup.LoadBoardPart fills BoardPart), and it must hold at least Width
        /// * Height entries.
        /// </summary>
        public bool matchesBoardNotSafeFast(int targetGemColor, int[] boardGems) {
            int len = _setup.Length;
            for (int i = 0; i != len; ++i) {
                PatternCell cell = _setup[i];
                int boardGem = boardGems[i];
                if (cell == PatternCell.Target && (boardGem & 63) != targetGemColor)
                    return false;
                if (cell != PatternCell.NotModified && (boardGem & 256) > 0)
                    return false;
            }

            return true;
        }
    }
}
