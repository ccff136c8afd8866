/*
 * Registers one tutorial for the PVP tab that explains the mode in four click-advanced messages.
 * It uses two hint widgets with different templates, one after the other, inside a blackout and
 * click blocker.
 */
using Tutorial.Base;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using UI.Lobby;

namespace Tutorial.Script
{
    public class PVPModeScript
    {
        /// <summary>
        /// Name and template pairs for the two hints. The first name, hint.arena, is the same key
        /// the PVE welcome tutorial uses for its hint.
        /// </summary>
        private const string FIRST_HINT_NAME = "hint.arena";
        private const string FIRST_HINT_TEMPLATE = "ArenaHint";
        private const string SECOND_HINT_NAME = "hint.arena.timer";
        private const string SECOND_HINT_TEMPLATE = "ArenaHintWithTimer";
        private const string TUTORIAL_NAME = "newArenaWithTimers";
        
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            NewArenaHint.skippableFromDebugMenu = false;
            tutorialSystem.RegisterTutorial(NewArenaHint);   
        }

        /// <summary>
        /// The first hint is hidden and freed before the second is allocated, so only one exists at
        /// a time. The second hint's text is replaced twice, with a 0.1-second pause after each
        /// click. Debug skipping is turned off in FillTutorial, and isJourneyStageTutorial is
        /// cleared in the initializer.
        /// </summary>
        private static readonly TutorialTemplate NewArenaHint =
            new TutorialTemplate(TUTORIAL_NAME,
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.PVPTab),
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .AllocateHint(FIRST_HINT_NAME, FIRST_HINT_TEMPLATE)
                    .SetHintTextAndShow(FIRST_HINT_NAME, "ET_TUTOR_EXPLAIN_PVP_MODE")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    .HideHint(FIRST_HINT_NAME)
                    .WaitForSeconds(0.1f)
                    .FreeHint(FIRST_HINT_NAME)
                    .AllocateHint(SECOND_HINT_NAME, SECOND_HINT_TEMPLATE)
                    .SetHintTextAndShow(SECOND_HINT_NAME, "ET_TUTOR_EXPLAIN_PVP_MODE2")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    .WaitForSeconds(0.1f)
                    .SetHintTextAndShow(SECOND_HINT_NAME, "ET_TUTOR_EXPLAIN_PVP_MODE3")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    .WaitForSeconds(0.1f)
                    .SetHintTextAndShow(SECOND_HINT_NAME, "ET_TUTOR_EXPLAIN_PVP_MODE4")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    .HideHint(SECOND_HINT_NAME)
                    .WaitForSeconds(0.1f)
                    .FreeHint(SECOND_HINT_NAME)
                    .DeactivateBlackout()
                    .DeactivateClickBlocker()
                    .MarkAsCompletedTutorial(TUTORIAL_NAME)) {isJourneyStageTutorial = false};
    }
}
