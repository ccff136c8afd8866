/*
 * Finds runs of equal colors along every column and every row of a field. Traverse scans one line
 * and counts the current run. When the color changes or the line ends, TryAddMatch records the run
 * if it is long enough. It passes the position just past the run and the opposite step, so Matches
 * can walk back over its cells.
 */
using System;
using JetBrains.Annotations;

namespace M3
{
    public class MatchFinder
    {
        [CanBeNull]
        public static Matches FindMatches(Field field, int matches = 3)
        {
            Matches resultMathces = null;
            
            for (var x = 0; x != field.width; x++)
                Traverse(field, new Point(x, 0), matches, PointExtension.MoveDown, PointExtension.MoveUp, ref resultMathces);

            for (var y = 0; y != field.height; y++)
                Traverse(field, new Point(0, y), matches, PointExtension.MoveRight, PointExtension.MoveLeft, ref resultMathces);
            
            return resultMathces;
        }

        static void Traverse(Field field, Point start, int matches, Func<Point, Point> move, Func<Point, Point> oppositMove, ref Matches resultMatches)
        {
            var currentColor = Colors.Undefined;
            var currentMatches = 0;
            var currentPosition = start;
            for (; field.isPointValid(currentPosition); currentPosition = move(currentPosition))
            {
                var color = field[currentPosition];
                // None and Undefined never extend a run, so each counts as a run of 1 and never
                // reaches the default length of 3.
                var sameColor = color != Colors.None && color != Colors.Undefined && color == currentColor;
                if (sameColor) currentMatches++;
                else
                {
                    // Example: row R R R B; at B currentMatches is 3 and the point is B's cell, so
                    // stepping back three times gives the three R cells.
                    TryAddMatch(matches, currentColor, currentPosition, currentMatches, oppositMove, ref resultMatches);
                    currentColor = color;
                    currentMatches = 1;
                }
            }
            TryAddMatch(matches, currentColor, currentPosition, currentMatches, oppositMove, ref resultMatches);
        }

        static void TryAddMatch(int matchesNeeded, Colors color, Point point, int count, Func<Point, Point> move, ref Matches resultMatches)
        {
            if (count < matchesNeeded) return;
            if (resultMatches == null) resultMatches = new Matches();
            resultMatches.AddMatch(color, point, count, move);
        }
    }
}
