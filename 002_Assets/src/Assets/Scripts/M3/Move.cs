/*
 * Describes a player move as a path of cells and applies it by swapping each consecutive pair of
 * points along the path, stepping its own PointsPath as it goes. Once the path has no next step,
 * any apply method throws InvalidOperationException, so a Move is applied only once. The three
 * apply methods differ only in what they pass to the callback: the two points, plus the direction
 * change, plus the current direction.
 */
using System;
using JetBrains.Annotations;

namespace M3
{
    public class Move
    {
        private readonly PointsPath _path;

        public Move(Point startPoint, string path)
        {
            _path = new PointsPath(startPoint, path, readOnly: false);
        }

        public Move([NotNull] PointsPath path)
        {
            if (path == null) throw new ArgumentNullException("path");
            _path = new PointsPath(path);
        }

        public Move([NotNull] Move move)
        {
            if (move == null) throw new ArgumentNullException("move");
            _path = new PointsPath(move._path);
        }

        public int Count
        {
            get { return _path.Count; }
        }

        public Point startPoint
        {
            get { return _path.currentPoint; }
        }

        public string path
        {
            get { return _path.ToRudlString(); }
        }

        /// <summary>
        /// Swapping along the path carries the start cell's color to the end: for points p0, p1, p2
        /// the swaps (p0, p1) then (p1, p2) leave p0's color at p2 and shift p1's and p2's colors
        /// back one cell.
        /// </summary>
        public void ApplyTo([NotNull] Field field)
        {
            if (field == null) throw new ArgumentNullException("field");
            ApplyTo(field.Swap);
        }

        public void ApplyTo([NotNull] Action<Point, Point> swapFunction)
        {
            if (swapFunction == null) throw new ArgumentNullException("swapFunction");
            if (_path.nextStep == Direction.None) throw new InvalidOperationException("Already applied");
            while (_path.nextStep != Direction.None)
            {
                var from = _path.currentPoint;
                var to = _path.MakeStep();
                swapFunction(from, to);
            }
        }

        public void ApplyToEx([NotNull] Action<Point, Point, Direction> swapFunctionWithDirectionChange)
        {
            if (swapFunctionWithDirectionChange == null) throw new ArgumentNullException("swapFunctionWithDirectionChange");
            if (_path.nextStep == Direction.None) throw new InvalidOperationException("Already applied");

            var oldDirection = Direction.None;
            while (_path.nextStep != Direction.None)
            {
                var nextDirection = _path.nextStep;
                // The change is reported on the first step and whenever the step direction differs
                // from the previous one; e.g. steps A, A, B report A, None, B.
                var directionChange = oldDirection == nextDirection ? Direction.None : nextDirection;
                oldDirection = nextDirection;
                var from = _path.currentPoint;
                var to = _path.MakeStep();

                swapFunctionWithDirectionChange(from, to, directionChange);
            }
        }

        public void ApplyToEx2([NotNull] Action<Point, Point, Direction, Direction> swapFunctionWithDirectionChange)
        {
            if (swapFunctionWithDirectionChange == null) throw new ArgumentNullException("swapFunctionWithDirectionChange");
            if (_path.nextStep == Direction.None) throw new InvalidOperationException("Already applied");

            var oldDirection = Direction.None;
            while (_path.nextStep != Direction.None)
            {
                var nextDirection = _path.nextStep;
                var directionChange = oldDirection == nextDirection ? Direction.None : nextDirection;
                oldDirection = nextDirection;
                var from = _path.currentPoint;
                var to = _path.MakeStep();

                // oldDirection already holds this step's direction here, so the callback gets the
                // current direction and then the change.
                swapFunctionWithDirectionChange(from, to, oldDirection, directionChange);
            }
        }
    }
}
