/*
 * Which unit of which player goes to which target cell.
 */
using M3;

namespace Model
{
    public interface IMovingCardInfo
    {
		Point targetCell { get; }

		int unitId { get; }

		int playerId { get; }
    }
}
