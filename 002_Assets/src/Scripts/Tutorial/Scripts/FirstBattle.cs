/*
 * Defines and registers the scripted tutorials of the first battle. Four templates fire only when
 * three triggers hold together: the battle is the tutorial game type, the tutorialBattle1 battle
 * hint triggers, and a card-choice or battle-state check passes. The big-screen templates fire on
 * tutorial events instead. Every scenario brackets its steps with the click blocker, allocates
 * hint and arrow widgets by name before showing them, and frees them by the end. Progress is
 * recorded through MarkAsCompletedTutorial and funnel-state posts.
 */
using System.Collections.Generic;
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.EventTriggers;
using UI.Battle;

namespace Tutorial.Script
{
    public class FirstBattle
    {
        /// <summary>
        /// Shared widget keys. In the card-properties phase HINT is only hidden, not freed, while
        /// two small hints with their own keys are allocated alongside it.
        /// </summary>
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        
        /// <summary>
        /// Reads manaAdd from the current game model's battle configuration and returns it under
        /// the key manaAdd for hint-text templating. Because it is passed to SetHintTextAndShow as
        /// a method group, the configuration is read each time it is invoked, not when the static
        /// field is built.
        /// </summary>
        private static IDictionary<string, object> GetManaTemplateParameters()
        {
            int manaAdd = Main.Game.GetModel().configuration.battle.manaAdd;
            
            return new Dictionary<string, object> { { "manaAdd", manaAdd } };
        } 

        public  static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(FirstBattleExplainUnitChoose);
            tutorialSystem.RegisterTutorial(FirstBattleExplainNextButton);
            tutorialSystem.RegisterTutorial(FirstBattleExplainMana);
            
            tutorialSystem.RegisterTutorial(FirstBattleExplainUnitChooseSecondStage2);
            
            tutorialSystem.RegisterTutorial(FirstBattleFirstBigScreenBeforeAttack);
            tutorialSystem.RegisterTutorial(FirstBattleFirstBigScreenAfterAttack);

            tutorialSystem.RegisterTutorial(EplainNeededGems);
        }

        /// <summary>
        /// Fires under CanApplyOneCard and runs four click- or event-gated phases. First the player
        /// selects card slot 2 while the player field is deactivated. Next, two small hints with
        /// arrows at 210 and -30 degrees show its attack and health. Then the card is placed on the
        /// reactivated field. Finally the mana drop and the need to collect three blue are
        /// explained. The completion mark is written right after placement, before the mana steps.
        /// SetRedManaOnCards runs before selection and again after placement, and mana is set to 3
        /// after the mana click.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainUnitChoose =
            new TutorialTemplate("explainUnitChooseFirst",
                new AllTriggersLegasy(
                    new TriggerBattleStateGameTypeIsTutorial(),
                    new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyOneCard),
                    new WhenBattleTutorialHint("tutorialBattle1")
                ),
                new ScenarioBuilder()
                   
                    .DeactivateGameObject("battle.settings")
                    .ActivateClickBlocker()

                    .AppendStep(new SetRedManaOnCards())
                    .AllocateHint(HINT)
                    .AllocateArrow(ARROW)
                    .WaitForSeconds(1)
                    .SetHintTextAndShow(HINT, "ET_BT_CHOOSE_UNIT")
                    .ShowHint(HINT, "battle.hint.center")
                    .ShowArrow(ARROW, "battle.arrow.selectCard2", 90)
                    .StartHighlight("battle.characterSelect.2")
                    .ActivateBlackout()
                    .DeactivateGameObject("battle.playerField")
                    .PostFunnelState("firstCard")
                    .WaitForTrigger(new WhenCardSelected(), "b1.firstSelect")
                    .HideHint(HINT)
                    .HideArrow(ARROW)
                   
                    .PostFunnelState("firstCardProps")
                    .AllocateArrow("card.hp.arrow")
                    .AllocateArrow("card.attack.arrow")
                    .AllocateHint("card.hp.hint", "SmallHint")
                    .AllocateHint("card.attack.hint", "SmallHint")
                    .SetHintTextAndShow("card.attack.hint", "ET_BT_ATTACK")
                    .ShowHint("card.attack.hint", "battle.hint.selectCard2.attack")
                    .ShowArrow("card.attack.arrow", "battle.arrow.selectCard2.attack", 210f)
                    .SetHintTextAndShow("card.hp.hint", "ET_BT_HEALTH")
                    .ShowHint("card.hp.hint", "battle.hint.selectCard2.health")
                    .ShowArrow("card.hp.arrow", "battle.arrow.selectCard2.health", -30f)
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.cardUI.twoArrows")
                    .FreeArrow("card.hp.arrow")
                    .FreeArrow("card.attack.arrow")
                    .FreeHint("card.hp.hint")
                    .FreeHint("card.attack.hint")

                    .StopHighlight("battle.characterSelect.2")
                    .SetHintTextAndShow(HINT, "ET_BT_PLACE_UNIT")
                    .ShowHint(HINT, "battle.hint.top")
                    .ActivateGameObject("battle.playerField")
                    .StartHighlight("battle.playerField")
                    .ShowArrow(ARROW, "battle.arrow.firstCardTargetPlace", 90)
                    .PostFunnelState("firstCardPlace")
                    .WaitForTrigger(new WhenCardPlacedOnField(), "b1.cardPlaced")
                    .MarkAsCompletedTutorial("explainUnitChooseFirst")
                   
                    .StopHighlight("battle.playerField")
                    .ShowHint(HINT, "battle.hint.manaDecrease")
                    .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_MANA_DECREASE")
                    .ShowArrow(ARROW, "battle.player.mana", 90)
                    .StartHighlight("battle.player.mana")
                    .PostFunnelState("firstCardMana")
                    .AppendStep(new SetRedManaOnCards())
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.manaDecreaseClick")
                    .AppendStep(new SetManaValue(3, true))
                    .WaitForSeconds(.5f)
                    .StopHighlight("battle.player.mana")
                    .HideArrow(ARROW)

                    .ShowHint(HINT, "battle.hint.top")
                    .SetHintTextAndShow(HINT, "ET_BT_NEED_COLLECT_THREE_BLUE")
                    .ShowArrow(ARROW, "battle.arrow.cardCost", 270)
                    .StartHighlight("battle.playerField")
                    .PostFunnelState("needCollect3blue")
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.needCollect3blue")
                    .StopHighlight("battle.playerField")
                    .HideHint(HINT)

                    .DeactivateClickBlocker()
                    .DeactivateBlackout()
                    .FreeHint(HINT)
                    .FreeArrow(ARROW)
                    , 100, true, false);
        
        /// <summary>
        /// Fires under CanApplyAnyCard. HiliteFirstCardToChoose and
        /// PositionArrowOnFirstCardToChoose receive the three card slots and their three arrow
        /// anchors in matching order. StopAllHighlights then clears whichever slot was lit. It
        /// shows no hint, has no completion step, and its trigger ids contain a {0} placeholder.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainUnitChooseSecondStage2 =
            new TutorialTemplate("firstBattleChooseUnit",
                new AllTriggersLegasy(
                    new TriggerBattleStateGameTypeIsTutorial(),
                    new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyAnyCard),
                    new WhenBattleTutorialHint("tutorialBattle1")
                ),
                new ScenarioBuilder()
                    .DeactivateGameObject("battle.settings")
                    .ActivateClickBlocker()
                    .WaitForSeconds(1)
                    .ActivateBlackout()
                    .AllocateArrow(ARROW)
                    .AppendStep(new HiliteFirstCardToChoose("battle.characterSelect.1", "battle.characterSelect.2", "battle.characterSelect.3"))
                    .AppendStep(new PositionArrowOnFirstCardToChoose(90, ARROW, "battle.arrow.selectCard1", "battle.arrow.selectCard2", "battle.arrow.selectCard3"))
                    .WaitForTrigger(new WhenCardSelected(), "b1.pickCard.{0}")
                    .AppendStep(new StopAllHighlights())
                    .HideArrow(ARROW)
                    .StartHighlight("battle.playerField")
                    .WaitForTrigger(new WhenCardPlacedOnField(), "b1.placeCard.{0}")
                    .StopHighlight("battle.playerField")
                    .FreeArrow(ARROW)
                    .DeactivateClickBlocker()
                    .DeactivateBlackout()
                    , 3, false, true);

        
        /// <summary>
        /// Fires under CannotApplyAnything. It highlights the next-step button with a hint and a
        /// 120-degree arrow, and waits for any battle stage change rather than a click. Its
        /// scenario has no completion step.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainNextButton =
            new TutorialTemplate("explainNextButton",
                new AllTriggersLegasy(
                    new TriggerBattleStateGameTypeIsTutorial(),
                    new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CannotApplyAnything),
                    new WhenBattleTutorialHint("tutorialBattle1")
                ),
                new ScenarioBuilder()
                   
                    .DeactivateGameObject("battle.settings")
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .WaitForSeconds(0.1f)
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_BT_NEXT_STAGE")
                    .ShowHint(HINT, "battle.hint.nextStep")
                    .AllocateArrow(ARROW)
                    .ShowArrow(ARROW, "battle.arrow.nextStage", 120)
                    .StartHighlight("battle.nextStepBtn")
                    .WaitForTrigger(new TriggerAnyBattleStageChange(), "b1.nextBtnPress.{0}")
                    .HideArrow(ARROW)
                    .DeactivateBlackout()
                    .StopHighlight("battle.nextStepBtn")
                    .HideHint(HINT)
                    .DeactivateClickBlocker()
                    .FreeHint(HINT)
                    .FreeArrow(ARROW),
                    0,
                    false,
                    false);
        
        /// <summary>
        /// Fires on battle state None and marks itself completed as its second step, before any
        /// hint appears. The hint text receives the manaAdd parameter. Mana is set to 9 and then 10
        /// while the mana bar is highlighted, before the click that ends it.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainMana =
            new TutorialTemplate("explainMana",
                new AllTriggersLegasy(
                    new TriggerBattleStateGameTypeIsTutorial(),
                    new TriggerBattleState(Model.BattleAction.None),
                    new WhenBattleTutorialHint("tutorialBattle1")
                ),
                new ScenarioBuilder()
                    .DeactivateGameObject("battle.settings")
                    .MarkAsCompletedTutorial("explainMana")
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .WaitForSeconds(1)
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_MANA", GetManaTemplateParameters)
                    .ShowHint(HINT, "battle.hint.center")
                    .AllocateArrow(ARROW)
                    .ShowArrow(ARROW, "battle.player.mana", 90)
                    .StartHighlight("battle.player.mana")
                    .AppendStep(new SetManaValue(9, true))
                    .AppendStep(new SetManaValue(10, true))
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.manaExplain")
                    .StopHighlight("battle.player.mana")
                    .HideHint(HINT)
                    .HideArrow(ARROW)
                    .DeactivateClickBlocker()
                    .DeactivateBlackout()
                    .FreeHint(HINT)
                    .FreeArrow(ARROW));

        /// <summary>
        /// Has urgentStart set and marks itself completed first. ActivateProxiedObject turns the
        /// battle-line arrows object on before it is highlighted and off after the click. This
        /// template uses no blackout or arrow widget.
        /// </summary>
        public static TutorialTemplate FirstBattleFirstBigScreenBeforeAttack =
            new TutorialTemplate("FirstBigScreen.beforeAttack",
                new AllTriggersLegasy(
                    new WhenTutorialEvent("battle.big.screen.beforeAttack")
                ),
                new ScenarioBuilder()
                    .MarkAsCompletedTutorial("FirstBigScreen.beforeAttack")
                    .DeactivateGameObject("battle.settings")
                    .ActivateClickBlocker()
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_BATTLE_LINE")
                    .ShowHint(HINT, "battle.explainBattleLine.hint")
                    .AppendStep(new ActivateProxiedObject("battle.explainBattleLine.arrows", true))
                    .StartHighlight("battle.explainBattleLine.arrows")
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.bigScreenExplainAtkRules")
                    .StopHighlight("battle.explainBattleLine.arrows")
                    .AppendStep(new ActivateProxiedObject("battle.explainBattleLine.arrows", false))
                    .HideHint(HINT)
                    .DeactivateClickBlocker()
                    .FreeHint(HINT))
                { urgentStart = true };

        /// <summary>
        /// Same shape as the before-attack template: it marks itself completed first, then points a
        /// 300-degree arrow at the big opponent's health under blackout until any click.
        /// </summary>
        public static TutorialTemplate FirstBattleFirstBigScreenAfterAttack =
            new TutorialTemplate("FirstBigScreen.afterAttack",
                new AllTriggersLegasy(
                    new WhenTutorialEvent("battle.big.screen.afterAttack")
                ),
                new ScenarioBuilder()
                    .MarkAsCompletedTutorial("FirstBigScreen.afterAttack")
                    .DeactivateGameObject("battle.settings")
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_OPPONENT_HEALTH")
                    .ShowHint(HINT, "battle.hint.center")
                    .AllocateArrow(ARROW)
                    .ShowArrow(ARROW, "battle.bigOpponent.hp", 300)
                    .StartHighlight("battle.bigOpponent.hp")
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.opponentHealthExplain")
                    .StopHighlight("battle.bigOpponent.hp")
                    .HideHint(HINT)
                    .HideArrow(ARROW)
                    .DeactivateClickBlocker()
                    .DeactivateBlackout()
                    .FreeHint(HINT)
                    .FreeArrow(ARROW))
                { urgentStart = true };
        
        /// <summary>
        /// Fires when both the tutorialBattle1 and tutorialExplainGemsCount hints trigger. Its
        /// first completion step writes FirstBigScreen.afterAttack, the after-attack template's
        /// name. Its own name is marked only after the click and teardown, and the click blocker is
        /// held a further 0.5 seconds after that.
        /// </summary>
        public static TutorialTemplate EplainNeededGems =
            new TutorialTemplate("fb.explainNeededGems",
                new AllTriggersLegasy(
                    new WhenBattleTutorialHint("tutorialBattle1"),
                    new WhenBattleTutorialHint("tutorialExplainGemsCount")
                ),
                new ScenarioBuilder()
                    .DeactivateGameObject("battle.settings")
                    .MarkAsCompletedTutorial("FirstBigScreen.afterAttack")
                    .ActivateClickBlocker()
                    .ActivateBlackout()
                    .AllocateHint(HINT)
                    .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_NEEDED_GEMS")
                    .ShowHint(HINT, "battle.hint.middleScreen")
                    .AllocateArrow(ARROW)
                    .StartHighlight("battle.playerField")
                    .WaitForTrigger(new EventTriggers.Common.TriggerAnyClick(), "b1.explainNeededGems")
                    .StopHighlight("battle.playerField")
                    .HideHint(HINT)
                    .DeactivateBlackout()
                    .FreeHint(HINT)
                    .FreeArrow(ARROW)
                    .MarkAsCompletedTutorial("fb.explainNeededGems")
                    .WaitForSeconds(0.5f)
                    .DeactivateClickBlocker(),
                    1);
    }
}
