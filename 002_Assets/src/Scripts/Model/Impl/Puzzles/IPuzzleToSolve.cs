/*
 * A puzzle board as a 2D color grid plus a hint path of points.
 */
using M3;

namespace Model.Puzzles
{
    public interface IPuzzleToSolve
    {
        PointsPath hint { get; }

        Colors[,] colors { get; }
    }
}
