using System.Collections.Generic;
using JetBrains.Annotations;

namespace M3
{
    public static class PointPathExtension
    {
        /// <summary>
        /// Если список пуст - успешно добавит.
        /// Если точка совпадает с последней - не добавит.
        /// Иначе добавит точку, достроив до нее цепочку соседних точек.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool TryAddNeibourToTail(this IList<Point> list, Point point)
        {
            if (list.Count == 0)
            {
                list.Add(point);
                return true;
            }
            var prev = list[list.Count - 1];
            if (prev == point)
                return false;
            // The adjacent case adds exactly what LineNeibour4 would yield for a single step.
            if (prev.IsNeibour4(point))
            {
                list.Add(point);
                return true;
            }
            // The gap is filled with LineNeibour4, which ends at point, so the tail stays a chain
            // of 4-neighbours.
            foreach (var pt in prev.LineNeibour4(point))
                list.Add(pt);
            return true;
        }


        /// <summary>
        /// A null point returns false and leaves the list unchanged.
        /// </summary>
        public static bool TryAddNeibourToTail(this IList<Point> list, Point? point)
        {
            return point != null && list.TryAddNeibourToTail(point.Value);
        }


        public static Point GetFinalPathPoint(this PointsPath path)
        {
            // Walks a copy, so the given path keeps its steps. The copy is writable even if the
            // source is read-only.
            var copy = new PointsPath(path);
            while (copy.nextStep != Direction.None)
                copy.MakeStep();
            return copy.currentPoint;
        }
    }
}
