/*
 * Holds the rate-us dialog's event id, stage and starting view, and sends its outcomes to the
 * server through the communicator. SendResult reports the final answer, while SendAnalytics
 * reports which view was shown or answered, both tagged with the stage.
 */
using NorleTia.WinSystem;
using Model;
using Model.Impl.EventSystemEvents;

namespace UI.Windows.Match3.Wnd.RateUs
{
    public class RateUsWindowInfo : BaseWindowInfo
    {
        public readonly int stage;
        public readonly RateUsEvent.Action action;

        private readonly ICommunicator _communicator;
        private readonly int _eventId;

        public RateUsWindowInfo(ICommunicator communicator, int eventId, RateUsEvent.Action action, int stage)
        {
            _eventId = eventId;
            this.stage = stage;
            this.action = action;
            _communicator = communicator;
        }

        public override WindowType windowType { get { return (M3WindowType) EWindowType.RateUs; } }
        public override bool isUrgent { get { return false; } }
        protected override bool isSingle { get { return true; } }

        public void SendResult(RateUsEvent.Action actionType, bool result)
        {
            var obj = new NorleTia.JSON.JsonObject();
            obj.SetInt64("eventId", _eventId);
            // The action name is lowercased, so Action.Rate is sent as "rate".
            obj.SetString("action", actionType.ToString().ToLower());
            obj.SetBoolean("result", result);
            obj.SetInt64("stage", stage);
            _communicator.Send("user.rate.complete", obj);
        }

        /// <summary>
        /// The view goes in "window" and the user's move in "action"; for example, "LikeGame" and
        /// "later".
        /// </summary>
        public void SendAnalytics(string view, string action)
        {
            var obj = new NorleTia.JSON.JsonObject();
            obj.SetInt64("stage", stage);
            obj.SetString("window", view);
            obj.SetString("action", action);
            _communicator.Send("user.rate.windowsTrack", obj);
        }
    }
}
