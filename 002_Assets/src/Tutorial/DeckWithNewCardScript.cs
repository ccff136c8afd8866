/*
 * Starts when the OpenChest window closes, if the lobby is on the PVP tab, ThreeBattlesComplete
 * and DeckHasNewCard hold and no conflicting M3 window is open. It guides the player from the deck
 * select button to editCurrentDeck.targetButton and finishes when TriggerCurrentDeckSelected
 * fires.
 */
using System;
using UI.Windows.Match3;
using Tutorial.Base;
using UI.Lobby;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using Tutorial.Base.Conditions;
using Tutorial.Conditions;
using Tutorial.Deck;

namespace Tutorial.Script
{
    /// <summary>
    /// Obsolete makes the compiler warn wherever this class is referenced, including any call to
    /// FillTutorial.
    /// </summary>
    [Obsolete]
    public class DeckWithNewCardScript
    {
        public const string TUTOR_NAME = "deckWithNewCard";

        private const string ARROW = "defaultArrow";
        private const string HINT = "defaultHint";

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(DeckWithNewCard);
        }

        #region TutorialScripts

        /// <summary>
        /// Hint text appears only in the first step. Once DeckSelection is open, the second step
        /// uses a blackout, highlight and arrow on editCurrentDeck.targetButton with no hint, and
        /// the hint is freed together with the arrow at the end.
        /// </summary>
        private static readonly TutorialTemplate DeckWithNewCard = new TutorialTemplate(
            TUTOR_NAME, new TriggerWindowClosed(EWindowType.OpenChest),
                new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                .AllocateArrow(ARROW)
                .ActivateBlackout()
                .StartHighlight("tutor.deckSelect.button")
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "tutor.deckSelect.arrow", 180.0f)
                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_MODIFY")
                .ShowHint(HINT, "tutor.deckSelect.hint")
                .WaitForTrigger(new TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType.DeckSelection))
                .StopHighlight("tutor.deckSelect.button")
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .StartHighlight("editCurrentDeck.targetButton")
                .ShowArrow(ARROW, "editCurrentDeck.targetButton", 130)
                .WaitForTrigger(new TriggerCurrentDeckSelected())
                .StopHighlight("editCurrentDeck.targetButton")
                .DeactivateBlackout()
                .FreeArrow(ARROW)
                .FreeHint(HINT)
                .WaitForSeconds(0.5f)
                .DeactivateClickBlocker()
                .MarkAsCompletedTutorial(TUTOR_NAME),
                0, false, false
                )
        {
            // All four conditions must hold together; ThreeBattlesComplete and DeckHasNewCard take
            // no arguments here.
            additionalCondition = new AllConditionsAreMet(
                ConflictsWithM3Windows.AllWindowsExcept(),
                new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.PVPTab),
                new ThreeBattlesComplete(),
                new DeckHasNewCard()
                ), isJourneyStageTutorial = false
                };
        #endregion
    }
}
