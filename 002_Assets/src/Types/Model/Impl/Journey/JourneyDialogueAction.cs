/*
 * Plain dialogue line; it adds nothing beyond the base fields and the Dialogue type.
 */
namespace Model.Impl.Journey
{
    public class JourneyDialogueAction : JourneyBaseDialogueAction
    {
        public JourneyDialogueAction(string characterName, string text) : base(JourneyActionType.Dialogue, characterName, text)
        {
        }
    }
}
