/*
 * Guides the player through disenchanting excess cards with three chained lobby tutorials that
 * FillTutorial registers. All three share the excess-cards trigger and the same hint and arrow
 * keys. MoveToCollection runs while the lobby is off the Collection tab and ends once the lobby
 * reaches Collection. UrgePlayerOpenDisenchantWindow needs the Collection tab and waits for the
 * Disenchant window. UrgeDisenchantAll needs that window open and waits for the
 * DISENCHANT_ALL_EVENT tutorial event, which TriggerDisenchantAllButtonPressed raises. In this
 * file, completion of the three is recorded by UrgeDisenchantAll's last steps and by
 * MarkAsComplete.
 */
using Tutorial.Base;
using UI.Lobby;
using UI.Windows.Match3;
using UnityEngine;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Cards;

namespace Tutorial.Script
{
    public static class CanDisenchantCard
    {
        /// <summary>
        /// HINT and ARROW are the keys passed to AllocateHint and AllocateArrow and then to every
        /// Show, Hide and Free call in the same scenario, so one key names one allocated object
        /// from allocation to release.
        /// </summary>
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";

        /// <summary>
        /// DISENCHANT_ALL_EVENT is an event string, not a tutorial name:
        /// TriggerDisenchantAllButtonPressed sends it and UrgeDisenchantAll's WhenTutorialEvent
        /// waits for it, so both sides read this one constant.
        /// </summary>
        private const string DISENCHANT_ALL_EVENT = "dustDesAll";
        /// <summary>
        /// These three strings are tutorial names; MarkAsComplete and the end of UrgeDisenchantAll
        /// both mark all three, so each name is changed here once and both places follow.
        /// </summary>
        private const string MOVE_TO_CORRECT_SCREEN = "dustDes.toNextScreen";
        private const string URGE_DISENCHANT = "dustDes.urgeDisenchantWnd";
        private const string URGE_DISENCHANT_ALL = "dustDes.urgeDisenchantAll";

        /// <summary>
        /// Sends the event that UrgeDisenchantAll's final WaitForTrigger listens for.
        /// </summary>
        public static void TriggerDisenchantAllButtonPressed()
        {
            Main.Game.TriggerTutorialEvent(DISENCHANT_ALL_EVENT);
        }

        /// <summary>
        /// Applies directly on the model's tutorial system the same three completion marks that
        /// UrgeDisenchantAll's scenario ends with.
        /// </summary>
        public static void MarkAsComplete()
        {
            var factionTutorial = Main.Game.GetModel().tutorialSystem;
            factionTutorial.MarkTutorialAsCompleted(URGE_DISENCHANT);
            factionTutorial.MarkTutorialAsCompleted(MOVE_TO_CORRECT_SCREEN);
            factionTutorial.MarkTutorialAsCompleted(URGE_DISENCHANT_ALL);
        }

        /// <summary>
        /// Registers the three templates in the order the player meets them; the tab and window
        /// conditions on each template differ so that each one fits a different step of the path.
        /// </summary>
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(MoveToCollection);
            tutorialSystem.RegisterTutorial(UrgePlayerOpenDisenchantWindow);
            tutorialSystem.RegisterTutorial(UrgeDisenchantAll);
        }

        /// <summary>
        /// Starts when excess cards can be disenchanted and the lobby is on any tab but Collection.
        /// It highlights the Collection tab button behind a blackout and click blocker and waits
        /// for the Collection state. Then it undoes the arrow, blackout, highlight and hint, pauses
        /// 0.1 s before freeing them, and lifts the click blocker last.
        /// </summary>
        public static TutorialTemplate MoveToCollection = new TutorialTemplate(
            MOVE_TO_CORRECT_SCREEN, new WhenYouCanDisenchantExcessCards(),
            new ScenarioBuilder().
                ActivateClickBlocker().ActivateBlackout().
                AllocateHint(HINT).
                AllocateArrow(ARROW).
                SetHintTextAndShow(HINT, "ET_COLL_U_CAN_DISENCHANT_GO_TO_COLL_TAB").
                ShowHint(HINT, "tutor.disenchant.hint").
                ShowArrow(ARROW, "lobby.tab.collections.arrow", 90).
                StartHighlight("lobby.tab.collections.btn").
                WaitForTrigger(new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)).
                HideArrow(ARROW).DeactivateBlackout().
                StopHighlight("lobby.tab.collections.btn").
                HideHint(HINT).
                WaitForSeconds(0.1f).
                FreeHint(HINT).FreeArrow(ARROW).
                DeactivateClickBlocker(),
            10, false, false
            )
        {
            // LobbyScreenExcludeTabCondition stops this from starting once the player is already
            // on Collection, where UrgePlayerOpenDisenchantWindow applies instead;
            // AllWindowsExcept is given no window type here.
            additionalCondition = new AllConditionsAreMet(
                ConflictsWithM3Windows.AllWindowsExcept(),
                new LobbyScreenExcludeTabCondition(LobbyScreen.CurrentScreenState.Collection)
            ),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// Needs the excess-cards trigger and the Collection state together.
        /// SwitchToFactionPageThatHaveExcessCards is appended after a 0.5 s pause behind the click
        /// blocker and before the hint and arrow are allocated. The blackout comes on only after
        /// the highlight starts, and the step waits for the Disenchant window to open.
        /// </summary>
        public static TutorialTemplate UrgePlayerOpenDisenchantWindow = new TutorialTemplate(
            URGE_DISENCHANT, new AllTriggers(
                new WhenYouCanDisenchantExcessCards(), new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)
                ),
            new ScenarioBuilder().
                ActivateClickBlocker().WaitForSeconds(0.5f).
                AppendStep(new SwitchToFactionPageThatHaveExcessCards()).
                AllocateHint(HINT).
                AllocateArrow(ARROW).
                WaitForSeconds(0.1f).
                SetHintTextAndShow(HINT, "ET_COLL_TAB_U_CAN_DISENCHANT_ALL").
                ShowHint(HINT, "collection.desinchantAll.hint").
                ShowArrow(ARROW, "collection.desinchantAll.arrow", 270).
                StartHighlight("collection.desinchantAll").
                ActivateBlackout().
                WaitForTrigger(new TriggerWindowOpened(EWindowType.Disenchant)).
                DeactivateBlackout().
                HideArrow(ARROW).
                StopHighlight("collection.desinchantAll").
                HideHint(HINT).WaitForSeconds(0.3f).
                FreeHint(HINT).FreeArrow(ARROW).
                DeactivateClickBlocker(),
            10, false, false
            )
        {
            // This one requires the Collection tab, while MoveToCollection excludes it, so the two
            // can never both meet their tab conditions.
            additionalCondition = new AllConditionsAreMet(
                ConflictsWithM3Windows.AllWindowsExcept(),
                new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)
            ),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// Adds the open Disenchant window to the two earlier triggers. After DISENCHANT_ALL_EVENT
        /// arrives and the UI is released, it marks itself and both earlier tutorials complete.
        /// Those are recorded even if they never ran.
        /// </summary>
        public static TutorialTemplate UrgeDisenchantAll = new TutorialTemplate(
            URGE_DISENCHANT_ALL, new AllTriggers(
                new WhenYouCanDisenchantExcessCards(), new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection),
                new TriggerWindowOpened(EWindowType.Disenchant)),
            new ScenarioBuilder().ActivateClickBlocker().WaitForSeconds(0.5f).
                AllocateHint(HINT).
                AllocateArrow(ARROW).
                WaitForSeconds(0.1f).
                SetHintTextAndShow(HINT, "ET_COLL_PROCEED_DISENCHANT_ALL").
                ShowHint(HINT, "disenchantWnd.hint").
                ShowArrow(ARROW, "disenchantWnd.btn.arrow", 90).
                StartHighlight("disenchantWnd.btn").
                WaitForTrigger(new WhenTutorialEvent(DISENCHANT_ALL_EVENT)).
                HideArrow(ARROW).
                StopHighlight("disenchantWnd.btn").
                HideHint(HINT).WaitForSeconds(0.3f).
                FreeHint(HINT).FreeArrow(ARROW).
                DeactivateClickBlocker().
                MarkAsCompletedTutorial(URGE_DISENCHANT).
                MarkAsCompletedTutorial(MOVE_TO_CORRECT_SCREEN).
                MarkAsCompletedTutorial(URGE_DISENCHANT_ALL),
            10, false, false
        )
        {
            // Disenchant is passed to AllWindowsExcept here because this tutorial starts while
            // that window is open; the other two templates pass no window type.
            additionalCondition = new AllConditionsAreMet(
                ConflictsWithM3Windows.AllWindowsExcept(EWindowType.Disenchant),
                new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)
            ),
            isJourneyStageTutorial = false
        };
    }
}
