/*
 * Shared base for actions that show one line of text spoken by a named character. Each subclass
 * only fixes the action type it passes to this base.
 */
namespace Model.Impl.Journey
{
    public abstract class JourneyBaseDialogueAction: BaseJourneyAction
    {
        public readonly string characterName;
        public readonly string text;

        protected JourneyBaseDialogueAction(JourneyActionType type, string characterName, string text) : base(type)
        {
            this.characterName = characterName;
            this.text = text;
        }
    }
}
