/*
 * Uses the "status" parameter as the network-log hint for "service.match3Solver.result" messages,
 * so each logged result shows its status.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ServiceMatch3SolverResult : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "service.match3Solver.result"; }
        }

        public string BuildHint(JsonObject data)
        {
            return data.GetString("status");
        }
    }
}
