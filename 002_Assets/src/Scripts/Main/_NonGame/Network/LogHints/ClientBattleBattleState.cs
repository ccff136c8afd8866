/*
 * Shows "client.battle.battleState" params in the network log as idExternal and round joined by a
 * dot, for example 42.3.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ClientBattleBattleState : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.battleState"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetInt("idExternal") + "." + data.GetInt("round");
        }
    }
}
