/*
 * Generates patterns by brute force. For a given grid size and target count, it picks every set of
 * target cells that touches all four grid edges and paints them one colour on a two-colour board.
 * It tries cursor start positions, drops boards that are already solved, and runs a breadth-first
 * search over cursor moves for paths that solve each board. The cheapest distinct solutions are
 * turned into Patterns. The no-argument buildPatterns runs this over a fixed table of {width,
 * height, target count} entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.M3.AI;
using UnityEngine;

namespace M3.AI
{
    public class PatternGenerator
    {
        private static readonly GemColor
            TARGET_COLOR = GemColor.RED,
            NON_TARGET_COLOR = GemColor.BLUE;

        /// <summary>
        /// A board counts as solved when the number of target-colour gems equals the size of the
        /// first match made of that colour (0 when there is no match), that is, when every target
        /// gem lies in that one match.
        /// </summary>
        private static readonly Func<Board, bool> 
            SOLVED_BOARD = (board) => board.gemsOfColor(TARGET_COLOR) ==
                                      (board.getMatches((color) => color == TARGET_COLOR.Gem)).findFirstAndMapWithDefault(m => m.Size, 0),
            UNSOLVED_BOARD = board => !SOLVED_BOARD(board);

        /// <summary>
        /// size must be 3..6 and smaller than the area. Grids of 15 cells or fewer try every cell
        /// as the cursor start, while larger ones start only on target cells: a 4x4 grid (16 cells)
        /// with 3 targets gives 3 starts per combination instead of 16.
        /// </summary>
        public static IEnumerable<Pattern> allPatterns(int width, int height, int size) {
            Validate.inclusiveBetween(1,7, width);
            Validate.inclusiveBetween(1,7, height);
            Validate.isTrue(width*height > size);
            Validate.inclusiveBetween(3,6, size);

            var allIndexes = IntStream.range(0, width * height).ToList();
            var allCombinations = Combinatorics.allCombinations(allIndexes, size);

            var withTargetsIndex = allCombinations
                .filter(targets => isNonReduceable(width,height,targets));

            var allUnsolvedBoards = withTargetsIndex
                .flatMap(list => allIndexes
                    .Where(i => width * height <= 15 || list.Contains(i))
                    .Select(i => boardForPattern(width, height, list, i)))
                .filter(UNSOLVED_BOARD);

            return allUnsolvedBoards.flatMap(calcPatterns);
        }
        public static IEnumerable<Pattern> buildPatterns(int[][] patternsToBuild) {
            return patternsToBuild.flatMap(v => allPatterns(v[0], v[1], v[2]));
        }
        public static IEnumerable<Pattern> buildPatterns() {
            int[][] p = {
                new[] {4,1,3},
                new[] {1,4,3},
            
                new[] {5,1,3},
                new[] {1,5,3},
                new[] {5,1,4},
                new[] {1,5,4},
                
                new[] {6,1,3},
                new[] {1,6,3},
                new[] {6,1,4},
                new[] {1,6,4},
                new[] {6,1,5},
                new[] {1,6,5},

                new[] {3,2,3},
                new[] {2,3,3},
                
                new[] {4,2,3},
                new[] {2,4,3},
                
                new[] {5,2,3},
                new[] {2,5,3},
                
                new[] {6,2,3},
                new[] {2,6,3},
                
                new[] {4,2,4},
                new[] {2,4,4},
                
                new[] {5,2,4},
                new[] {2,5,4},
                
                new[] {6,2,4},
                new[] {2,6,4},
                
                new[] {5,2,5},
                new[] {2,5,5},
                
                new[] {6,2,5},
                new[] {2,6,5},
                
                new[] {3,3,3},
                
                new[] {4,3,3},
                new[] {3,4,3},
                
                new[] {5,3,3},
                new[] {3,5,3},
                
                new[] {6,3,3},
                new[] {3,6,3},
                
                new[] {4,3,4},
                new[] {3,4,4},
                new[] {3,3,5},
                
                new[] {4,4,3},
                new[] {4,4,4},
                
                new[] {5,4,3},
                new[] {4,5,3},
                
                new[] {6,4,3},
                new[] {4,6,3},
                
                new[] {5,5,3},
                new[] {6,5,3},
                new[] {5,6,3},
                new[] {6,6,3},
            };
            return buildPatterns(p);
        }

        private static Board boardForPattern(int width, int height, IEnumerable<int> targets, int cursor) {
            var gems = IntStream.range(0, width * height)
                .map(i => 
                        targets.Contains(i)
                            ? TARGET_COLOR.Gem
                            : NON_TARGET_COLOR.Gem)
                .toArray();
            
            return new Board(width, height, gems, cursor);
        }
        
        /// <summary>
        /// Collects the start cell plus every cell reached after each move; revisited cells appear
        /// once.
        /// </summary>
        private static IEnumerable<int> getModifiedMask(int width, int height, int cursor, IList<Move> path) {
            var result = new HashSet<int>();
            var pos = cursor;
            result.Add(pos);
            foreach (var move in path) {
                pos = move.apply(width, height, pos);
                result.Add(pos);
            }
            return result;
        }

        /// <summary>
        /// True when the targets reach row 0, the last row, column 0 and the last column, so the
        /// pattern cannot be shrunk to a smaller grid. Width 3 and height 2 with {0,4,5} gives rows
        /// 0..1 and columns 0..2, so true; {0,1,2} stays in row 0, so false.
        /// </summary>
        private static bool isNonReduceable(int width, int height, IEnumerable<int> targets) {
            var minRow = targets.Select(i => i / width).Min();
            var maxRow = targets.Select(i => i / width).Max();
            var minCol = targets.Select(i => i % width).Min();
            var maxCol = targets.Select(i => i % width).Max();
            return minRow == 0 && minCol == 0 && maxRow == height - 1 && maxCol == width - 1;
        }

        /// <summary>
        /// The search depth is min(12, 2 + area): 6 levels for a 4x1 grid, 11 for 3x3, 12 for 4x4
        /// and up. Level i extends every unsolved path of length i by one legal move. Solved boards
        /// become solutions and are not expanded further, and the loop ends early once no unsolved
        /// states remain.
        /// </summary>
        private static IEnumerable<Pattern> calcPatterns(Board board) {
            int numColorsUsed = Math.Min(12, 2 + board.width * board.height);
            var solutions = new List<Solution>();
            IList<Pair<Board, IList<Move>>> inProgress = new List<Pair<Board, IList<Move>>>();
            inProgress.Add(new Pair<Board, IList<Move>>(board, new List<Move>()));
            for (int i = 0; i < numColorsUsed; ++i) {
                if (inProgress.Count == 0)
                    break;
                IList<Pair<Board, IList<Move>>> nextStates = new List<Pair<Board, IList<Move>>>();
                foreach (var pair in inProgress) {
                    Board b = pair.Left;
                    IList<Move> listMoves = pair.Right;
                    // Every path at level i has exactly i moves, so index i - 1 is its last move.
                    // Undoing that move is skipped because it only returns to an earlier state.
                    var lastMove = i == 0 ? null : listMoves[i - 1];
                    var possibleMoves = Move.values()
                        .Where(b.canMakeMove)
                        .Where(move => lastMove == null || move != Move.oppositeOf(lastMove))
                        .Distinct();
                    foreach (var m in possibleMoves) {
                        Board nextB = b.move(m);
                        IList<Move> nextMoves = new List<Move>(listMoves);
                        nextMoves.Add(m);
                        if (SOLVED_BOARD(nextB)) {
                            // Records the starting board, not nextB, so the built pattern keeps
                            // the original layout and cursor.
                            solutions.Add(new Solution(board, nextMoves));
                        } else {
                            nextStates.Add(new Pair<Board, IList<Move>>(nextB, nextMoves));
                        }
                    }
                }
                inProgress = nextStates;
            }
            // Sorting by complexity ascending lets the filter keep the simpler solution first. A
            // later solution is dropped when its visited cells contain all those of one already
            // kept.
            solutions.Sort((a, b) => a.Complexity - b.Complexity);
            var filteredSolutions = new List<Solution>();
            solutions.ForEach(sln => {
                var modifiedMask = sln.ModifiedMask;
                var none = filteredSolutions.noneMatch(f => modifiedMask.containsAll(f.ModifiedMask));
                if (none)
                    filteredSolutions.Add(sln);
            });
            // Keeps max(1, round(sqrt(depth))) patterns: a depth of 12 gives sqrt 3.46 → 3, and 6
            // gives 2.45 → 2.
            return filteredSolutions
                .OrderBy(s => s.Complexity)
                .Take(Math.Max(1, (int) Math.Round(Math.Sqrt(numColorsUsed))))
                .Select(s => s.buildPattern());
        }
        
        private class Solution {
            private readonly Board board;
            private readonly IList<Move> path;
        
            public Solution(Board board, IList<Move> path) {
                this.board = board;
                this.path = path;
            }

            public virtual IEnumerable<int> ModifiedMask => getModifiedMask(board.width, board.height, board.Cursor, path);

            public virtual int Complexity => AISettings.getPathComplexity(path);

            /// <summary>
            /// A cell becomes Target if it holds the target colour, otherwise Modified if the path
            /// visits it, else NotModified. The entry point is the board's starting cursor, and the
            /// Pattern constructor then enforces the 3..6 target rule.
            /// </summary>
            public Pattern buildPattern() {
                var modifiedMask = ModifiedMask;
                PatternCell[] setup = IntStream.range(0, board.width * board.height)
                    .mapToObj(i => board.colorAt(i) == TARGET_COLOR.Gem
                        ? PatternCell.Target
                        : (modifiedMask.Contains(i)
                            ? PatternCell.Modified
                            : PatternCell.NotModified))
                    .toArray();
                return new Pattern(board.width, board.height, setup, board.Cursor, path);
            }
        }
    }
}
