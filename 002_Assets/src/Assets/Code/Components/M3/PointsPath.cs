/*
 * Represents a walk on the grid as a start point plus a queue of unit steps (Up, Down, Left,
 * Rigth). A path can be built from a direction sequence, a letter string, a list of adjacent
 * points, or another path. MakeStep consumes the front step and moves currentPoint, while
 * nextPoint, AllPoints, ToRudlString, CalcTurnsCount and HasCycles only read the remaining steps.
 * Up lowers y and Down raises it, following the Point move helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace M3
{
    public class PointsPath
    {
        readonly bool _readOnly;
        /// <summary>
        /// Remaining steps in walking order; MakeStep dequeues from the front.
        /// </summary>
        readonly Queue<Direction> _steps;


        /// <summary>
        /// Отсчет будет идти от этой точки
        /// </summary>
        public Point currentPoint { get; private set; }
        /// <summary>
        /// Такую точку вернет когда вызов MakeStep
        /// Если больше нет точек - вернется текущая точка
        /// </summary>
        public Point nextPoint
        {
            // Peeks without consuming: with currentPoint (2,3) and steps "R..." this gives (3,3).
            // An empty queue maps to None, which leaves the point unchanged.
            get { return MakeStep(currentPoint, nextStep); }
        }
        public Direction nextStep
        {
            get
            {
                if (_steps.Count == 0)
                    return Direction.None;
                return _steps.Peek();
            }
        }
        public int Count
        {
            get { return _steps.Count; }
        }




        /// <summary>
        /// Путь состоит только из цепочек соседних точек
        /// </summary>
        public PointsPath(Point point, [NotNull] IEnumerable<Direction> path)
        {
            if (path == null) throw new ArgumentNullException("path");
            currentPoint = point;
            _steps = new Queue<Direction>(path);
            // Unlike the string and point-list constructors, this one rejects a path with no
            // steps.
            if (_steps.Count == 0) throw new ArgumentException("Path is empty", "path");
        }


        public PointsPath(Point point, [NotNull] string path, bool readOnly = false)
        {
            // Only this constructor can make the path read-only; the others leave the flag false.
            _readOnly = readOnly;
            currentPoint = point;
            _steps = new Queue<Direction>(path.Length);
            foreach (char dir in path)
            {
                switch (dir)
                {
                    case 'R': _steps.Enqueue(Direction.Rigth); break;
                    case 'U': _steps.Enqueue(Direction.Up); break;
                    case 'D': _steps.Enqueue(Direction.Down); break;
                    case 'L': _steps.Enqueue(Direction.Left); break;
                    // Letters are case-sensitive; any character other than R, U, D or L, lowercase
                    // ones included, throws.
                    default: throw new ArgumentException("Wrong path", "path");
                }
            }
        }


        /// <summary>
        /// Direction между соседними точками не должен быть Direction.None
        /// Создает путь через перечисленные точки
        /// Гарантирует, что path не содержит групп Direction.None
        /// </summary>
        /// <param name="points">первая точка будет currentPoint, остальные занесут степы</param>
        public PointsPath(IList<Point> points)
        {
            if (points.IsNullOrEmpty())
                throw new ArgumentException("Value cannot be null or empty.", "points");
            // One step is stored per pair of consecutive points, so three points give two steps
            // and a single point gives an empty path.
            _steps = new Queue<Direction>(points.Count - 1);
            var prev = points[0];
            currentPoint = prev;
            for (int i = 1; i < points.Count; ++i)
            {
                var curr = points[i];
                var direction = GetDirection(prev, curr);
                if (direction == Direction.None)
                    throw new ArgumentException("Points not neighbours", "points");
                _steps.Enqueue(direction);
                prev = curr;
            }
        }


        public override string ToString()
        {
            return string.Format("{0} {1}", currentPoint, ToRudlString());
        }


        public PointsPath([NotNull] PointsPath path)
        {
            if (path == null) throw new ArgumentNullException("path");
            currentPoint = path.currentPoint;
            // The read-only flag is not copied, so the new path accepts MakeStep even when the
            // source does not.
            _steps = new Queue<Direction>(path._steps);
        }


        public PointsPath Clone()
        {
            return new PointsPath(this);
        }


        public static Direction GetDirection(Point from, Point to)
        {
            var diff = to - from;
            if (diff == Point.Left)
                return Direction.Left;
            if (diff == Point.Right)
                return Direction.Rigth;
            if (diff == Point.Up)
                return Direction.Up;
            if (diff == Point.Down)
                return Direction.Down;
            // Any difference other than the four unit offsets, such as equal or diagonal points,
            // yields None.
            return Direction.None;
        }


        public static Point MakeStep(Point point, Direction direction)
        {
            switch (direction)
            {
                case Direction.Down:
                    point = point.MoveDown();
                    break;
                case Direction.Up:
                    point = point.MoveUp();
                    break;
                case Direction.Left:
                    point = point.MoveLeft();
                    break;
                case Direction.Rigth:
                    point = point.MoveRight();
                    break;
                // None is a no-op, so nextPoint can call this on an empty queue.
                case Direction.None:
                    break;
                default:
                    // Reached only by Direction values outside the five handled ones.
                    throw new InvalidOperationException();
            }
            return point;
        }


        /// <summary>
        /// Сдвигает по одному шагу.
        /// </summary>
        public Point MakeStep()
        {
            if (_readOnly)
                throw new InvalidOperationException("This object is read only");
            if (_steps.Count == 0)
                throw new InvalidOperationException("No steps");
            currentPoint = MakeStep(currentPoint, _steps.Dequeue());
            return currentPoint;
        }


        public static char DirectionToChar(Direction dir)
        {
            switch (dir)
            {
                case Direction.Rigth:
                    return 'R';
                case Direction.Up:
                    return 'U';
                case Direction.Down:
                    return 'D';
                case Direction.Left:
                    return 'L';
                default:
                    // None throws here, so ToRudlString fails on any path holding a None step.
                    throw new ArgumentOutOfRangeException("dir");
            }
        }


        public string ToRudlString()
        {
            var sb = new StringBuilder();
            foreach (var dir in _steps)
            {
                sb.Append(DirectionToChar(dir));
            }
            return sb.ToString();
        }


        /// <summary>
        /// Yields currentPoint first and then one point per step, Count+1 points in total, without
        /// consuming the queue.
        /// </summary>
        public IEnumerable<Point> AllPoints()
        {
            var point = currentPoint;
            yield return point;
            foreach (var step in _steps)
            {
                point = MakeStep(point, step);
                yield return point;
            }
        }


        /// <summary>
        /// Количество поворотов
        /// Если путь состоит из одного направления - вернется 0, если пуст - вернется -1
        /// </summary>
        public int CalcTurnsCount()
        {
            // Counts runs of equal directions and subtracts one: "RRDDR" has runs R, D, R, giving
            // 3 - 1 = 2 turns; an empty queue gives 0 - 1 = -1.
            var last = Direction.None;
            var result = 0;
            foreach (var dir in _steps)
            {
                if (dir != last)
                    result += 1;
                last = dir;
            }
            return result - 1;
        }


        /// <summary>
        /// https://en.wikipedia.org/wiki/Cycle_detection not optimal
        /// </summary>
        public bool HasCycles()
        {
            // A walk of Count steps visits Count+1 points, so fewer distinct points means some
            // point repeats; for example, "RL" returns to its start.
            var set = new HashSet<Point>(AllPoints());
            return set.Count != Count + 1;
        }
    }
}
