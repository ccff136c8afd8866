/*
 * Immutable integer grid coordinate with value equality and overflow-checked arithmetic; the unit
 * constants have y growing downward, as Up is (0, -1).
 */
using System.Diagnostics;

namespace M3
{
    [DebuggerDisplay("{x}, {y}")]
    public struct Point
    {
        public readonly int x;
        public readonly int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Point(Point p)
        {
            x = p.x;
            y = p.y;
        }

        public override int GetHashCode()
        {
            // The sum is checked, so very large coordinates throw OverflowException instead of
            // wrapping; e.g. (1, 2) gives (1 + 2 + 1) ^ 2 = 6.
            checked
            {
                return ((x + y + x) ^ y);
            }
        }

        public override bool Equals(object obj)
        {
            // Only a boxed Point can be equal; any other type or null gives false.
            if (obj is Point) return this == (Point) obj;
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", x, y);
        }

        /// <summary>
        /// Same as default(Point), which equals (0, 0).
        /// </summary>
        public static readonly Point Zero = new Point();
        public static readonly Point Up = new Point(0, -1);
        public static readonly Point Down = new Point(0, 1);
        public static readonly Point Left = new Point(-1, 0);
        public static readonly Point Right = new Point(1, 0);

        public double magnitude
        {
            get
            {
                checked
                {
                    // x * x + y * y is checked too, so large coordinates throw rather than give a
                    // wrong length; e.g. (3, 4) gives 5.
                    return System.Math.Sqrt(x * x + y * y);
                }
            }
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public static Point operator +(Point a, Point b)
        {
            checked
            {
                return new Point(a.x + b.x, a.y + b.y);
            }
        }

        public static Point operator -(Point a, Point b)
        {
            checked
            {
                return new Point(a.x - b.x, a.y - b.y);
            }
        }
    }
}
