/*
 * Tutorial step that tells the battle's unit card selector to show red mana on every card and gray
 * the cards out. It completes at once.
 */
using System.Collections;
using Tutorial.Base;
using UI.Battle;


namespace Tutorial.Battle
{
	public class SetRedManaOnAllCardsAndMakeGray : StepWithBattleSceneDriver
	{
		public SetRedManaOnAllCardsAndMakeGray()
		{
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var controller = battleSceneDriver.smallCardsStateDriver.GetUnitCardSelectorController();
			controller.ShowRedManaOnAllCardsAndMakeThemGray();
			yield break;
		}
	}
}
