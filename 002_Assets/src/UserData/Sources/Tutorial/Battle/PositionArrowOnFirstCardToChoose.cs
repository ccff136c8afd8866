/*
 * Tutorial step that shows a named arrow at a given angle over the place of the first applicable
 * unit card in the current battle's last action. It finds that card the same way
 * HiliteFirstCardToChoose does. Nothing happens when there is no current battle or no applicable
 * card.
 */
using System.Collections;
using System.Linq;
using Battle;
using Main;
using Model;
using Tutorial.Base;
using UnityEngine;
using Object = System.Object;


namespace Tutorial.Battle
{
	/// <summary>
	/// Cтавит стрелку над первой подходящей картой
	/// </summary>
	public class PositionArrowOnFirstCardToChoose : TutorialStep
	{
		private readonly float _arrowAngle;
		private readonly string _arrowName;
		private readonly string[] _places;

		public PositionArrowOnFirstCardToChoose(float arrowAngle, string arrowName, params string[] arrowPlaces)
		{
			_arrowAngle = arrowAngle;
			_arrowName = arrowName;
			_places = arrowPlaces;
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

			// The index of the first applicable info selects the place name, so index 1 picks the
			// second name given to the constructor.
			var needPlace = _places[appliableInfoIndex];

			executionContext.view.ShowArrow(_arrowName, executionContext.GetTutorialObject(needPlace).transform,
				_arrowAngle, 0);
		}
	}
}
