/*
 * Summarizes "client.service.match3Solver.task" params for the network log as board width, height
 * and colour count, plus the number of goals.
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class ClientServiceMatch3SolverTask : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.service.match3Solver.task"; }
        }

        public string BuildHint(JsonObject data)
        {
            JsonObject board = data.GetObject("board");
            // For example, an 8 by 9 board with 5 colours and 2 goals gives "8x9@5 goals:2".
            var boardSummary = board.GetInt("width") + "x" + board.GetInt("height") + "@" + board.GetArray("colors").Count;
            JsonArray goals = data.GetArray("goals");
            return boardSummary + " goals:" + goals.Count;
        }
    }
}
