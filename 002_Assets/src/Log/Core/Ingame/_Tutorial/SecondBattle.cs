/*
 * Five tutorial scripts for the second tutorial battle, each a TutorialTemplate with a name, a
 * start trigger and a ScenarioBuilder step chain. Each start trigger combines its conditions
 * through AllTriggersLegasy: tutorial game type, a card-choice state and a battle tutorial hint,
 * or, in one case, a tutorial event. Each scenario follows the same order. It hides
 * "battle.settings", turns on the click blocker and blackout, and allocates the shared HINT and
 * ARROW names. It then highlights a target and waits for the player's action. Finally it undoes
 * these steps and frees the hint and arrow.
 */
using JetBrains.Annotations;
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;

namespace Tutorial.Script
{
	public class SecondBattle
	{
		private const string HINT = "defaultHint";
		private const string ARROW = "defaultArrow";

		/// <summary>
		/// Registers four templates with the given tutorial system: ExplainNextButton,
		/// ExplainHeroAbility, FirstBattleExplainUnitChooseSecondStage2 and ExplainSpell1;
		/// AfterMatch3CollapseExplainPlayerAbility is not passed to RegisterTutorial here.
		/// </summary>
		public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
		{
			tutorialSystem.RegisterTutorial(ExplainNextButton);
			tutorialSystem.RegisterTutorial(ExplainHeroAbility);
			tutorialSystem.RegisterTutorial(FirstBattleExplainUnitChooseSecondStage2);
			tutorialSystem.RegisterTutorial(ExplainSpell1);
		}

		/// <summary>
		/// Runs when the player can apply any card. It highlights the three card-select slots and
		/// points the arrow at the first card to choose, then waits for a selection. Next it
		/// highlights the player field until a card is placed. It uses only an arrow, no hint, and
		/// keeps the default priority 0.
		/// </summary>
		public static TutorialTemplate FirstBattleExplainUnitChooseSecondStage2 =
			new TutorialTemplate("secondBattleChooseUnit",
				new AllTriggersLegasy(new TriggerBattleStateGameTypeIsTutorial()
					, new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyAnyCard)
					, new WhenBattleTutorialHint("tutorialBattle2")),
				new ScenarioBuilder{}
				.DeactivateGameObject("battle.settings")
				.ActivateClickBlocker()
				.ActivateBlackout()
				.WaitForSeconds(1f)
				.AllocateArrow(ARROW)
				.AppendStep(new HiliteFirstCardToChoose("battle.characterSelect.1", "battle.characterSelect.2", "battle.characterSelect.3"))
				.AppendStep(new PositionArrowOnFirstCardToChoose(90, ARROW, "battle.arrow.selectCard1", "battle.arrow.selectCard2", "battle.arrow.selectCard3"))
				.WaitForTrigger(new WhenCardSelected(), "b2.pickCard.{0}")
				.AppendStep(new StopAllHighlights())
				.HideArrow(ARROW)
				.StartHighlight("battle.playerField")
				.WaitForTrigger(new WhenCardPlacedOnField(), "b2.placeCard.{0}")
				.StopHighlight("battle.playerField")
				.FreeArrow(ARROW)
				.DeactivateClickBlocker()
				.DeactivateBlackout()
			);

		/// <summary>
		/// Runs when a spell card can be placed. Passing 3, true gives priority 3 and lets it
		/// substitute lower-priority tutorials, while allowRecurring stays false.
		/// EnableNextButtonChanging(false) at the start and (true) near the end bracket the two
		/// waits: picking the spell in slot 2, then picking a target on the opponent field.
		/// </summary>
		public static TutorialTemplate ExplainSpell1 =
			new TutorialTemplate("secondBattle.ExplainSpell.1",
				new AllTriggersLegasy(new TriggerBattleStateGameTypeIsTutorial()
					, new TriggerUserNeedChooseCardsOnPlace(1, Model.UnitType.Spell)
					, new WhenBattleTutorialHint("tutorialBattle2")),
				new ScenarioBuilder{}
				.DeactivateGameObject("battle.settings")
				.ActivateClickBlocker()
				.ActivateBlackout()
				.WaitForSeconds(1f)
				.AllocateHint(HINT)
				.AllocateArrow(ARROW)
				.AppendStep(new EnableNextButtonChanging(false))
				.SetHintTextAndShow(HINT, "ET_BT_SPELL_CAN_APPLY_WO_GEMS")
				.ShowHint(HINT, "battle.hint.center")
				.ShowArrow(ARROW, "battle.arrow.selectCard2", 90f, 0f)
				.StartHighlight("battle.characterSelect.2")
				.WaitForTrigger(new WhenCardSelected(), "b2.pickSpell")
				.StopHighlight("battle.characterSelect.2")
				.HideArrow(ARROW)
				.SetHintTextAndShow(HINT, "ET_BT_SELECT_SPELL_TARGET")
				.ShowHint(HINT, "battle.hint.spellTarget")
				.StartHighlight("battle.opponentField")
				.WaitForTrigger(new WhenCardPickedOnField(), "b2.pickSpellTarget")
				.StopHighlight("battle.opponentField")
				.WaitForSeconds(0.5f)
				.AppendStep(new EnableNextButtonChanging(true))
				.FreeHint(HINT)
				.FreeArrow(ARROW)
				.DeactivateClickBlocker()
				.DeactivateBlackout()
				, 3, true
			);

		/// <summary>
		/// Runs when the player cannot apply anything. It points at the next-stage button and sets
		/// red mana on the cards before waiting. The wait ends on any battle stage change. The hint
		/// is hidden, and 0.5 s later everything is deactivated and freed.
		/// </summary>
		public static TutorialTemplate ExplainNextButton =
			new TutorialTemplate("secondBattleNextButton",
				new AllTriggersLegasy(new TriggerBattleStateGameTypeIsTutorial()
					, new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CannotApplyAnything)
					, new WhenBattleTutorialHint("tutorialBattle2")),
				new ScenarioBuilder{}
				.DeactivateGameObject("battle.settings")
				.ActivateClickBlocker()
				.ActivateBlackout()
				.WaitForSeconds(0.2f)
				.AllocateHint(HINT)
				.SetHintTextAndShow(HINT, "ET_BT_NEXT_STAGE")
				.ShowHint(HINT, "battle.hint.nextStep")
				.AllocateArrow(ARROW)
				.ShowArrow(ARROW, "battle.arrow.nextStage", 120f, 0f)
				.StartHighlight("battle.nextStepBtn")
				.AppendStep(new SetRedManaOnCards())
				.WaitForTrigger(new TriggerAnyBattleStageChange(), "b2.nextBtnPress.{0}")
				.HideArrow(ARROW)
				.StopHighlight("battle.nextStepBtn")
				.HideHint(HINT)
				.WaitForSeconds(0.5f)
				.DeactivateClickBlocker()
				.DeactivateBlackout()
				.FreeHint(HINT)
				.FreeArrow(ARROW)
			);

		/// <summary>
		/// Needs four conditions: tutorial game type, the UnitChoose battle state, an applicable
		/// user ability and the "useHeroAbility" hint. Passing 100, false, false gives priority 100
		/// with no substitution and no recurrence. It waits for target cards to be highlighted
		/// after the ability press, then for a card picked on the opponent field.
		/// </summary>
		public static TutorialTemplate ExplainHeroAbility =
			new TutorialTemplate("secondBattle.HeroAbility",
				new AllTriggersLegasy(new TriggerBattleStateGameTypeIsTutorial()
					, new TriggerBattleState(Model.BattleAction.UnitChoose)
					, new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyUserAbility)
					, new WhenBattleTutorialHint("useHeroAbility")),
				new ScenarioBuilder{}
				.DeactivateGameObject("battle.settings")
				.ActivateClickBlocker()
				.ActivateBlackout()
				.WaitForSeconds(0.5f)
				.AllocateHint(HINT)
				.SetHintTextAndShow(HINT, "ET_BT_USE_HERO_ABILITY")
				.ShowHint(HINT, "battle.hint.center")
				.AllocateArrow(ARROW)

				.WaitForSeconds(0.4f)
				.ShowArrow(ARROW, "battle.heroAbilityButton.arrow", 60f, 0f)
				.StartHighlight("battle.heroAbility")
				.WaitForTrigger(new WhenTargetCardsHilitedOnField(), "b2.heroAbility.press")
				.StopHighlight("battle.heroAbility")
				.HideArrow(ARROW)

				.StartHighlight("battle.opponentField")
				.SetHintTextAndShow(HINT, "ET_BT_HA_PICK_CARD_TO_KILL")
				.ShowHint(HINT, "battle.hint.bottom")
				.WaitForTrigger(new WhenCardPickedOnField(), "b2.heroAbility.pickTarget")
				.WaitForSeconds(0.5f)
				.StopHighlight("battle.opponentField")
				.WaitForSeconds(0.5f)
				.DeactivateClickBlocker()
				.DeactivateBlackout()
				.FreeHint(HINT)
				.FreeArrow(ARROW)
				, 100
				, false, false
			);

		/// <summary>
		/// Starts on the "match3.afterCollapse" tutorial event instead of a battle-state check. It
		/// is marked urgentStart through the object initializer. Any click ends it, and its last
		/// step marks "sb.explainGemsForAbility", its own name, as completed.
		/// </summary>
		public static TutorialTemplate AfterMatch3CollapseExplainPlayerAbility =
			new TutorialTemplate("sb.explainGemsForAbility",
				new AllTriggersLegasy(new WhenTutorialEvent("match3.afterCollapse")
				, new WhenBattleTutorialHint("tutorialBattle2"))
				,
				new ScenarioBuilder()
				.DeactivateGameObject("battle.settings")
				.ActivateClickBlocker()
				.ActivateBlackout()
				.AllocateHint(HINT)
				.SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_COLLECTED_GEMS_FOR_ABILITY")
				.ShowHint(HINT, "battle.hint.center")
				.AllocateArrow(ARROW)
				.ShowArrow(ARROW, "battle.match3Result.arrow", 270f, 0f)
				.StartHighlight("battle.match3Result")
				.WaitForTrigger(new TriggerAnyClick(), "b2.explainGemsForAbility")
				.StopHighlight("battle.match3Result")
				.HideHint(HINT)
				.HideArrow(ARROW)
				.DeactivateClickBlocker()
				.DeactivateBlackout()
				.FreeHint(HINT)
				.FreeArrow(ARROW)
				.MarkAsCompletedTutorial("sb.explainGemsForAbility")
				) { urgentStart = true };
	}
}
