/*
 * Registers every tutorial group with one tutorial system by calling each group's FillTutorial in
 * turn. A group left out of this list is not registered by this method.
 */
using Main;
using Model;
using Tutorial.Base;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.Script;
using UI.Lobby;
using UI.Windows.Match3;

namespace Tutorial
{
    public class Scenarios
    {
        public static void FillTutorial(TutorialSystem<IGameModel> tutorialSystem)
        {
            Match3Move.FillTutorial(tutorialSystem);
            FirstBattle.FillTutorial(tutorialSystem);
            SecondBattle.FillTutorial(tutorialSystem);
            PuzzleTutorialScript.FillTutorial(tutorialSystem);
            ChestTutorial.FillTutorial(tutorialSystem);
            PVPModeScript.FillTutorial(tutorialSystem);
            DeckEditionModeScript.FillTutorial(tutorialSystem);
            CanDisenchantCard.FillTutorial(tutorialSystem);
            CanCraftCard.FillTutorial(tutorialSystem);
            BattleApplicantsTutorial.FillTutorial(tutorialSystem);
            PVEWelcomeTutorial.FillTutorial(tutorialSystem);
            DeckSelectScript.FillTutorial(tutorialSystem);
        }
    }
}
