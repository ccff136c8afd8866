/*
 * Formats "battle.action.beginTurn" params for the network log as previous and current state plus
 * two timings, e.g. "a --> b after 1.5 timeInQueue 0.2".
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class BattleActionBeginTurn : INetworkLogHintBuilder
    {
        public string method { get { return "battle.action.beginTurn"; } }

        public string BuildHint(JsonObject data)
        {
            return data.GetString("previous") + " --> " + data.GetString("current") + " after " + data.GetFloat("timeFromLastTimerAction") + " timeInQueue " + data.GetFloat("timeInQueue");
        }
    }
}
