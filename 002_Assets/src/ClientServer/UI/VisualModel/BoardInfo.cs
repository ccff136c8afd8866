using NorleTia;
using M3;

namespace UI.Battle.VisualModel
{
    /// <summary>
    /// The board is 3 columns by 2 lines, indexed by rows: index = 3*y + x. For example, point
    /// (1,1) gives index 4, and index 4 gives point (1,1).
    /// </summary>
    public static class BoardInfo
    {
        public const int FIELD_WIDTH = 3;
        public const int FIELD_LINES = 2;
        public const int SIZE = FIELD_WIDTH * FIELD_LINES;

        public static int IndexFromPoint(Point p)
        {
            return FIELD_WIDTH * p.y + p.x;
        }

        public static int LineFromIndex(int index)
        {
            return index < FIELD_WIDTH ? 0 : 1;
        }

        public static int PositionFromIndex(int index)
        {
            return index % FIELD_WIDTH;
        }

        public static Point PointFromIndex(int i)
        {
            return new Point(PositionFromIndex(i), LineFromIndex(i));
        }
    }
}
