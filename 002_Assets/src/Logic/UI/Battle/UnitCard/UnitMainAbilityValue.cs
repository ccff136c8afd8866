using UI.Helpers;
using UnityEngine;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Представляет значение действия основного для юнита.
	/// <remarks>
	/// Это может быть атака, хил или совершения какого либо действия
	/// </remarks>
	/// </summary>
	public class UnitMainAbilityValue : UnitCardElement
	{
		public Color DecreasedColor;
		public Color IncreasedColor;
		public Color NormalColor;

		public UILabel Label;
		public MultiLabelText mulitLabel;
		
		/// <summary>
		/// Starts at 0, not null, so Setup(int) before any full setup compares against a base of 0.
		/// </summary>
		private int? _baseValue = 0;

		public override void Setup(UnitCardData cardData)
		{
			if (Label != null)
			{
				Label.gameObject.SetActive(cardData.info.type == Model.UnitType.Unit);
			}

			if (mulitLabel != null)
			{
				mulitLabel.gameObject.SetActive(cardData.info.type == Model.UnitType.Unit);
			}
			// Non-unit cards only hide the labels. Text and the cached base keep their previous
			// values.
			if (cardData.info.type != Model.UnitType.Unit) return;

			var mainAbility = cardData.mainAbility;
			SetupWithBaseAndCurrentValues(mainAbility.BaseValue, mainAbility.Value);
		}

		/// <summary>
		/// Устанавливает значения относительно ранее установленного базового
		/// </summary>
		public void Setup(int currentValue)
		{
			if (_baseValue == null) throw new System.InvalidOperationException("Base value not set.");
			SetupWithBaseAndCurrentValues(_baseValue.Value, currentValue);
		}

		/// <summary>
		/// Устанавливает значение относительно базового и конфигурирует цвет текста относительно базового
		/// </summary>
		protected virtual void SetupWithBaseAndCurrentValues(int baseValue, int currentValue)
		{
			// Cached so that Setup(int) can later recolour a new current value against the same
			// base.
			_baseValue = baseValue;
			
			if (Label != null)
			{
				Label.text = currentValue.ToString();
				// Example: base 5 and current 3 give a delta of -2 and DecreasedColor. mulitLabel
				// gets text only, never a colour.
				Label.color = this.GetAppopriateLabelColor(currentValue - baseValue);
			}

			if (mulitLabel != null)
			{
				mulitLabel.text = currentValue.ToString();
			}
		}

		private Color GetAppopriateLabelColor(int deltaValue)
		{
			if (deltaValue == 0) return NormalColor;
			return deltaValue < 0 ? DecreasedColor : IncreasedColor;
		}
	}
}
