/*
 * Puts the localized rarity name on the label, looking up its key by the rarity index.
 */
using UnityEngine;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Редкость юнита
	/// </summary>
	public class UnitRarityLocalizedTextValue : UnitCardElement
	{
		public UILabel label;
		
		private readonly string[] _rarityKeys = new string[] { string.Empty, "ET_RARITY_COMMON", string.Empty, "ET_RARITY_RARE", "ET_RARITY_EPIC", "ET_RARITY_LEGENDARY" };

        public override void Setup(UnitCardData cardInfo)
		{
			var rarity = cardInfo.info.rarity;
			// An out-of-range rarity leaves the label text as it was.
			if (rarity >= _rarityKeys.Length || rarity < 0) return;
			label.text = Locale.GetText(_rarityKeys[rarity]);
		}
	}
}
