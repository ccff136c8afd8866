/*
 * Registers a single welcome tutorial that runs when the lobby is on the PVE tab. It shows three
 * hint messages in turn, each advanced by any click, inside a blackout and click blocker.
 */
using Tutorial.Base;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using UI.Lobby;

namespace Tutorial.Script
{
    public class PVEWelcomeTutorial
    {
        private const string HINT = "hint.arena";
        private const string TUTORIAL_NAME = "pveWelcome";
        private const string FIRST_HINT_TEMPLATE = "ArenaHint";
        
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            // Turns off debug-menu skipping on the shared static template before registering it.
            WelcomeTutorialScript.skippableFromDebugMenu = false;
            tutorialSystem.RegisterTutorial(WelcomeTutorialScript);   
        }

        /// <summary>
        /// The hint is built from the ArenaHint template, and each click trigger passes null as its
        /// id. The hint is hidden 0.1 seconds before it is freed, and completion is marked last,
        /// after the blocker is released.
        /// </summary>
        private static readonly TutorialTemplate WelcomeTutorialScript =
            new TutorialTemplate(TUTORIAL_NAME,
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.PVETab),
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .AllocateHint(HINT, FIRST_HINT_TEMPLATE)

                    .SetHintTextAndShow(HINT, "ET_PVE_TUTOR_1")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    
                    .SetHintTextAndShow(HINT, "ET_PVE_TUTOR_2")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    
                    .SetHintTextAndShow(HINT, "ET_PVE_TUTOR_3")
                    .WaitForTrigger(new TriggerAnyClick(), null)
                    
                    .HideHint(HINT)
                    .WaitForSeconds(0.1f)
                    .FreeHint(HINT)
                    .DeactivateBlackout()
                    .DeactivateClickBlocker()
                    .MarkAsCompletedTutorial(TUTORIAL_NAME), 1) {isJourneyStageTutorial = false};
    }
}
