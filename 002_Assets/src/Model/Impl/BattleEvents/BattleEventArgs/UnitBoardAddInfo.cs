/*
 * Describes a unit placed on the board: the player id, the target cell from x and y, and the unit
 * itself. The unit is parsed as a BattleStateUnit using the catalog.
 */
using NorleTia;
using M3;
using System;

namespace Model.Impl.BattleEventArgs
{
    internal class UnitBoardAddInfo : IUnitBoardAdd
    {
        public UnitBoardAddInfo(IObject data, ICatalog catalog)
        {
            playerId = data.GetInt("idUser");
            cell = new Point(data.GetInt("x"), data.GetInt("y"));
            var unitObj = data.GetObject("unit");
            // A missing "unit" throws InvalidOperationException with the message "unitObj";
            // playerId and cell have already been read by then.
            if (unitObj == null)
                throw new InvalidOperationException("unitObj");

            unit = new BattleStateUnit(unitObj, catalog);
        }

        public int playerId
        {
            get;
            private set;
        }

        public Point cell
        {
            get;
            private set;
        }

        public IUnit unit
        {
            get;
            private set;
        }
    }
}
