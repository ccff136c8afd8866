/*
 * Tutorial condition that never blocks: canStarted always returns true.
 */
namespace Tutorial.Base.Conditions
{
    public class TutorialConditionAlwaysTrue : ITutorialCondition
    {
        public bool canStarted
        {
            get { return true; }
        }
    }
}
