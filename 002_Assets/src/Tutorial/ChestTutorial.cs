/*
 * Defines the first-chest tutorial. It starts on the PVE tab when WhenChestInState reports Idle,
 * points at chests.slot0, and waits for a click and then for the Active state. SetupLobbyChestHint
 * keeps a lobby chest hint from timing out while that tutorial plays, and NeedShowHint returns
 * true whatever it is given.
 */
using System;
using Model;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using UI;
using UI.Chest;
using UI.Lobby;
using UI.Windows.Match3;
using Object = UnityEngine.Object;
using Chest = Model.Chest;

namespace Tutorial.Script
{
    public class ChestTutorial
    {
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        private const string OPEN_TUTOR = "explainFirstChest.startOpen";
        private const string FIRST_CHEST_URGE_OPEN = "explainFirstChest.urgeOpen";

        //Quick fix to avoid showing tutor completely.
        public static void SetupLobbyChestHint([JetBrains.Annotations.NotNull]LobbyChestHint hint)
        {
            // Null is rejected with ArgumentNullException before the model is read, in line with
            // the NotNull annotation.
            if (hint == null)
            {
                throw new ArgumentNullException("hint");
            }
            // defaultTimeToHide becomes float.MaxValue only while OPEN_TUTOR is playing, so in
            // practice the hint does not time out; otherwise the hint keeps the value it had.
            if (Main.Game.GetModel().tutorialSystem.IsTutorialPlayedNow(OPEN_TUTOR))
            {
                hint.defaultTimeToHide = float.MaxValue;
            }

        }

        public static bool NeedShowHint(LobbyChestHint.LobbyHintInfo info)
        {
            return true;
        }

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            // Set before RegisterTutorial, this stops the chest tutorial from being skipped from
            // the debug menu.
            ExplainFirstChestStartOpen.skippableFromDebugMenu = false;
            tutorialSystem.RegisterTutorial(ExplainFirstChestStartOpen);
        }

        /// <summary>
        /// After a 2.5 s pause it shows the hint and arrow on chests.slot0 behind a blackout. The
        /// first click hides only the arrow; the hint and highlight stay until WhenChestInState
        /// reports Active. Then everything is released, the click blocker comes off before the
        /// blackout, and OPEN_TUTOR is marked complete.
        /// </summary>
        public static TutorialTemplate ExplainFirstChestStartOpen = new TutorialTemplate(
            OPEN_TUTOR, new AllTriggers(
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.PVETab),
                new WhenChestInState(1, Chest.ChestInSlotState.Idle)),
            new ScenarioBuilder()
                .ActivateClickBlocker().
                AllocateHint(HINT).
                AllocateArrow(ARROW).
                WaitForSeconds(2.5f).
                SetHintTextAndShow(HINT, "ET_CT_START_OPEN").
                ShowHint(HINT, "chests.slot0.hint").
                ShowArrow(ARROW, "chests.slot0.arrow", 90).
                ActivateBlackout().
                StartHighlight("chests.slot0").
                WaitForTrigger(new TriggerAnyClick(), "ch.hideOpenArrow").
                HideArrow(ARROW).
                WaitForTrigger(new WhenChestInState(1, Chest.ChestInSlotState.Active),"ch.startOpen").
                StopHighlight("chests.slot0").
                HideHint(HINT).WaitForSeconds(0.1f).
                FreeHint(HINT).FreeArrow(ARROW).
                DeactivateClickBlocker().
                DeactivateBlackout().
                MarkAsCompletedTutorial(OPEN_TUTOR),
            10, false, false
        ) { additionalCondition = ConflictsWithM3Windows.AllWindowsExcept()  };


    }
}
