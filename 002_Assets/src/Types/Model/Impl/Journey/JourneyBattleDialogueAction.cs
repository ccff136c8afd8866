/*
 * A dialogue line shown during a battle, tagged with stepId, which
 * JourneyCollection.GetBattleDialogueByStepId matches on.
 */
namespace Model.Impl.Journey
{
    public class JourneyBattleDialogueAction: JourneyBaseDialogueAction
    {
        public readonly int stepId;

        public JourneyBattleDialogueAction(string characterName, string text, int stepId) : base(JourneyActionType.BattleDialogue, characterName, text)
        {
            this.stepId = stepId;
        }
    }
}
