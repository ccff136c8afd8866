/*
 * Kinds of journey action; Undefined is zero and so the default value.
 */
namespace Model
{
    public enum JourneyActionType
    {
        Undefined,
        Dialogue,
        ChooseFaction,
        BattleFinish,
        BattleDialogue,
        JourneyFinishReward,
        FinalDialogue
    }
}
