/*
 * Gives the network log the idUser parameter, as a decimal string, as the hint for
 * "client.battle.turnFinish" messages.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ClientBattleTurnFinish : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.turnFinish"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetInt("idUser").ToString();
        }
    }
}
