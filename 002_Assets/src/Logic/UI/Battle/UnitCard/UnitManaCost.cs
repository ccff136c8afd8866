/*
 * Writes the current mana cost to the assigned labels; only Label, not MultiLabel, switches
 * between normal and not-enough-mana colours.
 */
using UI.Helpers;
using UnityEngine;

namespace UI.Battle.UnitCard
{
	public class UnitManaCost : UnitCardElement
	{
		public Color NormalColor;

		public Color NotEnaugthManaColor;

		public UILabel Label;

		public MultiLabelText MultiLabel;

		public override void Setup(UnitCardData cardData)
		{
			if (Label != null)
			{
				Label.text = cardData.parameters.mana.ToString();
			}
			if (MultiLabel != null)
			{
				MultiLabel.text = cardData.parameters.mana.ToString();
			}
			// Setup resets the colour so an earlier not-enough-mana tint does not carry over to
			// new data.
			SetNormalColor();
		}

		public void SetNormalColor()
		{
			if (Label != null)
			{
				Label.color = NormalColor;
			}
		}

		public void SetNotEnaugthManaColor()
		{
			if (Label != null)
			{
				Label.color = NotEnaugthManaColor;
			}
		}
	}
}
