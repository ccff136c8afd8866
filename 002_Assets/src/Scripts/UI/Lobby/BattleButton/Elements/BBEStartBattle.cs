/*
 * Keeps the battle button data from Setup; a press before Setup throws, and any later press asks
 * the controller to start a battle.
 */
using System;
using JetBrains.Annotations;
using M3;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEStartBattle : BattleButtonElement
	{
		[CanBeNull] private IBattleButtonData _data;

		public override void Setup(IBattleButtonData data)
		{
			_data = data;
		}

		public void OnPressed()
		{
			if (_data == null)
			{
				throw new InvalidOperationException("Setup not called");
			}
			_data.controller.StartBattle();
		}
	}
}
