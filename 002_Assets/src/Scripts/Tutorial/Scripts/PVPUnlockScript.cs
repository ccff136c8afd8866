/*
 * Registers one tutorial that plays the PVP unlock animation when the lobby is on the PVE tab and
 * TriggerPvpUnlock also holds, with the click blocker active throughout.
 */
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.Conditions;
using Tutorial.EventTriggers.Lobby;
using UI.Lobby;

namespace Tutorial.Script
{
    public class PVPUnlockScript
    {
        private const string TUTORIAL_NAME = "pvpUnlockAnimation";
        
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            PVPUnlockAnimation.skippableFromDebugMenu = false;
            tutorialSystem.RegisterTutorial(PVPUnlockAnimation);   
        }
        
        /// <summary>
        /// The name literal equals TUTORIAL_NAME, which the completion step uses, so the two must
        /// stay identical. One-second waits surround the animation, and completion is marked before
        /// the blocker is released.
        /// </summary>
        private static readonly TutorialTemplate PVPUnlockAnimation =
            new TutorialTemplate("pvpUnlockAnimation",
                new AllTriggers(
                    new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.PVETab),
                    new TriggerPvpUnlock()
                ),
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .WaitForSeconds(1)
                    .AppendStep(new LaunchPvpUnlockAnimation())
                    .WaitForSeconds(1)
                    .MarkAsCompletedTutorial(TUTORIAL_NAME)
                    .DeactivateClickBlocker()
            );
    }
}
