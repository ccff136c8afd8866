/*
 * Splits a guided Match3 move into three templates. Two fire on the match3Path battle hint: one
 * sets up the blocker, field block, blackout and highlights, and the other fills and shows the
 * hint. The third fires on the correctMatch3Move event and tears the setup down.
 */
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.EventTriggers;

namespace Tutorial.Script
{
    public class Match3Move
    {
        private const string HINT = "hint1_m3";
        
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(MakeExactMoveStart);
            tutorialSystem.RegisterTutorial(MakeExactMoveEnd);
            tutorialSystem.RegisterTutorial(MakeExactMoveShowMove);

        }

        /// <summary>
        /// Allocates HINT without showing it; MakeExactMoveShowMove writes its text, and only this
        /// template allocates it. BlockMatch3FielsToMove receives the same match3Path key as the
        /// trigger.
        /// </summary>
        private static readonly TutorialTemplate MakeExactMoveStart =
            new TutorialTemplate("battleMakeExactMove",
                new WhenBattleTutorialHint("match3Path"),
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .AppendStep(new BlockMatch3FielsToMove("match3Path", 0.5f))
                    .AllocateHint(HINT)
                    .DeactivateGameObject("battle.settings")
                    .ActivateBlackout()
                    .StartHighlight("battle.m3Field")
                    .StartHighlight("battle.match3Result"));

        /// <summary>
        /// Undoes the setup with 0.3 seconds between hiding and freeing the hint. It records
        /// completion under battleMakeExactMoveShow, the show template's name, not its own.
        /// </summary>
        private static readonly TutorialTemplate MakeExactMoveEnd =
            new TutorialTemplate("battleMakeExactMoveEnd", 
                new WhenTutorialEvent("correctMatch3Move"),
                new ScenarioBuilder()
                    .HideHint(HINT)
                    .WaitForSeconds(0.3f)
                    .FreeHint(HINT)
                    .DeactivateBlackout()
                    .DeactivateClickBlocker()
                    .StopHighlight("battle.m3Field")
                    .StopHighlight("battle.match3Result")
                    .MarkAsCompletedTutorial("battleMakeExactMoveShow")
            );
        private static readonly TutorialTemplate MakeExactMoveShowMove =
            new TutorialTemplate("battleMakeExactMoveShow",
                new WhenBattleTutorialHint("match3Path"),
                new ScenarioBuilder()
                    .SetHintTextAndShow(HINT, "ET_BT_MAKE_EXACT_MOVE")
                    .ShowHint(HINT, "battle.hint.center"),
                -1, false, false
            );
    }
}
