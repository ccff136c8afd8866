/*
 * Reads timeForOneHardMoney from the object nested under "chest" in the given parameters once, at
 * construction, and exposes it read-only.
 */
using System;
using Model.Config;
using NorleTia;
using Object = UnityEngine.Object;

namespace Model.Impl.Config
{
    public sealed class ChestsConfig : IChestsConfig
    {
        public ChestsConfig(IObject parameters)
        {
            var chestOb = parameters.GetObject("chest");
            timeForOneHardMoney = chestOb.GetInt("timeForOneHardMoney");
        }

        public int timeForOneHardMoney { get; private set; }
    }
}
