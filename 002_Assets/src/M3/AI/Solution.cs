/*
 * Holds one node of the solver's search: the steps taken so far, the board they produced and the
 * part of the target still unmatched. empty builds the root node, and addStep returns a new node
 * with one more step applied to this node's board. Only the constructor sets the board,
 * MatchesLeft and Complexity. Solver ranks candidates by TripleMatchesLeft and then by Complexity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace M3.AI
{
    public sealed class Solution
    {
        public readonly int Complexity;

        /// <summary>
        /// For each target color, how many gems are still missing. Colors that are already
        /// satisfied are left out, so an empty list means Complete.
        /// </summary>
        public readonly IList<Match> MatchesLeft;

        private readonly IList<SolutionStep> steps;
        private readonly IList<Match> target;

        private Solution(IList<SolutionStep> steps, Board board, IList<Match> target)
        {
            this.steps = steps;
            this.target = target;

            var matches = board.Matches;
            MatchesLeft = new List<Match>();
            target.ForEach(match =>
            {
                // Only the first board match of that color counts. Example: target red 5 with a
                // board match of red 3 leaves red 2; a board match of 5 or more adds nothing.
                var found = matches.FirstOrDefault(m => m.Color == match.Color);
                var sizeLeft = match.Size - (found != null ? found.Size : 0);
                if (sizeLeft > 0)
                    MatchesLeft.Add(new Match(match.Color, sizeLeft));
            });

            //protect all matches
            if (MatchesLeft.Count == 0)
            {
                // The board handed in is replaced by the result of protectAllMatches and then
                // disposed, so the constructor owns the board it receives.
                var board1 = board;
                board = board.protectAllMatches();
                board1.Dispose();
            }

            Board = board;
            Complexity = steps.Select(step => step.Complexity).Sum();
        }

        public IList<Move> Path
        {
            // Concatenates each step's moves in step order; cursor steps add no moves.
            get { return steps.Select(step => step.Path).flatMap(moves => moves).ToList(); }
        }

        public Board Board { get; private set; }

        public bool Complete
        {
            get { return MatchesLeft.Count == 0; }
        }

        public int TripleMatchesLeft
        {
            get
            {
                var result = 0;
                var count = MatchesLeft.Count;
                for (var i = 0; i != count; ++i)
                {
                    var s = MatchesLeft[i].Size;
                    // Rounds up to whole triples: size 3 gives 1, size 4 gives 1 + 3/3 = 2, and
                    // size 7 gives 3.
                    result += s == 0 ? 0 : (1 + (s - 1)/3);
                }
                return result;
            }
        }

        public static Solution empty(Board board, IList<Match> target)
        {
            return new Solution(new List<SolutionStep>(), board.copy(), new List<Match>(target));
        }

        public Board setCursor(Board board)
        {
            // Applies only the first step. In solutions built by Solver.solve, that step is the
            // cursor placement.
            return this.steps.Count > 0 ? this.steps[0].Apply(board) : board;
        }

        public Point GetCursorPoint()
        {
            if (this.steps.Count > 0)
                return this.steps[0].getCursor();

            throw new InvalidOperationException("No steps.");
        }

        public Solution addStep(SolutionStep step)
        {
            // The step list is copied so this node keeps its own steps; the target list is shared
            // between nodes.
            var newSteps = new List<SolutionStep>(this.steps) {step};
            Board board = step.Apply(this.Board);
            return new Solution(newSteps, board, target);
        }

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("(");
            if (Complete)
            {
                b.Append("[COMPLETE (").Append(Complexity).Append(")]");
            }
            else
            {
                b.Append("[LEFT: ").Append(MatchesLeft.Select(m => m.ToString()).collectJoin(",")).Append("]");
            }
            steps.ForEach(s => b.Append(s));
            b.Append(")");
            return b.ToString();
        }
    }
}
