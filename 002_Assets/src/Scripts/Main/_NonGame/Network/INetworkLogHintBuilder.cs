/*
 * Builds a log hint string from JSON data for the network method it names.
 */
using NorleTia.JSON;

namespace Networking
{
    public interface INetworkLogHintBuilder
    {
        string method { get; }

        string BuildHint(JsonObject data);
    }
}
