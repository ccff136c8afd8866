/*
 * Journey steps by id, the battle dialogue step for a step id, all steps, and readiness.
 */
namespace Model.Journey
{
    public interface IJourneyCollection
    {
        bool isReady { get; }

        IJourneyStep GetJourneyStepById(int id);

        IJourneyStep GetBattleDialogueByStepId(int journeyStepId);

        IJourneyStep[] GetJourneySteps();
    }
}
