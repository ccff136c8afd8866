/*
 * A single yes or no check of whether a tutorial may start.
 */
namespace Tutorial.Base
{
    public interface ITutorialCondition
    {
        bool canStarted { get; }
    }
}
