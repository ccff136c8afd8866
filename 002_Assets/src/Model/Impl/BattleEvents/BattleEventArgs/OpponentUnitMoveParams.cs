/*
 * Parses the opponent's unit-move details into a list of UnitMoveParam, one per element of the
 * "units" array in array order. Each entry holds a unit id and its x and y positions.
 */
using NorleTia;
using M3;
using System;
using System.Collections.Generic;


namespace Model.Impl.BattleEventArgs.OpponentState
{
    public class OpponentUnitMoveParams : IOpponentStateParams
    {
        public readonly List<UnitMoveParam> unitParams;

        public OpponentUnitMoveParams(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            var unitsObj = obj.GetObjectOrArray("units");
            unitParams = unitsObj.valueAsArray.ParseAsList(x => new UnitMoveParam(x));
        }

        /// <summary>
        /// A struct, so reading an element from unitParams yields a copy; changing that copy does
        /// not change the stored entry.
        /// </summary>
        public struct UnitMoveParam
        {
            public int id;
            public int xPos;
            public int yPos;
            public UnitMoveParam(IObject obj)
            {
                id = obj.GetInt("id");
                xPos = obj.GetInt("xPos");
                yPos = obj.GetInt("yPos");
            }
        }
    }
}
