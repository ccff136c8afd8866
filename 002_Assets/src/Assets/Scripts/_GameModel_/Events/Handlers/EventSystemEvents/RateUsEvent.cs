/*
 * Rate-us prompt event holding a stage number and an action kind parsed from its parameters.
 */
using Model;
using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    public class RateUsEvent : Event
    {
        public enum Action
        {
            Undefined,
            Like,
            Rate
        }

        public readonly int stage;
        public readonly Action type;

        public RateUsEvent(IEvent evt) : base(evt)
        {
            // Stage defaults to 0 when absent; the action text falls back to Undefined when it
            // does not match an enum value.
            stage = (int)parameters.GetInt64("stage", 0);
            type = EnumUtils.GetValueByLowerCaseString(parameters.GetString("action"), Action.Undefined);
        }
    }
}
