/*
 * One tutorial step, invoked with a Scenario.
 */
namespace Tutorial.Base
{
    public interface ITutorialStep
    {
        void OnStep(Scenario scenario);
    }
}
