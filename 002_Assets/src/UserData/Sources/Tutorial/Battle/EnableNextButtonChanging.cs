/*
 * Tutorial step that allows or forbids changes to the next button on the battle's unit card
 * selector. The flag is stored inverted, as disableNextButtonChange.
 */
using System.Collections;
using Tutorial.Base;
using UI.Battle;


namespace Tutorial.Battle
{
	public class EnableNextButtonChanging : StepWithBattleSceneDriver
	{
		private readonly bool _enabled;

		public EnableNextButtonChanging(bool enable)
		{
			_enabled = enable;
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var controller = battleSceneDriver.smallCardsStateDriver.GetUnitCardSelectorController();
			controller.disableNextButtonChange = !_enabled;

			yield break;
		}
	}
}
