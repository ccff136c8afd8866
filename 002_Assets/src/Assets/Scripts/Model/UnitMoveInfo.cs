/*
 * Mutable holder for a unit id and the cells it may move to.
 */
namespace Model
{
    public sealed class UnitMoveInfo
    {
        public UnitMoveInfo ( )
        {
        }

        public M3.Point[] allowedCells { get; set; }
        public int id { get; set; }
    }
}
