/*
 * Public-field holder for a unit id and the chosen destination point.
 */
namespace Model
{
    public sealed class UnitMoveResult
    {
        public int id;
        public M3.Point where;

        public UnitMoveResult ( )
        {
        }
    }
}
