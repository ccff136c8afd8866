/*
 * Copies one arena's data from a server object in the constructor: identity and texts, cup count,
 * board size, win rewards and the list of board colors, all read-only afterward.
 */
using System;
using M3;
using System.Collections.Generic;
using System.Linq;
using NorleTia;

namespace Model.Impl.Catalog
{
    public class Arena : IArena
    {
        public Arena(IObject obj)
        {
            id = obj.GetInt("id");

            code = obj.GetString("code");
            title = obj.GetString("title");
            type = obj.GetString("type");
            cups = obj.GetInt("cups");
            
            fieldWidth = obj.GetInt("fieldWidth");
            fieldHeight = obj.GetInt("fieldHeight");

            winMoneySoft = obj.GetInt("winMoneySoft");
            winMoneyHard = obj.GetInt("winMoneyHard");

            // Each integer is cast straight to Colors, and a C# enum cast does not check the
            // value, so an integer with no named member is kept as it is. ToArray yields a fixed
            // array in the received order.
            fieldColors = obj.GetIntList("fieldColors").Convert(intValue => (Colors)intValue).ToArray();
        }

        public int id { get; private set; }
        public string code { get; private set; }
        public string title { get; private set; }
        public string type { get; private set; }
        public int cups { get; private set; }
        public int fieldWidth { get; private set; }
        public int fieldHeight { get; private set; }
        public Colors[] fieldColors { get; private set; }

        public int winMoneySoft { get; private set; }
        public int winMoneyHard { get; private set; }
    }
}
