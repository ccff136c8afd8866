/*
 * Uses the 64-bit "id" parameter, turned into a string, as the network-log hint for
 * "user.tutorial.start" messages.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class UserTutorialStart : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "user.tutorial.start"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetInt64("id").ToString();
        }
    }
}
