/*
 * Searches for a short, cheap sequence of steps that produces the target matches. Initialize must
 * run first; it stores the pattern set sorted by complexity. solve then runs a beam search level
 * by level. Each candidate is expanded by placing patterns and by a move followed by a final
 * pattern. Only TreeWidth candidates with the fewest remaining triples are kept, and the cheapest
 * complete one is returned. The PatternGroup objects hold a filter and a loaded board window while
 * their results are being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.M3.AI;
using JetBrains.Annotations;
using UnityEngine;

namespace M3.AI
{
    public class Solver
    {
        /// <summary>
        /// Null until Initialize runs, and isInitialized reports exactly that.
        /// </summary>
        [CanBeNull] private static List<Pattern> _patterns;

        public static bool isInitialized
        {
            get { return _patterns != null; }
        }

        public static void Initialize(List<Pattern> patterns)
        {
            // Sorted by complexity so that the groups built in solve keep their patterns
            // cheapest-first, since GroupBy preserves element order.
            _patterns = patterns.OrderBy(x => x.complexity).ToList();
            PrintStats(patterns);
        }

        public static Solution solve(Board board, IList<Match> matches, AISettings aiSettings)
        {
            //not enough gems
            foreach (var m in matches)
            {
                // Fails early when the board holds too few gems of a color, for example a target
                // of 4 red with only 3 red gems.
                if (board.gemsOfColor(m.Color) < m.Size)
                    return null;
            }

            // Keeps patterns that fit on the board and are under the complexity cap, groups them
            // by size, and tries smaller footprints first.
            var validPatterns = _patterns
                .Where(p =>
                    p.Width <= board.width &&
                    p.Height <= board.height &&
                    p.complexity <= aiSettings.MaxPatternComplexity)
                .GroupBy(p => new Point(p.Width, p.Height))
                .Select(group => new PatternGroup(group, group.Key))
                .OrderBy(p => p.size.x * p.size.y)
                .ToList();

            //init solutions
            var s0 = Solution.empty(board, matches);
            var solutions = new List<Solution> {s0};

            //search for solution
            for (int i = 0; i < aiSettings.TreeDepth; i++)
            {
                //NO solutions found
                if (solutions.Count == 0)
                    break;

                // Only the first level may place the cursor freely; later levels must reach a
                // pattern from the current cursor.
                var canSetCursor = i == 0;
                // Truncation happens before the sort by Complexity, so the loop below returns the
                // cheapest complete solution among those that had the fewest triples left.
                solutions = solutions.flatMap(candidate => concat(
                    evolveByPatterns(validPatterns, candidate, canSetCursor, aiSettings, AllPatterns),
                    finishByMoveAndPatterns(validPatterns, candidate, canSetCursor, aiSettings)
                ))
                .OrderBy(s => s.TripleMatchesLeft)
                .limit(aiSettings.TreeWidth)
                .OrderBy(s => s.Complexity)
                .ToList();

                var count = solutions.Count;
                for (var k = 0; k != count; ++k)
                {
                    var solution = solutions[k];
                    if (solution.Complete)
                        return solution;
                }
            }

            return null;
        }

        private static void PrintStats(List<Pattern> patterns)
        {
            var complexities = new Dictionary<int, int>();
            foreach (var p in patterns)
            {
                int value;
                // TryGetValue leaves value at 0 for a new key, so the first pattern of each
                // complexity counts as 1.
                complexities.TryGetValue(p.complexity, out value);
                complexities[p.complexity] = value + 1;
            }
            var orderedKeys = complexities.Keys.OrderBy(x => x);
            var total = 0;
            Console.WriteLine("|MPC | Count | Total|");
            Console.WriteLine("|----|-------|------|");
            foreach (var key in orderedKeys)
            {
                var cnt = complexities[key];
                total += cnt;
                // Prints a running total; counts {1:4, 2:3} give the rows 1,4,4 and 2,3,7.
                Console.WriteLine("|{0,3} |{1,6} |{2,5} |", key, cnt, total);
            }
            Console.WriteLine("|-------------------|");
        }

        private static IEnumerable<T> concat<T>(params IEnumerable<T>[] args)
        {
            // Null arguments are skipped rather than failing the concatenation.
            return args.Where(enumerable => enumerable != null).SelectMany(enumerable => enumerable, (enumerable, value) => value);
        }

        private static readonly Predicate<Pattern> AllPatterns = pattern => true; 
        private static readonly Predicate<Pattern> AllFinalPatterns = pattern => pattern.isFinal;

        private static bool isPatternSuitable(Pattern p, Solution solution, AISettings aiSettings, Predicate<Pattern> patternFilters)
        {
            var complexity = solution.Complexity;
            // Final patterns are allowed only when at most two triples remain, and the combined
            // complexity must stay within MaxSolutionComplexity. Example: 7 + 4 is rejected under
            // a cap of 10.
            return (solution.TripleMatchesLeft <= 2 || !p.isFinal) && complexity + p.complexity <= aiSettings.MaxSolutionComplexity && patternFilters(p);
        }

        private static IEnumerable<Solution> evolveByPatterns(List<PatternGroup> validPatterns, Solution solution, bool canSetCursor, AISettings aiSettings, Predicate<Pattern> patternFilters)
        {
            Predicate<Pattern> cantUse = p => !isPatternSuitable(p, solution, aiSettings, patternFilters);
            foreach (var patternsGroup in validPatterns)
            {
                // The group receives the patterns that must be excluded, and the filter stays in
                // place until every result of this group has been consumed.
                patternsGroup.ApplyFilter(cantUse);
                foreach (var resultSolution in evolveByPatternGrouped(solution, canSetCursor, patternsGroup))
                {
                    yield return resultSolution;
                }
                patternsGroup.RemoveFilter();
            }
        }

        private static IEnumerable<Solution> evolveByPatternGrouped(Solution solution, bool canSetCursor,
            PatternGroup patternsGroup)
        {
            var board = solution.Board;
            var w = board.width;
            var h = board.height;
            var colorAtCursor = board.colorAt(board.Cursor);
            var patterns = patternsGroup.list;
            var countOfPatt = patterns.Count;

            // Last valid top-left offsets; a board 8 wide with a pattern 3 wide gives columns 0 to
            // 5.
            var ph = h - patternsGroup.size.y;
            var pw = w - patternsGroup.size.x;

            patternsGroup.SetupBoardSize(w, h);
            // Every position and pattern is tried once for each remaining match color.
            foreach (var match in solution.MatchesLeft)
            {
                for (var row = 0; row <= ph; row++)
                {
                    for (var col = 0; col <= pw; col++)
                    {
                        // Copies the window at this offset from the board into the group, and the
                        // patterns are then tested against BoardPart.
                        patternsGroup.LoadBoardPart(solution.Board, col, row);
                        var boardPart = patternsGroup.BoardPart;

                        for (var pi = 0; pi != countOfPatt; ++pi)
                        {

                            var pattern = patterns[pi];
                            //final with right color
                            int finalColor = -1;
                            // Without free cursor placement, a final pattern starts at the
                            // existing cursor, so the match color must equal the cursor's color.
                            if (pattern.isFinal && !canSetCursor)
                            {
                                finalColor = colorAtCursor;
                            }

                            var matchColorGem = match.Color.Gem;

                            //check color match
                            if (finalColor != -1 && finalColor != matchColorGem)
                                continue;

                            //some tests
                            if (!pattern.matchesBoardNotSafeFast(matchColorGem, boardPart))
                                continue;

                            // EntryPoint is a row-major index inside the pattern: width 3,
                            // EntryPoint 5 gives row 1, col 2, and the offset then shifts it onto
                            // the board.
                            var entryPointRow = pattern.EntryPoint / pattern.Width;
                            var entryPointCol = pattern.EntryPoint % pattern.Width;
                            var cursorRow = entryPointRow + row;
                            var cursorCol = entryPointCol + col;

                            var solutionNew = solution;
                            if (canSetCursor)
                            {
                                solutionNew = solutionNew.addStep(SolutionStep.setCursor(cursorRow, cursorCol));
                            }
                            else
                            {
                                // If the cursor already sits on the entry cell, no move is needed.
                                // Otherwise a path is built to it, and the pattern's target cells
                                // are passed along, minus the entry cell for final patterns.
                                var patternBindCursorToBoard = cursorRow*w + cursorCol;
                                if (patternBindCursorToBoard != solution.Board.Cursor)
                                {
                                    var pRow = row;
                                    var pCol = col;
                                    var rawTargetList = pattern.targets().map(index => pattern.translateToBoard(index, w, h, pRow, pCol))
                                        .toSet();
                                    if (pattern.isFinal)
                                    {
                                        rawTargetList.Remove(patternBindCursorToBoard);
                                    }
                                    var path = solution.Board.BuildPathTo(patternBindCursorToBoard, rawTargetList);
                                    // A null path rejects this placement, while an empty path adds
                                    // no move step.
                                    if (path != null)
                                    {
                                        if (path.Count > 0)
                                        {
                                            solutionNew = solutionNew.addStep(SolutionStep.move(path));
                                        }
                                    }
                                    else continue;
                                }
                            }

                            solutionNew = solutionNew.addStep(SolutionStep.applyPattern(pattern));

                            // A final pattern ends the turn, so it is kept only when it completes
                            // the solution.
                            if (pattern.isFinal && !solutionNew.Complete)
                                continue;

                            yield return solutionNew;
                        }
                    }
                }
            }
        }

        private static List<Solution> finishByMoveAndPatterns(List<PatternGroup> validPatterns, Solution solution, bool canSetCursor, AISettings aiSettings)
        {
            //try to finalize by move and patterns
            if (solution.MatchesLeft.size() != 1 || solution.TripleMatchesLeft > 2)
                return new List<Solution>();

            var lastMatch = solution.MatchesLeft.get(0);
            var matchSize = lastMatch.Size;
            var targetColor = lastMatch.Color;

            if (!canSetCursor)
            {
                return finishByMoveAndPatterns(validPatterns, solution, aiSettings, targetColor).ToList();       
            }

            var indexesOfTargetColor = solution.Board.indexesOfColor(targetColor).ToList();
            // Weights each cell of the target color by its summed distance to all other cells of
            // that color, so lower weights are more central.
            var cursorWeights = indexesOfTargetColor.ToDictionary(cursor => cursor, cursor => indexesOfTargetColor
                .Where(i => i != cursor)
                .Select(i => solution.Board.distanceBetween(cursor, i))
                .Sum()
            );
            var sortedCursor = cursorWeights.Keys.OrderBy(v => cursorWeights[v]).ToList();
            // Takes the cell at position matchSize - 1 in that order; for a match of size 3 this
            // is the third most central cell.
            var bestCursorPosition = sortedCursor[matchSize - 1];
            // Splits the index back into row and column, the inverse of row*width + col.
            var solutionNew = solution.addStep(SolutionStep.setCursor(bestCursorPosition / solution.Board.width, bestCursorPosition % solution.Board.width)
            );
            return finishByMoveAndPatterns(validPatterns, solutionNew, aiSettings, targetColor).ToList();
        }

        private static List<Solution> finishByMoveAndPatterns(List<PatternGroup> validPatterns, Solution solution, AISettings aiSettings, GemColor targetColor)
        {
            var cursorIndex = solution.Board.Cursor;
            // The finish starts from the cursor, which must already hold the target color.
            if (solution.Board.colorAt(cursorIndex) != targetColor.Gem)
                return new List<Solution>();

            var level1Finishes = new List<Solution>();
            var navMap = solution.Board.BuildNavMap();
            // Each entry maps a reachable cell to the path that gets there. The move to that cell
            // is tried and then followed only by final patterns, and only complete results are
            // kept.
            foreach (var kv in HashMapHelper.SetOfKeyValuePairs(navMap))
            {
                if (kv.Key == cursorIndex)
                    continue;

                var solutionWithMove = solution.addStep(SolutionStep.move(kv.Value));
                foreach (var solution1 in evolveByPatterns(validPatterns, solutionWithMove, false, aiSettings, AllFinalPatterns))
                {
                    if (solution1.Complete)
                        level1Finishes.Add(solution1);
                }
            }
            return level1Finishes;
        }
    }
}
