/*
 * Describes one tutorial: its name, its completion, recurrence, urgency and priority settings, the
 * trigger and extra condition for starting it, its scenario builder, and MarkAsPlayed.
 */
namespace Tutorial.Base
{
    public interface ITutorial
    {
        string tutorialName { get; }
        bool isNotCompleted { get; }
        bool substituteTutorialsWithLowerPriority { get; }
        bool allowRecurring { get; }
        bool urgentStart { get; }
        int priority { get; }

        void MarkAsPlayed();

        IGameEventTriger whenStart { get; }
        ITutorialCondition additionalStartCondition { get; }
        ScenarioBuilder scenarioBuilder { get; }
    }
}
