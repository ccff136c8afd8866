/*
 * Activates just the rarity item at index rarity minus one and deactivates the rest.
 */
using UnityEngine;

namespace UI.Battle.UnitCard
{
	public class UnitRarityValue : UnitCardElement
	{
		public  GameObject[] rarityItems;

		public override void Setup(UnitCardData cardInfo)
		{
			var max = rarityItems.Length;
			var min = cardInfo.info.rarity - 1;
			var prev = (GameObject) null;
			for (var i = 0; i != max; ++i)
			{
				var rarityItem = rarityItems[i];
				// Later entries holding the already active object are skipped so they do not
				// switch it off.
				if (rarityItem == prev)
					continue;
				var activeIt = i == min;
				if (rarityItem.activeSelf != activeIt)
				{
					rarityItem.SetActive(activeIt);
					if (activeIt)
						prev = rarityItem;
				}
				else if (activeIt)
					prev = rarityItem;
			}
		}
	}
}
