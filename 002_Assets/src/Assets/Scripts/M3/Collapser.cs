/*
 * Compacts each column of a Field in place toward its last row. For every column, Collapse starts
 * at row height - 1 and steps with MoveUp. It copies each non-Undefined color into the nearest
 * free cell and then sets the leftover cells to Undefined. Each copy is reported as a from/to
 * pair, so the caller gets both the settled field and the moves to animate.
 */
using System;
using JetBrains.Annotations;

namespace M3
{
    public class Collapser
    {
        [CanBeNull]
        public static CollapseResult CollapseUpToDown([NotNull] Field field)
        {
            // Stays null until the first move, so a field with no gaps yields null.
            CollapseResult collapse = null;
            Action<Point, Point> addCollapse = (from, to) =>
            {
                if (collapse == null) collapse = new CollapseResult();
                collapse.Add(from, to);
            };

            for (var x = 0; x != field.width; x++)
            {
                var start = new Point(x, field.height - 1);
                Collapse(field, start, PointExtension.MoveUp, addCollapse);
            }

            return collapse;
        }

        static void Collapse(Field field, Point startPoint, Func<Point, Point> move, Action<Point, Point> collapseAnimationMove)
        {
            var current = startPoint;
            var nextEmpty = startPoint;

            while (field.isPointValid(current))
            {
                if (field[current] == Colors.Undefined)
                {
                    current = move(current);
                    continue;
                }

                // Example in scan order [A, Undefined, B]: A stays put, B is copied one cell back
                // and reported, and the final loop turns B's old cell Undefined.
                if (current != nextEmpty)
                {
                    field[nextEmpty] = field[current];
                    collapseAnimationMove(current, nextEmpty);
                }

                nextEmpty = move(nextEmpty);
                current = move(current);
            }

            for (; field.isPointValid(nextEmpty); nextEmpty = move(nextEmpty))
                field[nextEmpty] = Colors.Undefined;
        }
    }
}
