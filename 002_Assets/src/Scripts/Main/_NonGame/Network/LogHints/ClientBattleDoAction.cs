/*
 * Uses the "action" parameter as the network-log hint for "client.battle.doAction" messages.
 * NetworkLog finds this builder through its method string.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ClientBattleDoAction : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.doAction"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetString("action");
        }
    }
}
