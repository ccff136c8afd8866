/*
 * Registers a two-part tutorial shown when a card can be crafted from dust. MoveToCollection runs
 * while the lobby is not on the Collection screen: it points an arrow at the collections tab,
 * highlights it and waits until that screen is open. UrgePlayerOpenCraftWindow runs on the
 * Collection screen: it switches faction page, scrolls to and highlights the card, and waits for
 * the craft window. It then points at the create button and waits for CRAFT_UNIT_PRESSED, and on
 * finishing it marks both parts as completed.
 */
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Cards;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using Tutorial.Battle;
using UI.Lobby;
using UI.Windows.Match3;
using Tutorial.Conditions;

// ReSharper disable once CheckNamespace
namespace Tutorial.Script
{
    public class CanCraftCard
    {
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        private const string MOVE_TO_CORRECT_SCREEN = "dustCraft.toNextScreen";
        private const string URGE_CRAFT_WND = "dustCraft.selectCard";
        /// <summary>
        /// Public, and matched by exact string in WhenTutorialEvent, so the code that raises it
        /// must use this same constant.
        /// </summary>
        public const string CRAFT_UNIT_PRESSED = "dustCraft.craftWnd.craftPressed";

        /// <summary>
        /// The tab highlight and arrow stay up until the lobby reaches Collection. Arrow and hint
        /// are hidden, then freed after a short wait, before clicks are unblocked.
        /// </summary>
        public static TutorialTemplate MoveToCollection = new TutorialTemplate("dustCraft.toNextScreen", new AllTriggers(new WhenYouCanCraftCardFromDust(), new WhenLobbyScreenNotInState(LobbyScreen.CurrentScreenState.Collection)),
            new ScenarioBuilder().ActivateClickBlocker().ActivateBlackout().AllocateHint("defaultHint").AllocateArrow("defaultArrow").SetHintTextAndShow("defaultHint", "ET_COLL_U_CAN_CRAFT_GO_TO_COLL_TAB").ShowHint("defaultHint", "tutor.battle.hint")
                       .ShowArrow("defaultArrow", "lobby.tab.collections.arrow", 90.0f, 0.0f).StartHighlight("lobby.tab.collections.btn").WaitForTrigger(new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)).HideArrow("defaultArrow").DeactivateBlackout().StopHighlight("lobby.tab.collections.btn").HideHint("defaultHint").WaitForSeconds(0.1f).
                       FreeHint("defaultHint").FreeArrow("defaultArrow").DeactivateClickBlocker(), 10)
        {
            additionalCondition = Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]),
            isJourneyStageTutorial = false
        };

        /// <summary>
        /// Its trigger differs from MoveToCollection's only in the lobby-state check, so the two
        /// templates split by whether Collection is open.
        /// </summary>
        public static TutorialTemplate UrgePlayerOpenCraftWindow = new TutorialTemplate("dustCraft.selectCard", new AllTriggers(new WhenYouCanCraftCardFromDust(), new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)),
            new ScenarioBuilder().ActivateClickBlocker().WaitForSeconds(.5f).AppendStep(new SwitchToFactionPageThatHasCardCanBeCraftedFromDust())
                                 .AppendStep(new ScrollToCardThatCanBeCrafted()).AppendStep(new HighlightCardThatCanBeCrafted()).ActivateBlackout().AllocateHint("defaultHint").AllocateArrow("defaultArrow").WaitForSeconds(0.1f).SetHintTextAndShow("defaultHint", "ET_COLL_TAB_U_CAN_CRAFT")
                                 .ShowHint("defaultHint", "collection.canCraft.hintAvoidScroll").WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft)).DeactivateBlackout().AppendStep(new StopAllHighlights()).WaitForSeconds(0.2f)
                                 .SetHintTextAndShow("defaultHint", "ET_COLL_WND_CRAFT_NEW_CARD").ShowHint("defaultHint", "craftWnd.hint").ShowArrow("defaultArrow", "craftWnd.btnCreate.arrow", 70.0f, 0.0f).StartHighlight("craftWnd.btnCreate")
                                 .ActivateBlackout().WaitForTrigger(new WhenTutorialEvent(CRAFT_UNIT_PRESSED)).DeactivateBlackout().AppendStep(new StopAllHighlights()).MarkAsCompletedTutorial("dustCraft.toNextScreen")
                                 .MarkAsCompletedTutorial("dustCraft.selectCard").HideArrow("defaultArrow").HideHint("defaultHint").FreeHint("defaultHint").FreeArrow("defaultArrow").WaitForSeconds(0.3f).DeactivateClickBlocker(), 10)
        {
            // Besides the window check, the Collection tab must also be current through
            // LobbyScreenTabCondition.
            additionalCondition = new AllConditionsAreMet(Conditions.ConflictsWithM3Windows.AllWindowsExcept(new EWindowType[0]), new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)),
            isJourneyStageTutorial = false
        };

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(CanCraftCard.MoveToCollection);
            tutorialSystem.RegisterTutorial(CanCraftCard.UrgePlayerOpenCraftWindow);
        }
    }
}
