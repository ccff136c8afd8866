/*
 * Shows the mark when the current deck is not isCorrect, and hides it when there are no decks.
 */
using M3;
using UnityEngine;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEIncompleteDeckMark : BattleButtonElement
	{
		[SerializeField] protected GameObject _mark;

		public override void Setup(IBattleButtonData data)
		{
			if (!data.hasDecks)
			{
				_mark.SetActive(false);
				return;
			}
			_mark.SetActive(!data.currentDeck.isCorrect);
		}
	}
}
