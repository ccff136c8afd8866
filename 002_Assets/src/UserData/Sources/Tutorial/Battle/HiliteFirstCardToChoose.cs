/*
 * Tutorial step that highlights the place of the first applicable unit card in the current
 * battle's last action. It does nothing when there is no current battle or no applicable card.
 */
using System.Collections;
using System.Linq;
using Battle;
using Main;
using Model;
using Tutorial.Base;


namespace Tutorial.Battle
{
	/// <summary>
	/// Подсвечивает место первой подходящей карты
	/// </summary>
	public class HiliteFirstCardToChoose : TutorialStep
	{
		private readonly string[] _places;

		public HiliteFirstCardToChoose(params string[] places)
		{
			_places = places;
		}

		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			if (BattleSystemEvents.currentBattleSystemEvents == null)
				yield break;

			var doAction = BattleSystemEvents.currentBattleSystemEvents.lastDoAction;
			var data = doAction.GetUnitsChooseActionData(Game.GetModel().catalog);
			var infos = data.unitChooseInfos.ToList();
			var appliableInfoIndex = infos.FindIndex(x => x.canBeApplied == UnitApplyInfos.Yes);

			if (appliableInfoIndex < 0)
				yield break;

			// Places map to choose infos by position, so if the third info is the first applicable
			// one, _places[2] is highlighted.
			var needPlace = _places[appliableInfoIndex];

			executionContext.view.StartHighlight(executionContext.GetTutorialObject(needPlace));
		}
	}
}
