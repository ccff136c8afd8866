/*
 * Shows the change-deck button when decks exist and the create-deck button otherwise, so exactly
 * one of the two is active after each Setup.
 */
using M3;
using UnityEngine;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEDeckButtonState : BattleButtonElement
	{
		[SerializeField] protected BBEChangeDeck _buttonChange;
		[SerializeField] protected BBECreateDeck _buttonCreate;

		public override void Setup(IBattleButtonData data)
		{
			bool hasDecks = data.hasDecks;
			_buttonChange.gameObject.SetActive(hasDecks);
			_buttonCreate.gameObject.SetActive(!hasDecks);
		}
	}
}
