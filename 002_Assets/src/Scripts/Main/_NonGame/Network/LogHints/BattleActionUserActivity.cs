/*
 * Uses the "action" parameter as the network-log hint for "battle.action.userActivity" messages.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class BattleActionUserActivity : INetworkLogHintBuilder
    {
        public string method { get { return "battle.action.userActivity"; } }

        public string BuildHint(JsonObject data)
        {
            return data.GetString("action");
        }
    }
}
