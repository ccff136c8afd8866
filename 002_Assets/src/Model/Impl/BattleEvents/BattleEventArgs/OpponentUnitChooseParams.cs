/*
 * Parses the opponent's unit-choose details: the deck size and one UnitParam per element of the
 * "units" array. The list keeps the array's order.
 */
using NorleTia;
using System;
using System.Collections.Generic;


namespace Model.Impl.BattleEventArgs.OpponentState
{
    public class OpponentUnitChooseParams : IOpponentStateParams
    {
        public readonly int deckSize;
        public readonly List<UnitParam> unitParams;

        public OpponentUnitChooseParams(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            deckSize = obj.GetInt("deckSize");

            var unitsObj = obj.GetObjectOrArray("units");
            // The "units" field is read as an array and each element is parsed independently into
            // a UnitParam.
            unitParams = unitsObj.valueAsArray.ParseAsList(x => new UnitParam(x));
        }

        public struct UnitParam
        {
            public int count;
            public bool isViewed;
            public UnitParam(IObject obj)
            {
                count = obj.GetInt("count");
                // isViewed falls back to false when absent; count is read with GetInt and no
                // explicit default.
                isViewed = obj.GetBoolean("isViewed", false);
            }
        }
    }
}
