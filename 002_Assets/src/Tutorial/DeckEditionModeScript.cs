/*
 * Teaches deck editing with two templates registered under one name: DeckEdition, which needs
 * DeckCreationModeCondition(false), and DeckCreation, which needs it true. Both start when the
 * DeckEdition window opens. They cover the same lessons: removing the first deck card, a long tap
 * on a card to add that opens the CollectionCardCraft info window, reading and closing that
 * window, and tapping to add the card. DeckEdition removes first and ends with a save hint;
 * DeckCreation first waits for TriggerDeckEditionStarted, removes last and has no save hint. Each
 * StartHighlight passes a DeckEditionModeTutorial callback and each StopHighlight passes a
 * matching one.
 */
using NorleTia.WinSystem;
using UI.Windows.Match3;
using Tutorial.Base;
using UI.Lobby;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using Tutorial.Base.Conditions;
using Tutorial.EventTriggers;
using Tutorial.Deck;

namespace Tutorial.Script
{
    /// <summary>
    /// The templates are private, so FillTutorial is the only path by which they reach a
    /// TutorialSystem.
    /// </summary>
    public class DeckEditionModeScript
    {
        /// <summary>
        /// Both templates use this name, and each ends by marking it complete, so finishing either
        /// one records the same completion.
        /// </summary>
        public const string TUTOR_NAME = "deckEditionModeTutorial";
        /// <summary>
        /// Scene keys for hint and arrow placement. DeckCreation writes the same values as literal
        /// strings, so changing a constant here changes only DeckEdition.
        /// </summary>
        private const string CARD_WINDOW_INFO_CLOSE = "tutor.deckEdit.cardWindowCloseArrow";
        private const string CARD_WINDOW_INFO_ARROW = "tutor.deckEdit.cardWindowArrow";
        private const string CARD_WINDOW_INFO_HINT = "tutor.deckEdit.cardWindowHint";
        private const string CARD_DECK_SAVE_ARROW = "tutor.deckEdit.deckSaveArrow";
        private const string DECK_SAVE_BUTTON = "tutor.deckEdit.deckSaveButton";
        private const string DECK_EDITION_ARROW = "tutor.deckEdit.deckCardArrow";
        private const string DECK_EDITION_HINT = "tutor.deckEdit.deckCardHint";
        private const string CARD_TO_ADD_ARROW = "tutor.deckEdit.cardToAddArrow";
        private const string DECK_INFO_HINT = "tutor.deckEdit.deckInfoHint";
        /// <summary>
        /// Shared keys for the one hint and one arrow each scenario allocates at its start and
        /// frees at its end.
        /// </summary>
        private const string ARROW = "defaultArrow";
        private const string HINT = "defaultHint";

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            // Both templates are made unskippable from the debug menu before they are registered.
            DeckEdition.skippableFromDebugMenu = false;
            DeckCreation.skippableFromDebugMenu = false;
            tutorialSystem.RegisterTutorial(DeckEdition);
            tutorialSystem.RegisterTutorial(DeckCreation);
        }

        #region TutorialScripts

        /// <summary>
        /// In order, the player removes the first deck card (FirstCardRemovedTrigger) and long-taps
        /// the first card to add until CollectionCardCraft opens. They then click past the info
        /// hint, click again to close that window, tap to add the card (CardAddedTrigger), and
        /// click once after the save hint. OnHighlightFinished stops the removal highlight; the
        /// other highlights stop with DisableInfoTutorialModeForCard. Each lesson removes its
        /// blackout and waits 0.5 s before the next one starts.
        /// </summary>
        private static readonly TutorialTemplate DeckEdition = new TutorialTemplate(
            TUTOR_NAME, new TriggerWindowOpened(EWindowType.DeckEdition),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                .AllocateArrow(ARROW)
                .ActivateBlackout()
                .ActivateClickBlocker()
                .StartHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, DECK_EDITION_ARROW, -45, 0.05f)
                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_EDIT1")
                .ShowHint(HINT, DECK_EDITION_HINT)
                .WaitForTrigger(new DeckEditionTutorial.FirstCardRemovedTrigger())
                .StopHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.OnHighlightFinished)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableLongTapTutorialModeForCard)
                .WaitForSeconds(0.5f)                
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_LONG_TAP")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft))
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_INFO")
                .ShowHint(HINT, CARD_WINDOW_INFO_HINT)
                .ShowArrow(ARROW, CARD_WINDOW_INFO_ARROW, -145.0f)
                .WaitForTrigger(new TriggerAnyClick())
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_CLOSE")
                .ShowHint(HINT, DECK_INFO_HINT)
                .ShowArrow(ARROW, CARD_WINDOW_INFO_CLOSE, -145.0f)
                .WaitForTrigger(new TriggerAnyClick(), "anyKlickToClose",
                                    () =>
                                    {
                                        // Callback passed with the any-click trigger; it closes
                                        // the card craft window through WinManager. An
                                        // enum-to-enum cast keeps the underlying integer, so
                                        // EWindowType.CollectionCardCraft must share its numeric
                                        // value with the M3WindowType member meant. DeckCreation
                                        // passes the same callback inline.
                                        WinManager.instance.CloseWindow((M3WindowType)EWindowType.CollectionCardCraft);
                                    })
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_TAP_TO_ADD")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForSeconds(0.5f)
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForTrigger(new DeckEditionTutorial.CardAddedTrigger())
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_TO_SAVE_PRESS_GREEN_MARK")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForTrigger(new TriggerAnyClick())
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .FreeArrow(ARROW).FreeHint(HINT)
                .WaitForSeconds(0.5f)
                .DeactivateClickBlocker()
                .MarkAsCompletedTutorial(TUTOR_NAME),
                0, false, false
                ){additionalCondition = new DeckCreationModeCondition(false), isJourneyStageTutorial = false };

        /// <summary>
        /// Runs in creation mode and waits for TriggerDeckEditionStarted before it blocks clicks,
        /// so nothing is shown until that fires even though the window is already open. It teaches
        /// the lessons in a different order: the long tap for info, then reading and closing that
        /// window, then the tap to add, and only then removal of the first deck card. Two 0.5 s
        /// waits back to back after the first lesson make a 1 s pause.
        /// </summary>
        private static readonly TutorialTemplate DeckCreation = new TutorialTemplate(
            TUTOR_NAME, new TriggerWindowOpened(EWindowType.DeckEdition),
            new ScenarioBuilder() 
                .WaitForTrigger(new TriggerDeckEditionStarted())
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                .AllocateArrow(ARROW)
                .AllocateHint(HINT)
                .ActivateBlackout()                               
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableLongTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_LONG_TAP")
                .ShowHint(HINT, "tutor.deckEdit.cardWindowHint")
                .WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft))
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_INFO")
                .ShowHint(HINT, "tutor.deckEdit.cardWindowHint")
                .ShowArrow(ARROW, "tutor.deckEdit.cardWindowArrow", -145.0f)
                .WaitForTrigger(new TriggerAnyClick())
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_CLOSE")
                .ShowHint(HINT, "tutor.deckEdit.deckInfoHint")
                .ShowArrow(ARROW, "tutor.deckEdit.cardWindowCloseArrow", -145.0f)
                .WaitForTrigger(new TriggerAnyClick(), "clickForCloseCardWindow", () => { WinManager.instance.CloseWindow((M3WindowType)EWindowType.CollectionCardCraft); })
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_TAP_TO_ADD")
                .ShowHint(HINT, "tutor.deckEdit.cardWindowHint")
                .WaitForTrigger(new DeckEditionTutorial.CardAddedTrigger())
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .StartHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "tutor.deckEdit.deckCardArrow", -45, -0.05f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_EDIT1")
                .ShowHint(HINT, "tutor.deckEdit.deckCardHint")
                .WaitForTrigger(new DeckEditionTutorial.FirstCardRemovedTrigger())
                .StopHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.OnHighlightFinished)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .FreeArrow(ARROW)
                .FreeHint(HINT)
                .WaitForSeconds(0.5f)
                .DeactivateClickBlocker()
                .MarkAsCompletedTutorial(TUTOR_NAME),
                0, false, false
                ){additionalCondition = new DeckCreationModeCondition(true), isJourneyStageTutorial = false };
        #endregion
    }
}
