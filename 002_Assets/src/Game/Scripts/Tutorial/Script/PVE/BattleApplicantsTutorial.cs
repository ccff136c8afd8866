/*
 * Registers three PVE tutorials, one for each opponent id from 1 to 3. Each one starts through
 * TriggerBattleStateWithPVEOpponent, blocks clicks, waits, darkens the screen and steps a
 * middle-screen hint through two or three phrases, waiting for any click after each. At the end it
 * frees the hint, lifts the blackout and records the opponent in FirstPVE, which stops the trigger
 * matching again this session.
 */
using Tutorial.Base;
using Tutorial.EventTriggers.Common;
using Tutorial.FirstPVEBattle;
using UI.Windows.Match3;
using UnityEngine;

namespace Tutorial.Script
{
    public class BattleApplicantsTutorial
    {
        private const float INITIAL_DELAY = .7f;
        private const string HINT = "defaultHint";
        private const string HINT_TEMPLATE = "ArenaHint";
        private const string HINT_POSITION = "battle.hint.middleScreen";

        /// <summary>
        /// Steps run in order. The click blocker goes on first and comes off last, so input stays
        /// blocked for the whole hint sequence. The hint is allocated from the ArenaHint template
        /// before it is placed or given text.
        /// </summary>
        private static readonly TutorialTemplate TutorialForOpponent1 = new TutorialTemplate("pve.opp1", new TriggerBattleStateWithPVEOpponent(1),
            new ScenarioBuilder().ActivateClickBlocker().WaitForSeconds(INITIAL_DELAY).ActivateBlackout().AllocateHint("defaultHint", "ArenaHint").ShowHint("defaultHint", "battle.hint.middleScreen").SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_1_PHRASE_1").WaitForTrigger(new TriggerAnyClick()).SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_1_PHRASE_2").WaitForTrigger(new TriggerAnyClick()).FreeHint("defaultHint").DeactivateBlackout().WaitForSeconds(0.5f).AppendStep(x => FirstPVE.MarkOpponentTutorialAsCompleted(1L)).DeactivateClickBlocker())
        {
            additionalCondition = Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// Same flow as opponent 1 with a third phrase. MarkOpponentTutorialAsCompleted(2L) runs
        /// before the click blocker is lifted.
        /// </summary>
        private static readonly TutorialTemplate TutorialForOpponent2 = new TutorialTemplate("pve.opp2", new TriggerBattleStateWithPVEOpponent(2),
            new ScenarioBuilder().ActivateClickBlocker().WaitForSeconds(INITIAL_DELAY).ActivateBlackout().AllocateHint("defaultHint", "ArenaHint").ShowHint("defaultHint", "battle.hint.middleScreen").SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_2_PHRASE_1").WaitForTrigger(new TriggerAnyClick()).SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_2_PHRASE_2").WaitForTrigger(new TriggerAnyClick()).SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_2_PHRASE_3").WaitForTrigger(new TriggerAnyClick()).FreeHint("defaultHint").DeactivateBlackout().WaitForSeconds(.5f).AppendStep(x => FirstPVE.MarkOpponentTutorialAsCompleted(2L)).DeactivateClickBlocker())
        {
            additionalCondition = Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// Same as opponent 2 but for id 3. The long passed to MarkOpponentTutorialAsCompleted must
        /// equal the int given to the trigger, or the trigger keeps matching.
        /// </summary>
        private static readonly TutorialTemplate TutorialForOpponent3 = new TutorialTemplate("pve.opp3", new TriggerBattleStateWithPVEOpponent(3),
            new ScenarioBuilder().ActivateClickBlocker().WaitForSeconds(INITIAL_DELAY).ActivateBlackout().AllocateHint("defaultHint", "ArenaHint").ShowHint("defaultHint", "battle.hint.middleScreen").SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_3_PHRASE_1").WaitForTrigger(new TriggerAnyClick()).SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_3_PHRASE_2").WaitForTrigger(new TriggerAnyClick()).SetHintTextAndShow("defaultHint", "ET_PVETAB_TFO_3_PHRASE_3").WaitForTrigger(new TriggerAnyClick()).FreeHint("defaultHint").DeactivateBlackout().WaitForSeconds(.5f).AppendStep(x => FirstPVE.MarkOpponentTutorialAsCompleted(3L)).DeactivateClickBlocker())
        {
            additionalCondition = Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// The templates are static readonly, so they are built once; calling this again passes the
        /// same instances.
        /// </summary>
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(BattleApplicantsTutorial.TutorialForOpponent1);
            tutorialSystem.RegisterTutorial(BattleApplicantsTutorial.TutorialForOpponent2);
            tutorialSystem.RegisterTutorial(BattleApplicantsTutorial.TutorialForOpponent3);
        }
    }
}
