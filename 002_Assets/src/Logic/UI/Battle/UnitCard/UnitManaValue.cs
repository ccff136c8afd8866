/*
 * Shows the prototype mana cost on Label, which must be assigned; only SetupWithMana also restores
 * NormalColor.
 */
using UnityEngine;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Стоимость юнита в мане
	/// </summary>
	public class UnitManaValue : UnitCardElement
	{
		public Color NormalColor;

		public UILabel Label;

		public override void Setup(UnitCardData cardInfo)
		{
            Label.text = cardInfo.info.mana.ToString();
		}

		public void SetupWithMana(int mana)
		{
			Label.text = mana.ToString();
			Label.color = NormalColor;
		}
	}
}
