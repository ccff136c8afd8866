/*
 * Collects editor-only counters for the AI's board analysis. Callers bump a counter each time an
 * event is reached, and PrintStats writes every total to the console at once. Each counter is a
 * private static int that only grows, and no member here resets them, so totals cover every call
 * since the type was loaded. Every method carries Conditional("UNITY_EDITOR"), so calls made from
 * code compiled without that symbol are removed, argument expressions included.
 */
using System;
using System.Diagnostics;

namespace M3.AI
{
    public static class AiStats
    {
        private static int _boards;
        private static int _solutions;
        private static int _solutionsStepsApply;
        private static int _solutionsSteps;
        private static int _boardSingleMove;
        private static int _boardMoveEnum;
        private static int _depth;
        private static int _candidates;
        private static int _boardMatches;
        private static int _patternEvolutions;
        private static int _navMaps;
        private static int _pathTo;
        private static int _boardPartsUsed;
        private static int _boardElementsCopied;

        /// <summary>
        /// Counts each board the analysis creates or visits, one per call.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void IncreaseBoard()
        {
            _boards += 1;
        }

        /// <summary>
        /// Counts calls and sums the candidates passed in. For example, calls with 3 and then 5
        /// give depth 2 and candidates 8, so an average of 4 per call.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void IncreaseDepth(int candidates)
        {
            _depth += 1;
            _candidates += candidates;
        }

        [Conditional("UNITY_EDITOR")]
        public static void PrintStats()
        {
            Console.WriteLine("Boards: {0}", _boards);
            Console.WriteLine("Solutions: {0}", _solutions);
            Console.WriteLine("Solutions Steps: {0}", _solutionsSteps);
            Console.WriteLine("Solutions Steps Apply: {0}", _solutionsStepsApply);
            Console.WriteLine("BoardSingleMove: {0}", _boardSingleMove);
            Console.WriteLine("BoardMoveEnum: {0}", _boardMoveEnum);
            Console.WriteLine("Depth: {0}", _depth);
            Console.WriteLine("Candidates: {0}", _candidates);
            // N0 adds digit-group separators that depend on the current culture, so 1234567 may
            // print as 1,234,567. The earlier lines print raw digits.
            Console.WriteLine("BoardMatches: {0:N0}", _boardMatches);
            Console.WriteLine("PatternEvolutions: {0:N0}", _patternEvolutions);
            Console.WriteLine("NavMaps: {0:N0}", _navMaps);
            Console.WriteLine("PathTo: {0:N0}", _pathTo);
            Console.WriteLine("BoardParts: {0:N0}", _boardPartsUsed);
            Console.WriteLine("BoardElementsCopied: {0:N0}", _boardElementsCopied);
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseSolution()
        {
            _solutions += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseSolutionStepsApply()
        {
            _solutionsStepsApply += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseSolutionSteps()
        {
            _solutionsSteps += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void BoardSingleMove()
        {
            _boardSingleMove += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void BoardMoveEnum()
        {
            _boardMoveEnum += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseMatchesBoard()
        {
            _boardMatches += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseEvolutions()
        {
            _patternEvolutions += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreaseNavMaps()
        {
            _navMaps += 1;
        }

        [Conditional("UNITY_EDITOR")]
        public static void IncreasePathTo()
        {
            _pathTo += 1;
        }

        /// <summary>
        /// Counts calls and sums the element counts passed in. For example, calls with 64 and 16
        /// give 2 parts and 80 elements copied.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void IncreaseBoardPartsUsed(int elements)
        {
            _boardPartsUsed += 1;
            _boardElementsCopied += elements;
        }
    }
}
