/*
 * Wraps one action of a solution: the moves it adds to the path, its complexity, a label for
 * ToString and a function that turns a given board into the next one. The three factories build a
 * cursor placement, a pattern application and a plain move. Only the cursor placement carries a
 * getCursor function; the other two leave it null.
 */
using System;
using System.Collections.Generic;

namespace M3.AI
{
    public sealed class SolutionStep
    {

        private readonly Func<Board, Board> _applier;
        private readonly string _toString;

        private SolutionStep(IEnumerable<Move> path, int complexity, Func<Board, Board> applier, string toString, Func<Point>getCursor = null)
        {
            Complexity = complexity;
            Path = path;
            _applier = applier;
            _toString = toString;
            this.getCursor = getCursor;
        }

        public Func<Point> getCursor { get; private set; }

        public int Complexity { get; private set; }

        public IEnumerable<Move> Path { get; private set; }

        public static SolutionStep setCursor(int row, int col)
        {
            return new SolutionStep(
                new List<Move>(), 
                0, 
                board => board.setCursor(row*board.width + col),
                "[SET " + col + "," + row + "]",
                () => new Point(col, row)
                );
        }

        public static SolutionStep applyPattern(Pattern p)
        {
            return new SolutionStep(p.path, p.complexity, board => board.applyPattern(p), "[PATTERN " + p.path.map(move => move.ToString()).collectJoin() + "]");
        }

        public static SolutionStep move(IEnumerable<Move> path)
        {
            // A pattern step takes its stored complexity, but a move's complexity is computed from
            // its path.
            return new SolutionStep(path, AISettings.getPathComplexity(path), board => board.move(path), "[MOVE " + path.map(m => m.ToString()).collectJoin() + "]");
        }

        public override string ToString()
        {
            return _toString;
        }

        public Board Apply(Board board)
        {
            return _applier(board);
        }
    }
}
