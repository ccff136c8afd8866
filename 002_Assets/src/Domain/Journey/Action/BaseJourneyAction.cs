/*
 * Base for journey actions, fixing each action's type at construction so subclasses only pass
 * their type up.
 */
using NorleTia;

namespace Model.Impl.Journey
{
    public abstract class BaseJourneyAction : Model.Journey.IJourneyAction
    {
        protected BaseJourneyAction (JourneyActionType type)
        {
            this.type = type;
        }

        public JourneyActionType type { get; private set; }
    }
}
