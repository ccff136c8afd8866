/*
 * Adds nothing of its own; all trigger behaviour comes from TriggerWithModel.
 */
namespace Tutorial.EventTriggers.Battle
{
    public class TriggerBattleScene : TriggerWithModel
    {
    }
}
