/*
 * Gives the network log the idUser parameter, as a decimal string, as the hint for
 * "client.battle.turnStart" messages.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ClientBattleTurnStart : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.turnStart"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetInt("idUser").ToString();
        }
    }
}
