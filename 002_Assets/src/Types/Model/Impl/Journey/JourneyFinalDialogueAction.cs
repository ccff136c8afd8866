/*
 * Dialogue line typed FinalDialogue; otherwise it is the same as JourneyDialogueAction.
 */
namespace Model.Impl.Journey
{
    public class JourneyFinalDialogueAction : JourneyBaseDialogueAction
    {
        public JourneyFinalDialogueAction(string characterName, string text) : base(JourneyActionType.FinalDialogue, characterName, text)
        {
        }
    }
}
