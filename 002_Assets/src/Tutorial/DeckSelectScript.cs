/*
 * Prompts the player on the PVE tab, when CountFinishedPVEBattlesEq built with 2 holds, to open
 * deck selection and choose another deck. It highlights the deck select button until
 * TriggerAnyWindowOpenedOrAlreadyOpened sees DeckSelection, a trigger that also passes for a
 * window that is already open. It then shows a second hint and marks itself complete after one
 * click.
 */
using NorleTia.WinSystem;
using UI.Windows.Match3;
using Tutorial.Base;
using UI.Lobby;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using Tutorial.Base.Conditions;
using Tutorial.Battle;
using Tutorial.Conditions;

namespace Tutorial.Script
{
    public class DeckSelectScript
    {
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        /// <summary>
        /// Public tutorial name, also the name marked complete at the scenario's end.
        /// </summary>
        public const string TUTORIAL_NAME = "urgeSelectAnotherDeck";

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(UrgeSelectAnotherDeck);
        }

        #region TutorialScripts

        /// <summary>
        /// The click blocker is turned off before the last any-click wait rather than at the very
        /// end. The choose-another-deck hint therefore stays up with clicks open until that click,
        /// and only then are the hint and arrow freed.
        /// </summary>
        private static readonly TutorialTemplate UrgeSelectAnotherDeck = new TutorialTemplate(
            TUTORIAL_NAME,
            new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.PVETab),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                .AllocateArrow(ARROW)
                .ActivateBlackout()
                .StartHighlight("tutor.deckSelect2.button")
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "tutor.deckSelect2.arrow", 180.0f)
                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_TUTOR_OPEN_SELECT_DECK_WINDOW")
                .ShowHint(HINT, "tutor.deckSelect2.hint")
                .WaitForTrigger(new TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType.DeckSelection), "ds.openDeckSelect")
                .StopHighlight("tutor.deckSelect2.button")
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CHOOSE_ANOTHER_DECK")
                .ShowHint(HINT, "tutor.deckSelect2.hint")
                .WaitForSeconds(0.5f)
                .DeactivateClickBlocker()
                .WaitForTrigger(new TriggerAnyClick(), "ds.deckSelectWndClick")
                .FreeArrow(ARROW)
                .FreeHint(HINT)
                .WaitForSeconds(0.5f)
                .MarkAsCompletedTutorial(TUTORIAL_NAME),
                5, false, false
                )
        {
            // Both must hold: no conflicting M3 window, with none exempted, and the PVE battle
            // count condition built with 2.
            additionalCondition = new AllConditionsAreMet(
                ConflictsWithM3Windows.AllWindowsExcept(),
                new CountFinishedPVEBattlesEq(2)
                ), isJourneyStageTutorial = false
                };
        #endregion
    }
}
