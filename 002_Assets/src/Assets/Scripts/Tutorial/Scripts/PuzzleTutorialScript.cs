/*
 * Registers three puzzle-screen tutorials, each pairing a name, a tutorial-event trigger and a
 * ScenarioBuilder step chain. Opening the solve window runs the goal explanation. Opening the
 * select window runs the prompt to start a puzzle. Closing the solve window finishes the flow by
 * posting the allDone funnel state and marking the puzzle names completed.
 */
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3;
using UnityEngine;

namespace Tutorial.Script
{
    public static class PuzzleTutorialScript
    {
        /// <summary>
        /// Name keys for the hint and arrow widgets. Each scenario uses them only between its
        /// Allocate and Free steps.
        /// </summary>
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";

        /// <summary>
        /// No template here is named URGE_TRAINING_WINDOW; SayContinueWithTraining only marks that
        /// name as completed.
        /// </summary>
        private const string URGE_TRAINING_WINDOW = "urgeTrainingWindow";
        private const string SAY_CONTINUE_WITH_TRAINING = "sayContinueWithTraining";
        private const string START_FIRST_TRAINING = "startFirstTraining";
        private const string EXPLAIN_PUZZLE_SOLUTION_UI = "explainPuzzleSolutionUI";

        /// <summary>
        /// Writes isJourneyStageTutorial on the shared static templates before they are registered,
        /// so each template already carries the value when RegisterTutorial receives it.
        /// </summary>
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            ExplainPuzzleSolutionUI.isJourneyStageTutorial = false;
            SayContinueWithTraining.isJourneyStageTutorial = false;
            UrgeStartFirstTraining.isJourneyStageTutorial = false;
            tutorialSystem.RegisterTutorial(ExplainPuzzleSolutionUI);
            tutorialSystem.RegisterTutorial(SayContinueWithTraining);
            tutorialSystem.RegisterTutorial(UrgeStartFirstTraining);
        }

        /// <summary>
        /// Marks three names completed in one scenario. One of them is START_FIRST_TRAINING, whose
        /// own scenario has no completion step. The extra condition wraps ConflictsWithM3Windows
        /// built from every Match3 window type except PuzzleList.
        /// </summary>
        private static readonly TutorialTemplate SayContinueWithTraining =
            new TutorialTemplate(SAY_CONTINUE_WITH_TRAINING,
                new WhenTutorialEvent("SOLVE_WINDOW_CLOSED"),
                new ScenarioBuilder()
                    .PostFunnelStateWithSuccess("allDone")
                    .MarkAsCompletedTutorial(SAY_CONTINUE_WITH_TRAINING)
                    .MarkAsCompletedTutorial(URGE_TRAINING_WINDOW)
                    .MarkAsCompletedTutorial(START_FIRST_TRAINING))
                {
                    additionalCondition = new AllConditionsAreMet(
                    ConflictsWithM3Windows.AllWindowsExcept(EWindowType.PuzzleList))
                };

        
        /// <summary>
        /// Teardown runs roughly in reverse: blackout off, arrow freed, then the highlight stays
        /// 1.3 seconds longer, and the click blocker is released last.
        /// </summary>
        private static readonly TutorialTemplate UrgeStartFirstTraining =
            new TutorialTemplate(START_FIRST_TRAINING,
                new WhenTutorialEvent("SELECT_WINDOW_STARTED"),
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .WaitForSeconds(1f) // Wait until window is activated
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_TUTOR_TR_START_TRAINING")
                    .ShowHint(HINT, "tutor.puzzleList.hint")
                    .AllocateArrow(ARROW)
                    .ShowArrow(ARROW, "tutor.puzzleList.arrow", 45)
                    .StartHighlight("tutorial.puzzle.element")
                    .ActivateBlackout()
                    .WaitForTrigger(new WhenTutorialEvent("START_PUZZLE_BUTTON_PRESSED"), "tr.startPuzzle")
                    .DeactivateBlackout()
                    .FreeArrow(ARROW)
                    .WaitForSeconds(1.3f)
                    .StopHighlight("tutorial.puzzle.element")
                    .FreeHint(HINT)
                    .DeactivateClickBlocker())
                    {
                        additionalCondition = new AllConditionsAreMet(
                            ConflictsWithM3Windows.AllWindowsExcept(EWindowType.PuzzleList))
                    };

        /// <summary>
        /// Unlike the other two, it has no additional condition. The arrow and hint are removed
        /// first, the two highlights last a further second after the blackout lifts, and the
        /// template marks itself completed as its final step.
        /// </summary>
        private static readonly TutorialTemplate ExplainPuzzleSolutionUI =
            new TutorialTemplate(EXPLAIN_PUZZLE_SOLUTION_UI,
                new WhenTutorialEvent("SOLVE_WINDOW_STARTED"), 
                new ScenarioBuilder()
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .StartHighlight("tutor.puzzleGoal.view")
                    .StartHighlight("tutor.puzzleGoalMoves.view")
                    .AllocateArrow(ARROW)
                    .ShowArrow(ARROW, "tutor.puzzleGoalMoves.arrow", 90)
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_TUTOR_TR_SOLUTION_GOAL")
                    .ShowHint(HINT, "tutor.puzzleGoal.hint")
                    .WaitForTrigger(new TriggerAnyClick(), "tr.explainUIClick")
                    .FreeArrow(ARROW)
                    .FreeHint(HINT)
                    .DeactivateBlackout()
                    .WaitForSeconds(1)
                    .StopHighlight("tutor.puzzleGoal.view")
                    .StopHighlight("tutor.puzzleGoalMoves.view")
                    .DeactivateClickBlocker()
                    .MarkAsCompletedTutorial(EXPLAIN_PUZZLE_SOLUTION_UI));
    }
}
