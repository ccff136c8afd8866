/*
 * Uses the "message" parameter as the network-log hint for "system.exception.create" messages, so
 * the exception text appears in the trace.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class SystemExceptionCreate : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "system.exception.create"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetString("message");
        }
    }
}
