/*
 * Immutable data for starting a puzzle: the colour grid, a list of points and an optional hint
 * path, which may be null.
 */
using System.Collections.Generic;
using M3;
using Model.Puzzles;

namespace Model.Impl.Puzzles
{
    public class PuzzleToSolve : IPuzzleToSolve
    {
        public PuzzleToSolve(Colors[,] colors, List<Point> points, PointsPath hint)
        {
            this.hint = hint;
            this.colors = colors;
            this.points = points;
        }

        public PointsPath hint { get; private set; }

        public Colors[,] colors { get; private set; }

        public List<Point> points { get; private set; }
    }
}
