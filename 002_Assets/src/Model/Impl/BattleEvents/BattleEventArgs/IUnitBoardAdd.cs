/*
 * A unit placed on a player's board at a cell.
 */
using M3;

namespace Model
{
    public interface IUnitBoardAdd
    {
        int playerId { get; }

        Point cell { get; }

        IUnit unit { get; }
    }
}
