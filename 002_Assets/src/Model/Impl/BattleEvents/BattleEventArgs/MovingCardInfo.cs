/*
 * Reads a unit move notification: the unit id, the user id, and the target cell built from the
 * payload's x and y fields.
 */
using NorleTia;
using M3;

namespace Model.Impl.BattleEventArgs
{
    public sealed class MovingCardInfo : IMovingCardInfo
    {

		public MovingCardInfo(IObject obj)
		{
			unitId = obj.GetInt("idUnit");
			int x = obj.GetInt("x");
			int y = obj.GetInt("y");
			// The coordinates are combined in x, y order, so a payload with x 2 and y 5 gives
			// Point(2, 5).
			targetCell = new Point(x, y);
			playerId = obj.GetInt("idUser");
		}

		#region IMovingCardInfo implementation

		public Point targetCell { get; private set; }

		public int unitId { get; private set; }

		public int playerId { get; private set; }

		#endregion
	}
}
