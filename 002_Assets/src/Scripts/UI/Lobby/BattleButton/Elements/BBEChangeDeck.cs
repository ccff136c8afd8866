/*
 * Keeps the shared battle button data from Setup and forwards a press to the controller's
 * ChangeDeck.
 */
using M3;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEChangeDeck : BattleButtonElement
	{
		private IBattleButtonData _data;

		public override void Setup(IBattleButtonData data)
		{
			_data = data;
		}

		public void OnPressed()
		{
			_data.controller.ChangeDeck();
		}
	}
}
