/*
 * Shows the current deck title and hides the label when there are no decks, so currentDeck is not
 * read then.
 */
using M3;
using UnityEngine;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEDeckName : BattleButtonElement
	{
		[SerializeField] protected UILabel _label;

		public override void Setup(IBattleButtonData data)
		{
			_label.gameObject.SetActive(data.hasDecks);
			if (data.hasDecks)
			{
				_label.text = data.currentDeck.title;
			}
		}
	}
}
