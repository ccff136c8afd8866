/*
 * Tutorial step that sets a fixed mana value on both the big-card and the small-card views of one
 * player. That player is ours when protagonist is true and the enemy otherwise.
 */
using System.Collections;
using Model;
using Tutorial.Base;
using UI.Battle;
using UnityEngine;


namespace Tutorial.Battle
{
	public class SetManaValue : StepWithBattleSceneDriver
	{
		private readonly bool _protagonist;
		private readonly int _value;

		public SetManaValue(int value, bool protagonist)
		{
			_value = value;
			_protagonist = protagonist;
		}


		protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
		{
			var driver = battleSceneDriver;
			var bigPlayerView = _protagonist
				? driver.bigCardsStateDriver.ourPlayer
				: driver.bigCardsStateDriver.enemyPlayer;

			var smallPlayerView = _protagonist
				? driver.smallCardsStateDriver.ourPlayer
				: driver.smallCardsStateDriver.enemyPlayer;

			// Both views get the value so the two displays show the same number.
			bigPlayerView.SetMana(_value);
			smallPlayerView.SetMana(_value);
			yield break;
		}
	}
}
