/*
 * Logs "user.journey.stepFinish" params as stepId and eventId. eventId is read with a default of
 * -1, giving for example "stepId:7, eventId:-1".
 */
using NorleTia.JSON;

namespace Networking.LogHints
{
    public class UserJourneyStepFinish : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "user.journey.stepFinish"; }
        }

        public string BuildHint(JsonObject data)
        {
            var stepId = data.GetInt64("stepId");
            var eventId = data.GetInt64("eventId", -1);
            return string.Format("stepId:{0}, eventId:{1}", stepId, eventId);
        }
    }
}
