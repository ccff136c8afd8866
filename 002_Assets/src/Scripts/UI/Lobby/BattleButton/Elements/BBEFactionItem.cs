/*
 * Sets the faction icon from the current deck's faction; with no decks it returns early and leaves
 * the icon unchanged.
 */
using M3;
using UI.Common;
using UnityEngine;

namespace UI.Lobby.BattleButton.Elements
{
	public class BBEFactionItem : BattleButtonElement
	{
		[SerializeField] protected UISprite _factionIcon;

		public override void Setup(IBattleButtonData data)
		{
			if (!data.hasDecks)
			{
				return;
			}
			_factionIcon.spriteName = ViewConstants.GetFactionSpriteName(data.currentDeck.factionId);
			// Resizes the sprite to its native pixel size after the sprite name changes.
			_factionIcon.MakePixelPerfect();
		}
	}
}
