/*
 * Action holding two outcome messages for a finished battle: a character and text for a win, and
 * another pair for a loss. The factory reads these from the "win" and "lose" objects.
 */
namespace Model.Impl.Journey
{
    public class JourneyBattleFinishAction: BaseJourneyAction
    {
        public readonly string winCharacter;
        public readonly string winText;
        public readonly string loseCharacter;
        public readonly string loseText;

        public JourneyBattleFinishAction(string winCharacter, string winText, string loseCharacter, string loseText) : base(JourneyActionType.BattleFinish)
        {
            this.winCharacter = winCharacter;
            this.winText = winText;
            this.loseCharacter = loseCharacter;
            this.loseText = loseText;
        }
    }
}
